/*
 * A message whose localized header and description are both chosen by extCode and formatted with
 * the message's summary as {0}.
 */
namespace LorvoTix.Shadow
{
    public class ModelItem_Message_Script : ModelItem_Message
    {
        /// <summary>
        /// Suffix of both keys: extCode "Gift" reads "Message_Header_Script_Gift" and
        /// "Message_Description_Script_Gift".
        /// </summary>
        public string extCode;

        public override string headerText
        {
            get
            {
                return ShadowTools.TryFormat
                (
                    IServiceLocalization_Local.instance.Get("Message_Header_Script_" + extCode),
                    summary
                );
            }
        }
        public override string descriptionText
        {
            get
            {
                return ShadowTools.TryFormat
                (
                    IServiceLocalization_Local.instance.Get("Message_Description_Script_" + extCode),
                    summary
                );
            }
        }
    }
}
