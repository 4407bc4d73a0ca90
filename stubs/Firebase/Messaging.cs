// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): it keeps the topics the game
// subscribes to and whether it asked for permission. Messages come only from a test
// (FirebaseMessaging.DeliverTestMessage); a message sent to a topic the game did not subscribe to is
// not delivered, and messages that arrive before the game listens wait for its handler, as the SDK
// queues them. A registration token is handed to TokenReceived only while
// TokenRegistrationOnInitEnabled is true (the SDK's default).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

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
		internal FirebaseMessage()
		{
		}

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
		public MessageReceivedEventArgs(FirebaseMessage message)
		{
			Message = message;
		}

		public FirebaseMessage Message { get; private set; }
	}

	public sealed class TokenReceivedEventArgs : EventArgs
	{
		public TokenReceivedEventArgs(string token)
		{
			Token = token;
		}

		public string Token { get; private set; }
	}

	public static class FirebaseMessaging
	{
		static readonly object _lock = new object();
		static EventHandler<MessageReceivedEventArgs> _messageReceived;
		static EventHandler<TokenReceivedEventArgs> _tokenReceived;
		static readonly List<FirebaseMessage> _waiting = new List<FirebaseMessage>();
		static readonly List<string> _topics = new List<string>();
		static bool _tokenRegistration = true;

		public static bool TokenRegistrationOnInitEnabled
		{
			get { return _tokenRegistration; }
			set
			{
				EventHandler<TokenReceivedEventArgs> listeners;
				lock (_lock)
				{
					bool turnedOn = value && !_tokenRegistration;
					_tokenRegistration = value;
					listeners = turnedOn ? _tokenReceived : null;
				}
				if (listeners != null)
				{
					listeners(null, new TokenReceivedEventArgs(RegistrationToken));
				}
			}
		}

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived
		{
			add
			{
				FirebaseMessage[] waiting;
				lock (_lock)
				{
					_messageReceived += value;
					waiting = _waiting.ToArray();
					_waiting.Clear();
				}
				foreach (FirebaseMessage message in waiting)
				{
					value(null, new MessageReceivedEventArgs(message));
				}
			}
			remove
			{
				lock (_lock)
				{
					_messageReceived -= value;
				}
			}
		}

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add
			{
				bool registration;
				lock (_lock)
				{
					_tokenReceived += value;
					registration = _tokenRegistration;
				}
				if (registration)
				{
					value(null, new TokenReceivedEventArgs(RegistrationToken));
				}
			}
			remove
			{
				lock (_lock)
				{
					_tokenReceived -= value;
				}
			}
		}

		public static Task SubscribeAsync(string topic)
		{
			lock (_lock)
			{
				if (!_topics.Contains(topic)) _topics.Add(topic);
			}
			return Task.CompletedTask;
		}

		public static Task RequestPermissionAsync()
		{
			PermissionRequested = true;
			return Task.CompletedTask;
		}

		#region Test-facing -/
		/// <summary>The topics the game subscribed to.</summary>
		public static IReadOnlyList<string> SubscribedTopics
		{
			get
			{
				lock (_lock)
				{
					return _topics.ToArray();
				}
			}
		}

		public static bool PermissionRequested { get; private set; }

		/// <summary>This device's registration token: a hash of the machine and the application id.</summary>
		public static string RegistrationToken
		{
			get
			{
				byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Application.identifier));
				return Convert.ToBase64String(hash).TrimEnd('=').Replace('+', '-').Replace('/', '_');
			}
		}

		/// <summary>A push message reaches the device. "from" is the sender, "/topics/NAME" for a topic
		/// message, which arrives only when the game subscribed to NAME. Returns whether it arrived.</summary>
		public static bool DeliverTestMessage(string from, IDictionary<string, string> data, string title = null, string body = null, Uri link = null)
		{
			from = from ?? string.Empty;
			FirebaseMessage message = new FirebaseMessage
			{
				From = from,
				Data = new Dictionary<string, string>(data ?? new Dictionary<string, string>()),
				Link = link,
				Notification = title == null && body == null ? null : new FirebaseNotification { Title = title, Body = body }
			};
			EventHandler<MessageReceivedEventArgs> listeners;
			lock (_lock)
			{
				if (from.StartsWith("/topics/", StringComparison.Ordinal) && !_topics.Contains(from.Substring("/topics/".Length)))
				{
					return false;
				}
				listeners = _messageReceived;
				if (listeners == null)
				{
					_waiting.Add(message);
					return true;
				}
			}
			listeners(null, new MessageReceivedEventArgs(message));
			return true;
		}

		#endregion
	}
}
