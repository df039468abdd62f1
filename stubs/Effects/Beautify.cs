// Stand-in for Beautify's camera effect: a component the game finds, checks and destroys; nothing is drawn.
using UnityEngine;

namespace BeautifyEffect
{
    public class Beautify : MonoBehaviour
    {
    }
}
