// Stand-in for Mobile Fast Shadow's MobileFastShadow: a component the game finds, checks and destroys; no shadow is drawn.
using UnityEngine;

namespace taecg.tools.mobileFastShadow
{
    public class MobileFastShadow : MonoBehaviour
    {
    }
}
