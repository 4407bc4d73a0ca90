/*
 * Shows the given text on an optional label and does nothing when no label is assigned.
 */
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
    public class Widget_BattleTimer : MonoBehaviour
    {
        public UILabel labelTime;


        public string timeText { set { if (labelTime) labelTime.text = value; } }
    }
}
