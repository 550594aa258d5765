// Stand-in for Odin Inspector's attributes (namespace Sirenix.OdinInspector; the plug-in is not available
// here): ReadOnly only greys a field out in the editor's inspector, so here it is a marker.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ReadOnlyAttribute : Attribute { }
}
