/*
 * Holds a slot machine panel's references and its tuning numbers: play cost, prizes, slot size and
 * layout, reel motion and timing, and roll chances; it has no logic of its own.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ViewPanel_Slots : View_Panel<ViewPanel_Slots>
	{
		public GameObject itemPrefab;
		public GameObject itemList;
		public UILabel labelReward;
		public ParticleSystem vfxReward;
		public AudioClip soundColumnStop;
		public AudioClip soundWin;
		public int costToPlay = 200;
		public Vector2 slotBaseSize = new Vector2 (120, 120);
		public Vector2 slotsCenter = new Vector2 (0, 0);
		public Vector2 margins = new Vector2 (64f, 32f);
		public float maxSpeed = 5000f;
		public Vector2 acceleration = new Vector2 (0f, -1000f);
		public float rollTime = 5f;
		public float timeToStartSlowdown = 2f;
		public Vector2 deceleration = new Vector2 (0f, 300f);
		public float minSpeedWhenSlowingDown = 1000f;
		public double tripleRollChance = 0.25f;
		public double doubleRollChance = 0.33;
		public int coinsPrize = 400;
		public int coinsPackPrize = 2000;
		public int starPrize = 1;
		/// <summary>
		/// Both arrays get one entry per column, their length taken from Model_Slots.slotsX, and
		/// start with every delay at zero.
		/// </summary>
		public float[] delayToStartPerColumn = new float[Model_Slots.slotsX];
		public float[] delayToStopPerColumn = new float[Model_Slots.slotsX];
	}
}
