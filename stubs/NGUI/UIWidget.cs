// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UISpriteData, NGUIText): property
// bags that keep what the game sets. Nothing is drawn; UIRoot.ScreenText() lists the enabled labels and sprites.
using UnityEngine;

public partial class UIRect : MonoBehaviour
{
    /// <summary>NGUI recomputes the geometry; nothing here is cached, so there is nothing to refresh.</summary>
    public virtual void Invalidate(bool includeChildren) { }
}

public partial class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    public Color color { get => mColor; set => mColor = value; }
    public float alpha { get => mColor.a; set => mColor.a = value; }
    public int width { get => mWidth; set => mWidth = value; }
    public int height { get => mHeight; set => mHeight = value; }

    public virtual void MakePixelPerfect() { }

    /// <summary>One line of the screen stand-in, or null when the widget shows nothing.</summary>
    internal virtual string ScreenLine() => null;
}

public partial class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    public bool supportEncoding = true;
    public NGUIText.SymbolStyle symbolStyle = NGUIText.SymbolStyle.Normal;

    public string text { get => mText; set => mText = value ?? ""; }
    /// <summary>The text as shown (no wrapping or encoding is applied here).</summary>
    public string processedText => mText;

    internal override string ScreenLine() => "\"" + mText.Replace("\n", "\\n") + "\"";
}

public partial class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";
    [SerializeField] float mFillAmount = 1f;

    public string spriteName { get => mSpriteName; set => mSpriteName = value; }
    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }

    /// <summary>The atlas entry of the sprite; there is no atlas art, so its size is the widget's.</summary>
    public UISpriteData GetAtlasSprite() => new UISpriteData { name = mSpriteName, width = mWidth, height = mHeight };

    internal override string ScreenLine() => "[" + mSpriteName + "]";
}

public partial class UITexture : UIWidget
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        if (mainTexture != null) { width = mainTexture.width; height = mainTexture.height; }
    }
}

public partial class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

public static partial class NGUIText
{
    public enum SymbolStyle { None, Normal, Colored }
}
