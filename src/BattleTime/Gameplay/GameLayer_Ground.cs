using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// The level's ground: a texture picked by name.
	/// </summary>
	public class GameLayer_Ground : MonoBehaviour
	{
		public UITexture texture;

		public string levelTexture
		{
			set
			{
				if (texture)
				{
					texture.mainTexture = Resources.Load<Texture2D>(value);
				}
			}
		}

		public void Init()
		{
		}

		public void Free()
		{
			if (texture)
			{
				texture.mainTexture = null;
			}
		}
	}
}
