using System;

namespace SA2
{
    /// <summary>
    /// What SaveDataMgr.GetSaveFileInfo reads out of a save: when it was saved, the play time, the
    /// level and the whole save itself.
    /// </summary>
    public class SaveFileInfo
    {
        public DateTime SavedTime;
        public float PlayTime;
        public int Level;
        public byte[] Data;
    }
}
