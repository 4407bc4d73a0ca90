// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): subscribing to a topic and asking for
// permission succeed at once. No message reaches the device here, so MessageReceived is never raised.
// While token registration is on (as by default), a TokenReceived listener gets the device's
// registration token, made once per run.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Messaging
{
	public sealed class FirebaseNotification
	{
		public string Title { get; internal set; }
		public string Body { get; internal set; }
		public string TitleLocalizationKey { get; internal set; }
		public string BodyLocalizationKey { get; internal set; }
	}

	public sealed class FirebaseMessage : IDisposable
	{
		public FirebaseNotification Notification { get; internal set; }
		public string From { get; internal set; }
		public Uri Link { get; internal set; }
		public IDictionary<string, string> Data { get; internal set; }
		public byte[] RawData { get; internal set; }

		public void Dispose()
		{
		}
	}

	public sealed class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; private set; }
	}

	public sealed class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; internal set; }
	}

	public static class FirebaseMessaging
	{
		static bool _tokenRegistration = true;
		static EventHandler<TokenReceivedEventArgs> _tokenReceived;
		static string _token;

		public static bool TokenRegistrationOnInitEnabled
		{
			set { _tokenRegistration = value; Register(); }
		}

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived
		{
			add
			{
			}
			remove
			{
			}
		}

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add
			{
				_tokenReceived += value;
				Register();
			}
			remove
			{
				_tokenReceived -= value;
			}
		}

		static void Register()
		{
			if (!_tokenRegistration || _tokenReceived == null)
			{
				return;
			}
			if (_token == null)
			{
				_token = Guid.NewGuid().ToString("N");
			}
			_tokenReceived(null, new TokenReceivedEventArgs { Token = _token });
		}

		public static Task SubscribeAsync(string topic)
		{
			return Task.CompletedTask;
		}

		public static Task RequestPermissionAsync()
		{
			return Task.CompletedTask;
		}
	}
}
