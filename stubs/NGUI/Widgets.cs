// Stand-in for NGUI's drawn elements (UIRect, UIWidget, UISprite, UILabel, UITexture, UIPanel, UIAtlas, UIRoot): they hold what they show.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	public void SetDimensions(int w, int h) { width = w; height = h; }

	/// <summary>
	/// Empty here, whereas NGUI's version snaps the widget's position and scale to whole values.
	/// </summary>
	public virtual void MakePixelPerfect() {}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	/// <summary>
	/// Stored as given, whereas NGUI clamps the fill amount to the range 0 to 1.
	/// </summary>
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	// Sizes the widget to its texture.
	public override void MakePixelPerfect()
	{
		if (mainTexture != null) SetDimensions(mainTexture.width, mainTexture.height);
	}
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public int depth;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIAtlas : MonoBehaviour {}

public class UIRoot : MonoBehaviour {}
