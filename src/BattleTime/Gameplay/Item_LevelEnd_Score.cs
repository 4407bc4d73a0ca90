using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// The mission's score on the level end, counted up from 0 over the duration, next to the
	/// best one; a new best lights its mark.
	/// </summary>
	public class Item_LevelEnd_Score : MonoBehaviour
	{
		#region fields
		public UILabel labelScore;
		public UILabel labelBestScore;
		public GameObject newBestScore;
		private int _score;
		private float _duration;
		private float _time;
		#endregion

		#region methods
		public void Play(int score, int bestScore, float duration)
		{
			_score = score;
			_duration = duration;
			_time = 0f;
			if (labelBestScore)
			{
				labelBestScore.text = Mathf.Max(score, bestScore).ToString();
			}
			NGUITools.SetActiveSelf(newBestScore, score > bestScore);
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
			if (labelScore)
			{
				labelScore.text = Mathf.RoundToInt(Mathf.Lerp(0f, _score, t)).ToString();
			}
		}
		#endregion
	}
}
