using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
    /// <summary>
    /// Signal carrying a tutorial model; Instantiate returns one lazily created shared instance.
    /// </summary>
    public class Signal_ShowTutorial : Signal<ModelItem_Tutorial>
    {
        //to optimize memory 'cause of huge amount of constructor calls across entire the source code
        private static Signal_ShowTutorial _instance;

        public Signal_ShowTutorial() { }

        /// <summary>
        /// Returns the shared instance, so listeners are shared across all callers.
        /// </summary>
        public static Signal_ShowTutorial Instantiate() { return (instance); }
        public static Signal_ShowTutorial instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new Signal_ShowTutorial();
                    ShadowDebug.Log("Signal_ShowTutorial::instance was created");
                }

                return (_instance);
            }
        }
    }
}
