using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// The blood drawn over the decors, cut out by the level's mask texture.
	/// </summary>
	public class GameLayer_ObjectsOverlay : MonoBehaviour
	{
		public UITexture mask;

		public string maskTexture
		{
			set
			{
				if (mask)
				{
					mask.mainTexture = Resources.Load<Texture2D>(value);
				}
			}
		}

		/// <summary>
		/// x = -1 mirrors the mask for a horizontally flipped mission.
		/// </summary>
		public Vector2 maskTextureScale
		{
			set
			{
				if (mask)
				{
					mask.uvRect = new Rect(value.x < 0f ? 1f : 0f, value.y < 0f ? 1f : 0f, value.x, value.y);
				}
			}
		}

		public void Init()
		{
		}

		public void Free()
		{
			if (mask)
			{
				mask.mainTexture = null;
			}
		}
	}
}
