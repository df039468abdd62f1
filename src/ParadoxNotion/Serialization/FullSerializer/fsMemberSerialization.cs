/*
 * Lists three member serialization modes: OptIn, OptOut and Default.
 */
namespace ParadoxNotion.Serialization.FullSerializer {
    public enum fsMemberSerialization {
        OptIn,
        OptOut,
        Default
    }
}
