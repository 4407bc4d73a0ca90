/*
 * Abstract Facebook API behind a shared instance created on first read, always a Service_Facebook.
 * It exposes progress and result flags for initialization and authentication, the signed-in user's
 * details and token, and friend listing and invitation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// Facebook sign-in, friends and invitations.
	/// </summary>
	public abstract class IService_Facebook
	{
		private static IService_Facebook _instance;

		public static IService_Facebook instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Service_Facebook();
				}
				return _instance;
			}
		}

		public bool isInitialized { get; protected set; }
		public bool isInitializationProcess { get; protected set; }
		public bool isAuthenticated { get; protected set; }
		public bool isAuthenticationProcess { get; protected set; }

		/// <summary>
		/// Empty lambdas by default, so invoking them needs no null check.
		/// </summary>
		public Action<bool, bool> onInitialized = (result, hasLogged) => { };
		public Action<bool> onAuthenticated = result => { };

		/// <summary>
		/// Friends keyed by string, shared with implementations; FriendsGetList hands a dictionary
		/// of the same type to its success callback.
		/// </summary>
		protected Dictionary<string, ModelItem_FacebookFriend> _friends = new Dictionary<string, ModelItem_FacebookFriend>();

		public abstract string userName { get; }
		public abstract string userID { get; }
		public abstract Texture2D userImage { get; }
		public abstract string tpi { get; }
		public abstract string token { get; }

		public abstract void Initialize();
		public abstract void Authenticate();
		public abstract void FriendsGetList(Action<Dictionary<string, ModelItem_FacebookFriend>> onSuccessed, Action onFailed);
		public abstract void FriendsInvite();
	}
}
