/*
 * Drives an energy fill bar with a glow effect and a use button that shows or hides three army
 * boost buttons. Awake wires the button to the toggle, and HideBoosts plays all three tweeners in
 * reverse. Each boost gets a forward and a reverse delay: armor 0.20 and 0, power 0.10 and 0.10,
 * speed 0 and 0.20. So showing runs speed, power, then armor, and hiding runs them in the opposite
 * order.
 */
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
    public class Widget_WarEnergy : MonoBehaviour
    {
        public UIProgressBar     progressBar;
        public UIButton          buttonUse;
        public ParticleSystem    vfxGlow;
        public Button_Boost      buttonBoostArmyArmor;
        public Button_Boost      buttonBoostArmyPower;
        public Button_Boost      buttonBoostArmySpeed;



        public Vector3 thumbPosition { get { return progressBar ? progressBar.thumb.transform.position : Vector3.zero; } }
        /// <summary>
        /// The glow plays only once the value reaches 1 and stops for any lower value.
        /// </summary>
        public float progressBarValue { set { if (progressBar) { progressBar.value = value; if (value < 1f) { vfxGlow.Stop(); } else { vfxGlow.Play(); } } } }
        /// <summary>
        /// The value is written only when it differs from the button's current state.
        /// </summary>
        public bool buttonUseEnable { set { if (buttonUse && buttonUse.isEnabled != value) { buttonUse.isEnabled = value; } } }


        public void HideBoosts()
        {
            ButtonBoostTweenerPlay(false, buttonBoostArmyArmor, 0.20f, 0f);
            ButtonBoostTweenerPlay(false, buttonBoostArmyPower, 0.10f, 0.10f);
            ButtonBoostTweenerPlay(false, buttonBoostArmySpeed, 0.00f, 0.20f);
        }



        void Awake()
        {
            if (buttonUse)
            {
                // Clearing first removes any click handlers assigned elsewhere, so a click only
                // runs the toggle. The handler is looked up by its method name, so renaming
                // OnClickButtonToggle breaks the link.
                buttonUse.onClick.Clear();
                buttonUse.onClick.Add(new EventDelegate(this, "OnClickButtonToggle"));
            }
        }
        void OnClickButtonToggle()
        {
            ButtonBoostTweenerToggle(buttonBoostArmyArmor, 0.20f, 0f);
            ButtonBoostTweenerToggle(buttonBoostArmyPower, 0.10f, 0.10f);
            ButtonBoostTweenerToggle(buttonBoostArmySpeed, 0.00f, 0.20f);
        }

        /// <summary>
        /// The delay is chosen by direction before the tweener plays, so a reverse play, as
        /// HideBoosts uses, waits reverseDelay.
        /// </summary>
        void ButtonBoostTweenerPlay(bool forward, Button_Boost buttonBoost, float forwardDelay, float reverseDelay)
        {
            if (buttonBoost && buttonBoost.tweener)
            {
                if (forward)
                {
                    buttonBoost.tweener.delay = forwardDelay;
                    buttonBoost.tweener.Play(true);
                }
                else
                {
                    buttonBoost.tweener.delay = reverseDelay;
                    buttonBoost.tweener.Play(false);
                }
            }
        }
        void ButtonBoostTweenerToggle(Button_Boost buttonBoost, float forwardDelay, float reverseDelay)
        {
            if (buttonBoost && buttonBoost.tweener)
            {
                // Toggle flips the direction first, so the checks below see the new direction and
                // pick the matching delay.
                buttonBoost.tweener.Toggle();
                if (buttonBoost.tweener.direction == AnimationOrTween.Direction.Forward)    buttonBoost.tweener.delay = forwardDelay;
                if (buttonBoost.tweener.direction == AnimationOrTween.Direction.Reverse)    buttonBoost.tweener.delay = reverseDelay;
            }
        }
    }
}
