// Stand-in for the Melee Weapon Trail script (the game's copy with SetMaterial and Init): keeps whether the trail emits and its material; no trail mesh is built.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    public bool Emit;
    public Material material;

    public void SetMaterial(Material m)
    {
        material = m;
    }

    // Readies the trail for its weapon; with no mesh to build there is nothing more to set up.
    public void Init()
    {
    }
}
