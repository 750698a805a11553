// Stand-in for Obfuz's attributes (namespaces Obfuz, Obfuz.EncryptionVM), written from the project's callers; they mark code and do nothing.
using System;

namespace Obfuz
{
    [Flags]
    public enum ObfuzScope
    {
        None = 0,
        TypeName = 1,
        Field = 2,
        MethodName = 4,
        Method = 8,
        Property = 16,
        EventName = 32,
        All = TypeName | Field | MethodName | Method | Property | EventName,
    }

    /// <summary>Tells the obfuscator to leave the marked member's names (in the given scope) alone.</summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class ObfuzIgnoreAttribute : Attribute
    {
        public ObfuzScope Scope { get; }
        public ObfuzIgnoreAttribute(ObfuzScope scope = ObfuzScope.All) { Scope = scope; }
    }
}

namespace Obfuz.EncryptionVM
{
    /// <summary>The project only imports this namespace; this marker makes it exist. No decryption is provided.</summary>
    public static class EncryptionVMNamespace { }
}
