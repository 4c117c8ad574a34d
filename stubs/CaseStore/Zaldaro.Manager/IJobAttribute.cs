// Stand-in for Zaldaro.Manager.IJobAttribute, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IJobAttribute
    {
        Guid JobId { get; }

        string Name { get; }

        string Value { get; }
    }
}
