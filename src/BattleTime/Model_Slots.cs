/*
 * Defines the slot symbol type, plus the slot grid's size and center cell.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class Model_Slots : Model
	{
		public class SlotType
		{
			public string spriteName;
			public Vector2 spriteBaseSize;
			public double winProbability;
			public int reward;

			public SlotType(double winProbability, int reward, string spriteName, Vector2 spriteBaseSize)
			{
				this.winProbability = winProbability;
				this.spriteName = spriteName;
				this.spriteBaseSize = spriteBaseSize;
				this.reward = reward;
			}

			/// <summary>
			/// Two symbols match when their sprite names are equal. A null on either side gives
			/// false, so even null == null is false and null != null is true.
			/// </summary>
			public static bool operator ==(SlotType a, SlotType b)
			{
				if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
				return a.spriteName == b.spriteName;
			}

			public static bool operator !=(SlotType a, SlotType b)
			{
				return !(a == b);
			}

			/// <summary>
			/// Unlike ==, Equals compares by reference; the hash built from spriteName stays
			/// consistent with it.
			/// </summary>
			public override bool Equals(object obj)
			{
				return ReferenceEquals(this, obj);
			}

			public override int GetHashCode()
			{
				return this.spriteName.GetHashCode();
			}
		}

		public Model_Slots()
		{
		}

		//-- Constants
		public static int slotsX = 3;
		/// <summary>
		/// Together with slotsX this gives a 3-wide, 4-high grid whose center cell is (1, 1).
		/// </summary>
		public static int slotsY = 4;

		public static int centerY = 1;
		public static int centerX = 1;
	}
}
