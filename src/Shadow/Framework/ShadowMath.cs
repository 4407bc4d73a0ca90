using System;
using UnityEngine;

namespace LorvoTix
{
	/// <summary>
	/// Random numbers and vector rotation for the battle.
	/// </summary>
	public static class ShadowMath
	{
		private static readonly System.Random _random = new System.Random();

		/// <summary>A float from a to b.</summary>
		public static float RandomRange(float a, float b)
		{
			return a + (float)_random.NextDouble() * (b - a);
		}

		/// <summary>An int from 0 to max - 1.</summary>
		public static int RandomValue(int max)
		{
			return max > 0 ? _random.Next(max) : 0;
		}

		/// <summary>Rotates v counter-clockwise by the given degrees.</summary>
		public static Vector2 Rotate(Vector2 v, float degrees)
		{
			double rad = degrees * Math.PI / 180.0;
			float cos = (float)Math.Cos(rad);
			float sin = (float)Math.Sin(rad);
			return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
		}
	}
}
