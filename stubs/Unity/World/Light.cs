// Stand-in for Unity's Light: keeps the light settings; nothing is lit.
namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2
    }

    public enum LightRenderMode
    {
        Auto = 0,
        ForcePixel = 1,
        ForceVertex = 2
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;

        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public float range { get; set; } = 10f;

        public LightRenderMode renderMode { get; set; }

        public int cullingMask { get; set; } = -1;
    }
}
