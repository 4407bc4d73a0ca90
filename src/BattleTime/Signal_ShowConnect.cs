using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
    /// <summary>
    /// Signal with two string arguments; every Instantiate call returns the same shared instance.
    /// </summary>
    public class Signal_ShowConnect : Signal<string, string>
    {
        //to optimize memory 'cause of huge amount of constructor calls across entire the source code
        private static Signal_ShowConnect _instance;

        public Signal_ShowConnect() { }

        /// <summary>
        /// Callers get the shared instance, so listeners added through any caller are shared by
        /// all.
        /// </summary>
        public static Signal_ShowConnect Instantiate() { return (instance); }
        public static Signal_ShowConnect instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new Signal_ShowConnect();
                    ShadowDebug.Log("Signal_ShowConnect::instance was created");
                }

                return (_instance);
            }
        }
    }
}
