// Stand-in for the GameSparks real-time SDK (GameSparksRTUnity, GameSparks.RT): the real-time server is
// not rebuilt, so a session configured from a FindMatchResponse reports onRTReady(false) on the frame
// after Connect, and no packet or player ever arrives.
using System;
using GameSparks.Api.Responses;
using GameSparks.RT;
using UnityEngine;

namespace GameSparks.RT
{
	/// <summary>A real-time packet; none is ever received here.</summary>
	public class RTPacket
	{
	}
}

public class GameSparksRTUnity : MonoBehaviour
{
	static GameSparksRTUnity _instance;

	public static GameSparksRTUnity Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("GameSparksRTUnity");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<GameSparksRTUnity>();
			}
			return _instance;
		}
	}

	FindMatchResponse _match;
	Action<bool> _onReady;

	public void Configure(FindMatchResponse response, Action<int> onPlayerConnect, Action<int> onPlayerDisconnect, Action<bool> onReady, Action<RTPacket> onPacket)
	{
		_match = response;
		_onReady = onReady;
	}

	public void Connect()
	{
		Engine.Later(() =>
		{
			Debug.Log("GameSparksRTUnity: no real-time server here; " + _match.JSONString + " not connected");
			_onReady(false);
		});
	}
}
