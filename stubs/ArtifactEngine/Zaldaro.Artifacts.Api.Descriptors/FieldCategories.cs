// Stand-in for Zaldaro.Artifacts.Api.Descriptors.FieldCategories, from an assembly that cannot be had here.
// Ids of the well-known fragment categories.
using System;

namespace Zaldaro.Artifacts.Api.Descriptors
{
    public static class FieldCategories
    {
        public static class Entity
        {
            public static readonly Guid Program = new Guid("a1f0c3d2-0b6e-4c1e-9d57-6e5b0f1a2001");
            public static readonly Guid Package = new Guid("a1f0c3d2-0b6e-4c1e-9d57-6e5b0f1a2002");
            public static readonly Guid EmailAddress = new Guid("a1f0c3d2-0b6e-4c1e-9d57-6e5b0f1a2003");
        }

        public static class Metadata
        {
            public static readonly Guid Version = new Guid("a1f0c3d2-0b6e-4c1e-9d57-6e5b0f1a2101");
            public static readonly Guid Creator = new Guid("a1f0c3d2-0b6e-4c1e-9d57-6e5b0f1a2102");
            public static readonly Guid Location = new Guid("a1f0c3d2-0b6e-4c1e-9d57-6e5b0f1a2103");
        }
    }
}
