// Stand-in for Exploder's ExploderObject, Fragment and FragmentPool: the explosion callback types and the pool of fragments; no mesh is cut here.
using System.Collections.Generic;
using UnityEngine;

namespace Exploder
{
    public class ExploderObject : MonoBehaviour
    {
        public enum ExplosionState
        {
            ExplosionFinished,
        }

        public delegate void OnExplosion(float timeMS, ExplosionState state);
    }

    // A piece of an exploded object; it belongs to the fragment pool while it exists.
    public class Fragment : MonoBehaviour
    {
        public MeshRenderer meshRenderer;

        private void Awake()
        {
            FragmentPool.Instance.fragments.Add(this);
        }

        private void OnDestroy()
        {
            FragmentPool.Remove(this);
        }
    }

    public class FragmentPool : MonoBehaviour
    {
        private static FragmentPool instance;

        public readonly List<Fragment> fragments = new List<Fragment>();

        // The pool in the scene, made on a new game object the first time none is there.
        public static FragmentPool Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("FragmentPool").AddComponent<FragmentPool>();
                }
                return instance;
            }
        }

        internal static void Remove(Fragment fragment)
        {
            if (instance != null)
            {
                instance.fragments.Remove(fragment);
            }
        }

        public List<Fragment> GetActiveFragments()
        {
            return fragments.FindAll(f => f.gameObject.activeInHierarchy);
        }
    }
}
