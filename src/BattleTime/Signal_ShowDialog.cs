using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
    /// <summary>
    /// Signal with three bool arguments; Instantiate hands back one lazily created shared instance.
    /// </summary>
    public class Signal_ShowDialog : Signal<bool, bool, bool>
    {
        //to optimize memory 'cause of huge amount of constructor calls across entire the source code
        private static Signal_ShowDialog _instance;

        public Signal_ShowDialog() { }

        /// <summary>
        /// Returns the shared instance, so subscriptions made anywhere reach everyone.
        /// </summary>
        public static Signal_ShowDialog Instantiate() { return (instance); }
        public static Signal_ShowDialog instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new Signal_ShowDialog();
                    ShadowDebug.Log("Signal_ShowDialog::instance was created");
                }

                return (_instance);
            }
        }
    }
}
