/*
 * Holds the one shared Kongregate service, which instance always creates as
 * Service_KongregateFake; that implementation never sets the flags or raises the callbacks, so the
 * flags stay false and only the empty default handlers exist.
 */
using System;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// Kongregate sign-in and invitations; on this platform its fake answers.
	/// </summary>
	public abstract class IService_Kongregate
	{
		private static IService_Kongregate _instance;

		public static IService_Kongregate instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Service_KongregateFake();
				}
				return _instance;
			}
		}

		public bool isInitialized { get; protected set; }
		public bool isInitializationProcess { get; protected set; }
		public bool isAuthenticated { get; protected set; }

		public Action<bool, bool> onInitialized = (result, hasLogged) => { };
		public Action<bool> onAuthenticated = result => { };

		/// <summary>
		/// Under the fake, both userID and authToken return the same fixed placeholder text
		/// whatever the state.
		/// </summary>
		public abstract string userID { get; }
		public abstract string authToken { get; }

		public abstract void Initialize();
		public abstract void Authenticate();
		public abstract void ShowInvitationBox();
	}
}
