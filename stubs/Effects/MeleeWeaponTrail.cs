// Stand-in for the Melee Weapon Trail script (the game's copy with SetMaterial and Init): keeps whether the trail emits; no trail mesh is built.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    public bool Emit;

    public void SetMaterial(Material m)
    {
    }

    // Readies the trail for its weapon; with no mesh to build there is nothing more to set up.
    public void Init()
    {
    }
}
