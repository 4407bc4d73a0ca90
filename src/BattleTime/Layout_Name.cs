/*
 * Lists the game's window layouts as integer codes from 0 to 31 with no gaps, grouped by a prefix
 * for each screen area (Common, Loadscreen, Campaign, Gameplay, Multiplayer). Each area except
 * Common starts its block with its Navigator value; Common_Navigator is 1 because 0 is taken by
 * Undefine.
 */
namespace LorvoTix.BattleTime
{
    /// <summary>
    /// Все компонвки игровых окон
    /// </summary>
    public enum Layout_Name
    {
        /// <summary>
        /// Zero is the enum's default value, so a Layout_Name field that was never assigned reads
        /// as Undefine.
        /// </summary>
        Undefine = 0,
        // COMMON
        Common_Navigator = 1,
        Common_Notes = 2,
        Common_Options = 3,
        Common_Profile = 4,
        Common_DialogBox = 5,
        Common_Slots = 6,
        Common_FacebookFriends = 7,
        Common_Challenges = 8,
        Common_Messages = 9,
        Common_LeaderboardCampaignRank = 10,
        Common_LeaderboardMissionRank = 11,
        // LOADSCREEN
        Loadscreen_Navigator = 12,
        Loadscreen_Splash = 13,
        // CAMPAIGN
        Campaign_Navigator = 14,
        Campaign_Awards = 15,
        Campaign_Authors = 16,
        Campaign_Heroes = 17,
        Campaign_Map = 18,
        Campaign_Products = 19,
        // GAMEPLAY
        Gameplay_Navigator = 20,
        Gameplay_Field = 21,
        Gameplay_Start = 22,
        Gameplay_Defeat = 23,
        Gameplay_Victory = 24,
        Gameplay_Tutorial = 25,
        // MULTIPLAYER
        Multiplayer_Navigator = 26,
        Multiplayer_SelectBattle = 27,
        Multiplayer_Login = 28,
        Multiplayer_FindPlayers = 29,
        Multiplayer_FinalCountdown = 30,
        // ELSE
        COMMON_INVITE_MESSAGE = 31,
    }
}
