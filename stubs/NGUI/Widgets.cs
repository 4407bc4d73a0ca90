// Stand-in for NGUI's widgets (UIRect, UIWidget, UISprite, UI2DSprite, UITexture, UILabel, UIPanel)
// and atlases: they keep their state (text, colour, sprite, texture, alpha, anchors) and draw nothing.
using System;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	/// <summary>One side's anchor, as a fraction of the target's size.</summary>
	public class AnchorPoint
	{
		public float relative;
	}

	// Not copied by Instantiate, so each clone keeps anchors of its own.
	[NonSerialized] public AnchorPoint leftAnchor = new AnchorPoint();
	[NonSerialized] public AnchorPoint rightAnchor = new AnchorPoint();

	[SerializeField] float mAlpha = 1f;

	public float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UIWidget : UIRect
{
	[SerializeField] Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UI2DSprite : UIWidget
{
	[SerializeField] Sprite mSprite;

	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public Rect uvRect { get { return mRect; } set { mRect = value; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = string.Empty;

	public string text { get { return mText; } set { mText = value ?? string.Empty; } }
}

public class UIPanel : UIRect
{
}

/// <summary>A sprite's place in its atlas.</summary>
[Serializable]
public class UISpriteData
{
	public string name = string.Empty;
}

/// <summary>Atlases are art, so every sprite asked for is a placeholder of that name.</summary>
public class UIAtlas : MonoBehaviour
{
	public UISpriteData GetSprite(string name)
	{
		return new UISpriteData { name = name };
	}
}
