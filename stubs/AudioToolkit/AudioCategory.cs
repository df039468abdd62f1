// Stand-in for Audio Toolkit's AudioCategory: a named group of audio IDs sharing one volume.
using System;

namespace SA2
{
    [Serializable]
    public class AudioCategory
    {
        public string Name = string.Empty;
        public float Volume = 1f;
        public string[] audioIDs = new string[0];
    }
}
