namespace LorvoTix.Shadow
{
    /// <summary>
    /// Every request only logs a warning and returns; no callback is ever raised, so the service
    /// stays uninitialized and signed out (the game hides every Kongregate button).
    /// </summary>
    public class Service_KongregateFake : IService_Kongregate
    {
        public override string userID
        {
            get
            {
                return "undefine";
            }
        }

        public override string authToken
        {
            get
            {
                return "undefine";
            }
        }

        public override void Initialize()
        {
            ShadowDebug.LogWarning("Service_KongregateFake::Initialize => wasn't called");
        }

        public override void Authenticate()
        {
            ShadowDebug.LogWarning("Service_KongregateFake::Authenticate => wasn't called");
        }

        public override void ShowInvitationBox()
        {
            ShadowDebug.LogWarning("Service_KongregateFake::ShowInvitationBox => wasn't called");
        }
    }
}
