// Stand-in for NGUI's UIProgressBar and UISlider: a value from 0 to 1.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    private float mValue = 1f;

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public float value
    {
        get { return mValue; }
        set { Set(value, true); }
    }

    public void Set(float val, bool notify)
    {
        mValue = Mathf.Clamp(val, 0f, 1f);
    }
}

public class UISlider : UIProgressBar
{
}
