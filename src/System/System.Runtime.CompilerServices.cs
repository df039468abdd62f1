/*
 * Declares the attribute that the C# compiler applies to extension methods.
 */
namespace System
{
    namespace Runtime.CompilerServices
    {
        public class ExtensionAttribute : Attribute { public ExtensionAttribute() { }}
    }
}
