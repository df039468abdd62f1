using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Marks a stage that opens with a cutscene: HudStageMng finds it and starts in the
    /// "StageCutScene" state instead of its first state.
    /// </summary>
    public class CutscenePlayer : MonoBehaviour
    {
    }
}
