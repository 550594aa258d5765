// Stand-in for NGUI's widgets (the NGUI plug-in is not available here): UIRect, UIWidget, UILabel, UISprite,
// UI2DSprite and UIPanel as state holders; nothing is drawn.
using UnityEngine;

/// <summary>What a tween can fade: a widget or a panel.</summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    /// <summary>The tint; its a is the widget's alpha.</summary>
    public Color color = Color.white;

    public override float alpha { get { return color.a; } set { color.a = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
    string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
    /// <summary>The atlas sprite shown, by name.</summary>
    public string spriteName;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

/// <summary>
/// A panel clips its children to a region of clipSize centred at clipOffset in its own space. Scrolling
/// moves the panel and shifts clipOffset back, so the region stays where it is in the world.
/// </summary>
public class UIPanel : UIRect
{
    float mAlpha = 1f;
    public Vector2 clipOffset;
    public Vector2 clipSize;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    /// <summary>The clip region's corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            float x0 = clipOffset.x - clipSize.x * 0.5f, x1 = clipOffset.x + clipSize.x * 0.5f;
            float y0 = clipOffset.y - clipSize.y * 0.5f, y1 = clipOffset.y + clipSize.y * 0.5f;
            var t = transform;
            return new[] { t.TransformPoint(x0, y0, 0f), t.TransformPoint(x0, y1, 0f), t.TransformPoint(x1, y1, 0f), t.TransformPoint(x1, y0, 0f) };
        }
    }
}
