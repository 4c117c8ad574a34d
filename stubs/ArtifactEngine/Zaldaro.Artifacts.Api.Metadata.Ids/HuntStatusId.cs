// Stand-in for Zaldaro.Artifacts.Api.Metadata.Ids.HuntStatusId, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Metadata.Ids
{
    public class HuntStatusId { }
}
