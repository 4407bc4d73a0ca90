/*
 * Lays four player sprites side by side as segments of one horizontal bar, using each sprite's
 * relative left and right anchors. Each balance setter starts its segment where the previous
 * segment ends, so the setters must run in order: player 1, then 2, 3 and 4. For example, balances
 * 0.4, 0.3 and 0.2 give segments 0 to 0.4, 0.4 to 0.7, 0.7 to 0.9 and 0.9 to 1.
 */
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
    public class Widget_BattleState : MonoBehaviour
    {
        public UISprite spritePlayer1;
        public UISprite spritePlayer2;
        public UISprite spritePlayer3;
        public UISprite spritePlayer4;



        public Color32 player1Color { set { if (spritePlayer1) spritePlayer1.color = value; } }
        /// <summary>
        /// Player 1 always starts at 0. A balance of 0 or less hides the sprite, but its right edge
        /// is still moved, so the next segment starts at the same point.
        /// </summary>
        public float player1Balance { set { if (spritePlayer1) { spritePlayer1.enabled = value > 0f; spritePlayer1.leftAnchor.relative = 0f; spritePlayer1.rightAnchor.relative = spritePlayer1.leftAnchor.relative + value; } } }

        public Color32 player2Color { set { if (spritePlayer2) spritePlayer2.color = value; } }
        /// <summary>
        /// Needs sprite 1 as well, because its right edge is the left edge of this segment.
        /// </summary>
        public float player2Balance { set { if (spritePlayer1 && spritePlayer2) { spritePlayer2.enabled = value > 0f; spritePlayer2.leftAnchor.relative = spritePlayer1.rightAnchor.relative; spritePlayer2.rightAnchor.relative = spritePlayer2.leftAnchor.relative + value; } } }

        public Color32 player3Color { set { if (spritePlayer3) spritePlayer3.color = value; } }
        public float player3Balance { set { if (spritePlayer2 && spritePlayer3) { spritePlayer3.enabled = value > 0f; spritePlayer3.leftAnchor.relative = spritePlayer2.rightAnchor.relative; spritePlayer3.rightAnchor.relative = spritePlayer3.leftAnchor.relative + value; } } }

        public Color32 player4Color { set { if (spritePlayer4) spritePlayer4.color = value; } }
        /// <summary>
        /// The last segment always ends at 1 and fills whatever is left, so the value only decides
        /// whether it is shown.
        /// </summary>
        public float player4Balance { set { if (spritePlayer3 && spritePlayer4) { spritePlayer4.enabled = value > 0f; spritePlayer4.leftAnchor.relative = spritePlayer3.rightAnchor.relative; spritePlayer4.rightAnchor.relative = 1f; } } }
    }
}
