/*
 * Defines the serialized affect records: SystemData_Affect holds an array of SDataAffect entries,
 * and each entry caches an effect prefab loaded from the AffectEffect resource folder. Init loads
 * and pools the prefab, GetEffectPrefab returns it, and Clear unloads it by the same path, so Init
 * must run first for the prefab to be non-null.
 */
using UnityEngine;

namespace SA2
{
    [System.Serializable]
    public class SystemData_Affect : SystemData_Base
    {
        [SerializeField]
        public SDataAffect[] data;
    }

    [System.Serializable]
    public class SDataAffect
    {
        [SerializeField]
        public string Name;
        [SerializeField]
        public AffectType Type;
        [SerializeField]
        public DestructionType DestructionType;
        [SerializeField]
        public bool Fatal;
        [SerializeField]
        public int AttackRate;
        [SerializeField]
        public int ElementRate;
        [SerializeField]
        public int AbnormalRate;
        [SerializeField]
        public int DefenseRate;
        [SerializeField]
        public int NormalAttackLevel;
        [SerializeField]
        public int GuardAttackLevel;
        [SerializeField]
        public int Force;
        [SerializeField]
        public int Rage;
        [SerializeField]
        public int Hitanistep;
        [SerializeField]
        public int PoisonRate;
        [SerializeField]
        public int WeakRate;
        [SerializeField]
        public int ExplosionRate;
        [SerializeField]
        public bool Defensible;
        [SerializeField]
        public bool Parryable;
        [SerializeField]
        public float HoldTime;
        [SerializeField]
        public int NumDot;
        [SerializeField]
        public float OptimalDistance;
        [SerializeField]
        public string EffectName;
        [SerializeField]
        public string EffectDummyName;

        private GameObject effectPrefab;

        /// <summary>
        /// Skips loading when no effect name is set or a prefab is already cached; a failed load is
        /// logged and leaves the field null, so the next call retries.
        /// </summary>
        public void Init()
        {
            if (EffectName != string.Empty && effectPrefab == null)
            {
                string str = Util.AppendString(new object[]
                {
                    "AffectEffect/" + EffectName
                });
                effectPrefab = ResourcesMgr.LoadGameObject(str);
                if (effectPrefab != null)
                {
                    Pools.AddToPool(effectPrefab);
                }
                else
                {
                    Debug.LogError("effectPrefab is null");
                }
            }
        }

        /// <summary>
        /// Rebuilds the AffectEffect path from EffectName, so the name must be unchanged since
        /// Init; the field is nulled so that Init can load the prefab again.
        /// </summary>
        public void Clear()
        {
            if (effectPrefab != null)
            {
                string str = Util.AppendString(new object[]
                {
                    "AffectEffect/" + EffectName
                });
                ResourcesMgr.UnloadObject(str);
            }
            effectPrefab = null;
        }

        public GameObject GetEffectPrefab()
        {
            return effectPrefab;
        }
    }
}
