// Stand-in for dtSearch.Engine.OutputFormat, from an assembly that cannot be had here.
using System;

namespace dtSearch.Engine
{
    [Flags]
    public enum OutputFormat
    {
        TEXT = 0x0001,
        REMOVE_METADATA = 0x0100,
        RECOVER_ATTACHMENTS = 0x0200,
    }
}
