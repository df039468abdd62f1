// Stand-in for Unity's Material: keeps the shader, render queue, keywords and the properties set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly HashSet<string> keywords = new HashSet<string>();

        // The renderer this material was made for or given to; others copy it before changing it.
        internal Renderer owner;

        internal Material()
        {
            name = "Default-Material";
            shader = Shader.Find("Standard");
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
            keywords = new HashSet<string>(source.keywords);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>
        /// True only for names set through SetColor, SetFloat, SetTexture or color, and not for
        /// names that only have an offset or scale. Unity answers from the shader's declared
        /// properties, so a shader property that was never set still counts there.
        /// </summary>
        public bool HasProperty(string name)
        {
            return colors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name);
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return keywords.Contains(keyword);
        }

        public Color GetColor(string name)
        {
            Color value;
            colors.TryGetValue(name, out value);
            return value;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            floats.TryGetValue(name, out value);
            return value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture value;
            textures.TryGetValue(name, out value);
            return value;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 value;
            offsets.TryGetValue(name, out value);
            return value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        // A texture that was never scaled is shown at its own size.
        public Vector2 GetTextureScale(string name)
        {
            Vector2 value;
            if (!scales.TryGetValue(name, out value))
            {
                value = new Vector2(1f, 1f);
            }
            return value;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            scales[name] = value;
        }
    }
}
