/*
 * Describes one tutorial step: FromJSON reads a frame name and a text key, then registers a
 * persisted completion value keyed Tutorial_<name>.Completed that starts at 0. The animation name
 * is the item name, and stringText localizes the key again on every read.
 */
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
    public class ModelItem_Tutorial : ModelItem<ModelItem_Tutorial>
    {
        public enum Prefs
        {
            Completed,
        }

        public ShadowPrefs.FieldInt sidCompleted;

        public string frameName { get; private set; }
        public string animationName { get { return name; } }

        public string keyText { get; private set; }
        public string stringText { get { return IServiceLocalization_Local.instance.Get(keyText); } }

        public override void FromJSON(ShadowJSON jo)
        {
            base.FromJSON(jo);

            this.frameName = jo["Frame"].str;

            this.keyText = jo["TextKey"].str;

            this.sidCompleted = ShadowPrefs.FieldInt.Register("Tutorial_" + name + "." + Prefs.Completed.ToString(), 0, ShadowPrefs.Field.ChangeType.Max, false);
        }
    }
}
