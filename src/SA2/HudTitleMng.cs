/*
 * Title-screen HUD manager that reuses an existing GameCore or creates one, calls Init on it
 * either way, and then applies the volume.
 */
using UnityEngine;

namespace SA2
{
public class HudTitleMng : HudMng
{
    public Camera m_cam3DUI;

    protected override void Awake()
    {
        InitScreenSetting();
        base.Awake();
        GameCore gameCore = FindObjectOfType<GameCore>();
        if (gameCore == null)
        {
            GameObject gameObject = new GameObject("GameCore");
            gameCore = gameObject.AddComponent<GameCore>();
        }
        gameCore.Init();
        Util.SetVolume();
    }
}
}
