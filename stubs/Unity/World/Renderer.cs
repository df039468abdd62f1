// Stand-in for Unity's Renderer: keeps its materials and gives it its own copy of any it still shares when they are asked for. Nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats = { new Material() };

        public bool enabled { get; set; } = true;

        /// <summary>
        /// Starts at 0, a value this enum leaves unnamed (Unity's Off), whereas a Unity renderer
        /// starts with BlendProbes.
        /// </summary>
        public LightProbeUsage lightProbeUsage { get; set; }

        public Material material
        {
            get
            {
                Own();
                return mats.Length > 0 ? mats[0] : null;
            }
        }

        public Material[] materials
        {
            get
            {
                Own();
                return (Material[])mats.Clone();
            }
            set
            {
                mats = (Material[])value.Clone();
                foreach (Material m in mats)
                {
                    if (m != null)
                    {
                        m.owner = this;
                    }
                }
            }
        }

        void Own()
        {
            Material[] own = new Material[mats.Length];
            for (int i = 0; i < mats.Length; i++)
            {
                own[i] = mats[i];
                if (mats[i] != null && mats[i].owner != this)
                {
                    own[i] = new Material(mats[i]);
                    own[i].name = mats[i].name + " (Instance)";
                    own[i].owner = this;
                }
            }
            mats = own;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];

        public Transform rootBone { get; set; }

        public Mesh sharedMesh { get; set; }
    }

    // Stand-in for Unity's TrailRenderer: there are no trail points to clear.
    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum LightProbeUsage
    {
        BlendProbes = 1
    }
}
