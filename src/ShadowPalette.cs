/*
 * Holds shared Unity colors as public static fields: Color values with 0–1 float channels and
 * Color32 values with 0–255 byte channels, each with full alpha. The fields are not readonly, so
 * an assignment anywhere changes the color for every later reader.
 */
using UnityEngine;

namespace LorvoTix
{
	public static class ShadowPalette
	{
#pragma warning disable 1591
		/// <summary>
		/// Channels are red, green, blue, alpha; LigthRed, for example, pairs full red with half
		/// green and half blue.
		/// </summary>
		public static Color Red = new Color(1f, 0f, 0f, 1f);
		public static Color LigthRed = new Color(1f, 0.5f, 0.5f, 1f);
		public static Color Green = new Color(0f, 1f, 0f, 1f);
		public static Color LigthGreen = new Color(0.5f, 1f, 0.5f, 1f);
		public static Color Blue = new Color(0f, 0f, 1f, 1f);
		public static Color LightBlue = new Color(0.5f, 0.5f, 1f, 1f);
		public static Color White = new Color(1f, 1f, 1f, 1f);
		public static Color Yellow = new Color(1f, 1f, 0f, 1f);
		public static Color LigthYellow = new Color(1f, 1f, 0.5f, 1f);
		public static Color Magenta = new Color(1f, 0f, 1f, 1f);
		public static Color Purple = new Color(0.5f, 0f, 0.5f, 1f);
		public static Color LightPurple = new Color(0.75f, 0f, 0.75f, 1f);
		public static Color Orange = new Color(1f, 0.75f, 0f, 1f);
		public static Color DarkOrange = new Color(1f, 0.5f, 0f, 1f);
		public static Color Cyan = new Color(0.5f, 1f, 1f, 1f);
		public static Color Black = new Color(0f, 0f, 0f, 1f);
		public static Color Gray = new Color(0.5f, 0.5f, 0.5f, 1f);

		/// <summary>
		/// Byte 255 matches 1f, so CC1 at 40, 210, 64 is about 0.16, 0.82, 0.25 as floats.
		/// </summary>
		public static Color32 CC0 = new Color32(255, 255, 255, 255);
		public static Color32 CC1 = new Color32(40, 210, 64, 255);
		public static Color32 CC2 = new Color32(52, 122, 247, 255);
		public static Color32 CC3 = new Color32(148, 51, 193, 255);
		public static Color32 CC4 = new Color32(255, 178, 57, 255);
		public static Color32 CC5 = new Color32(254, 146, 48, 255);
		public static Color32 CC6 = new Color32(219, 116, 37, 255);
		public static Color32 CC7 = new Color32(0, 255, 254, 255);
#pragma warning restore
	}
}
