// Stand-in for NGUI's UIWidget: keeps colour (alpha is its a), depth and size in pixels. Nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    // Gives the widget its native pixel size where it knows one; a plain widget has none.
    public virtual void MakePixelPerfect()
    {
    }
}
