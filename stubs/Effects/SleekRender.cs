// Stand-in for SleekRender's SleekRenderPostProcess: a camera component the game finds, checks and destroys; nothing is drawn.
using UnityEngine;

namespace SleekRender
{
    public class SleekRenderPostProcess : MonoBehaviour
    {
    }
}
