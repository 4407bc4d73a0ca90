/*
 * Exposes a confirm button, a header label, and nickname and email input fields.
 */
namespace LorvoTix.BattleTime.Multiplayer
{
    using UnityEngine;

    public class ViewPanel_Login : View_Panel<ViewPanel_Login>
    {
        public UIButton buttonConfirm;
        public UILabel header;
        public UIInput inputNickname;
        public UIInput inputEmail;
    }
}
