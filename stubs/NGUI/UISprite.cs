// Stand-in for NGUI's UIBasicSprite, UISprite and UITexture: keep the sprite name, texture and fill amount.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
    private float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp(value, 0f, 1f); }
    }
}

// There is no atlas here, so a sprite knows no native size and MakePixelPerfect keeps its size.
public class UISprite : UIBasicSprite
{
    public string spriteName;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;

    // The native size of a texture is its size in pixels.
    public override void MakePixelPerfect()
    {
        if (mainTexture != null)
        {
            width = mainTexture.width;
            height = mainTexture.height;
        }
    }
}
