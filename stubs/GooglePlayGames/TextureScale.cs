// Stand-in for the widely copied community helper TextureScale (global namespace): Bilinear resizes
// the texture in place to the new size; a placeholder texture holds no pixels, so only its size changes.
using UnityEngine;

public class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		tex.Resize(newWidth, newHeight);
		tex.Apply();
	}
}
