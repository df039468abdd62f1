// Stand-in for Unity's LayerMask: the layer names of the project settings. Unity's built-in layers keep their numbers;
// each other name gets the next free user layer (8 to 31) the first time it is asked for.
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static int NameToLayer(string layerName)
        {
            int free = -1;
            for (int i = 0; i < s_names.Length; i++)
            {
                if (s_names[i] == layerName)
                {
                    return i;
                }
                if (free < 0 && i >= 8 && s_names[i] == "")
                {
                    free = i;
                }
            }
            if (free >= 0)
            {
                s_names[free] = layerName;
            }
            return free;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_names.Length ? s_names[layer] : "";
        }
    }
}
