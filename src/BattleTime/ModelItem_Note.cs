/*
 * Reads a note's icon name and text key from JSON after the base fields, then localizes the text
 * once at load, so descText keeps the language active at that moment.
 */
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
    public class ModelItem_Note : ModelItem<ModelItem_Note>
    {
        #region Main Properties
        public string icon { get; protected set; }

        public string descKey { get; protected set; }
        public string descText { get; protected set; }
        #endregion

        #region Main Methods
        public override void FromJSON(ShadowJSON jo)
        {
            base.FromJSON(jo);

            this.icon = jo["Icon"].str;

            this.descKey = jo["Text"].str;
            this.descText = IServiceLocalization_Local.instance.Get(descKey);
        }
        #endregion
    }
}
