using System;

namespace SA2
{
    /// <summary>
    /// A dropped reward: the item index and how many. Kept in Player.Recorder, which is saved
    /// through BinaryFormatter.
    /// </summary>
    [Serializable]
    public class DropData
    {
        public int index;
        public int count;
    }
}
