using System;

namespace ParadoxNotion.Serialization.FullSerializer {
    // can be one of:
    // Double, Boolean, Null, String, Int64, Object, Array
    public enum fsDataType {
        /// <summary>
        /// Covers the value kinds a serialized datum can hold.
        /// </summary>
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }
}
