/*
 * Awards host: loads award items and lets callers raise an award's counter by naming it with an
 * enum value.
 */
using UnityEngine;

using RUSShadow;
using LorvoTix.Shadow;

namespace LorvoTix
{
    namespace Shadow
    {
        // Awards host
        public class ModelHost_Awards : ModelHost<ModelHost_Awards, ModelItem_Award>
        {
            #region Instantiate / Constructors -/
            public ModelHost_Awards() : base() { }
            #endregion

            #region Methods -/
            protected override void Parse(ShadowJSON jo)
            {
                // ad hoc
                ModelItem_Award.AwardStatusPassed = IServiceLocalization_Local.instance.Get("AwardStatus_Passed");

                base.Parse(jo);
            }

            public void IncCounter(ModelItem_Award.Counters counter, int value = 1)
            {
                string strCounter = counter.ToString();
                // The enum member's name is used as the item ID; counters with no matching award
                // are ignored.
                ModelItem_Award award = GetItem(strCounter);
                if (award != null)
                {
                    award.IncCounter(value);
                }
            }
            #endregion
        }
    }
}
