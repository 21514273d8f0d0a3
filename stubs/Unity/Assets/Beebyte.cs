// Stands in for Beebyte Obfuscator: the [SkipRename] marker (nothing is obfuscated here).
using System;

namespace Beebyte.Obfuscator
{
    [AttributeUsage(AttributeTargets.All)]
    public class SkipRenameAttribute : Attribute
    {
    }
}
