// Stand-in for Zaldaro.Utilities.Enums.LocalizedEnumAttribute, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Enums
{
    /// <summary>
    /// Names the resource key and the resource class that hold an enum value's display text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizedEnumAttribute : Attribute
    {
        public LocalizedEnumAttribute(string resourceKey, Type resourceType)
        {
            ResourceKey = resourceKey;
            ResourceType = resourceType;
        }

        public string ResourceKey { get; }

        public Type ResourceType { get; }
    }
}
