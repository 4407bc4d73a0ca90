using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// A weather effect over the field (rain, snowfall or wind); it only has to exist.
	/// </summary>
	public class GameLayer_Weather : MonoBehaviour
	{
	}
}
