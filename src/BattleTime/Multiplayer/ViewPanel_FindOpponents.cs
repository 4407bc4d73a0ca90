/*
 * Exposes one header label for the find-opponents panel's mediator.
 */
namespace LorvoTix.BattleTime.Multiplayer
{
    using UnityEngine;

    public class ViewPanel_FindOpponents : View_Panel<ViewPanel_FindOpponents>
    {
        public UILabel labelHeader;
    }
}
