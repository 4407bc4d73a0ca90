/*
 * Abstract Firebase API behind a shared instance, created as a Service_Firebase on the first read
 * of Instance. Incoming cloud messages, dynamic links and tokens arrive through callbacks that
 * start as empty lambdas, so they can be raised without a null check, and assigning replaces the
 * default. Analytics events go through LogEvent, overloaded by the type of its one parameter
 * value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// Firebase analytics, cloud messages and dynamic links.
	/// </summary>
	public abstract class IService_Firebase
	{
		private static IService_Firebase _instance;

		public static IService_Firebase Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Service_Firebase();
				}
				return _instance;
			}
		}

		public bool IsInitialized { get; protected set; }
		public bool IsInitializationProcess { get; protected set; }

		public Action<bool, bool> onInitialized = (result, hasLogged) => { };
		public Action<IDictionary<string, string>> onReceivedMessage = data => { };
		public Action<string> onReceivedDynamicLink = link => { };
		public Action<string> onReceivedToken = token => { };

		public abstract string UserName { get; }
		public abstract string UserID { get; }
		public abstract Texture2D UserImage { get; }
		public abstract string Token { get; }

		public abstract void Initialize();
		public abstract void Authenticate();
		public abstract void LogEvent(string nameEvent);
		public abstract void LogEvent(string nameEvent, string parameterName, int parameterValue);
		public abstract void LogEvent(string nameEvent, string parameterName, long parameterValue);
		public abstract void LogEvent(string nameEvent, string parameterName, double parameterValue);
		public abstract void LogEvent(string nameEvent, string parameterName, string parameterValue);
		/// <summary>
		/// Only the long link returns its result directly; the two short-link calls return nothing.
		/// </summary>
		public abstract Uri CreateAndDisplayLongLink();
		public abstract void CreateAndDisplayShortLinkAsync();
		public abstract void CreateAndDisplayUnguessableShortLinkAsync();
	}
}
