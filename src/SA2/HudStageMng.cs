/*
 * Stage HUD manager. When a CutscenePlayer is present it starts directly in the "StageCutScene"
 * state; otherwise it follows the base startup.
 */
using UnityEngine;

namespace SA2
{
public class HudStageMng : HudMng
{
    protected override void Awake()
    {
        InitScreenSetting();
        base.Awake();
        Util.SetVolume();
    }

    protected override void Start()
    {
        CutscenePlayer cutscenePlayer = FindObjectOfType<CutscenePlayer>();
        if (cutscenePlayer != null)
        {
            for (int i = 0; i < m_listHudStates.Count; i++)
            {
                m_dicKeyState.Add(m_listHudStates[i].StateName, i);
            }
            CheckThaiLanguage();
            // A value of -1 makes SetState skip StateDisable, so no default state is disabled.
            curState = -1;
            SetState("StageCutScene");
        }
        else
        {
            base.Start();
        }
    }
}
}
