// Stand-in for NGUI's NGUITools: the helper the game calls.
using UnityEngine;

public static class NGUITools
{
    // Whether the behaviour is enabled and its object active in the hierarchy.
    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.isActiveAndEnabled;
    }
}
