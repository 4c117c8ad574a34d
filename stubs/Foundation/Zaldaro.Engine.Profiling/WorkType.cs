// Stand-in for Zaldaro.Engine.Profiling.WorkType, from an assembly that cannot be had here.
// The kinds of work a worker thread's time is charged to.
using System;

namespace Zaldaro.Engine.Profiling
{
    public enum WorkType
    {
        /// <summary>Reading and preparing a buffer for carving.</summary>
        BufferPreparation,

        /// <summary>Setting up the searchable that a parser reads.</summary>
        SetupSearchable
    }
}
