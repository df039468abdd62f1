// Stand-in for Unity's art assets (Mesh, Texture, Texture2D, Sprite, Font): blank objects with the few values the game reads.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Mesh : Object
    {
        public int subMeshCount { get; } = 1;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        // Nothing is rendered, so there are no screen pixels to read or upload.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }
}
