// Stand-in for Zaldaro.Artifacts.Api.Metadata.FieldCategoryId, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Metadata
{
    public class FieldCategoryId { }
}
