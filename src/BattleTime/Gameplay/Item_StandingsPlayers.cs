/*
 * Counts four labels up from zero. Play stores the values in green, orange, red, blue order and
 * shows 0, or the final values at once when duration is not positive. Update then redraws with the
 * elapsed fraction.
 */
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// A row of the four sides' numbers on the level end, counted up from 0 over the duration.
	/// </summary>
	public class Item_StandingsPlayers : MonoBehaviour
	{
		#region fields
		public UILabel labelGreen;
		public UILabel labelOrange;
		public UILabel labelRed;
		public UILabel labelBlue;
		private int[] _values;
		private float _duration;
		private float _time;
		#endregion

		#region methods
		public void Play(int green, int orange, int red, int blue, float duration)
		{
			_values = new int[] { green, orange, red, blue };
			_duration = duration;
			_time = 0f;
			Show(duration > 0f ? 0f : 1f);
		}

		void Update()
		{
			if (_time < _duration)
			{
				_time += Time.deltaTime;
				Show(_time / _duration);
			}
		}

		void Show(float t)
		{
			UILabel[] labels = { labelGreen, labelOrange, labelRed, labelBlue };
			for (int i = 0; i < labels.Length; i++)
			{
				if (labels[i])
				{
					// Lerp clamps t, so an overshooting last frame still shows the exact value;
					// for example, 40 at t 0.5 shows 20.
					labels[i].text = Mathf.RoundToInt(Mathf.Lerp(0f, _values[i], t)).ToString();
				}
			}
		}
		#endregion
	}
}
