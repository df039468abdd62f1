using System;

namespace SA2
{
    /// <summary>
    /// Item lookup table asset. No code reads its contents, so it carries no rows here.
    /// </summary>
    [Serializable]
    public class SystemData_ItemLookup : SystemData_Base
    {
    }
}
