// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): subscribing to a topic and asking for
// permission succeed at once. No message reaches the device here, and the game turns token
// registration off before it listens for a token, so MessageReceived and TokenReceived are never raised.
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
		public string Token { get; private set; }
	}

	public static class FirebaseMessaging
	{
		public static bool TokenRegistrationOnInitEnabled { get; set; }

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
			}
			remove
			{
			}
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
