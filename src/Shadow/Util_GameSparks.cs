using GameSparks.Core;
using UnityEngine;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// Starts the GameSparks SDK when added to its object, as the SDK's own component does, and
	/// tells it this device's id; the SDK reports back through GS.GameSparksAvailable. The object
	/// lives across scene loads, as the SDK's connection does.
	/// </summary>
	public class Util_GameSparks : MonoBehaviour, IGSPlatform
	{
		public string DeviceId
		{
			get { return SystemInfo.deviceUniqueIdentifier; }
		}

		public string UserId { get; set; }

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
			GS.Initialise(this);
		}
	}
}
