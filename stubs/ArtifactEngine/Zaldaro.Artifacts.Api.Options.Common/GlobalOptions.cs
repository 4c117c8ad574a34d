// Stand-in for Zaldaro.Artifacts.Api.Options.Common.GlobalOptions, from an assembly that cannot be had here.
// Size limits the engine reads (bytes); unset, a limit is int.MaxValue (none).
using System;
using Zaldaro.Artifacts.Api.Engine.Options;

namespace Zaldaro.Artifacts.Api.Options.Common
{
    public static class GlobalOptions
    {
        public static readonly IOption<int> MaxDocumentSize = new Option<int>("MaxDocumentSize", int.MaxValue);
        public static readonly IOption<int> MaxAttachmentSize = new Option<int>("MaxAttachmentSize", int.MaxValue);
        public static readonly IOption<int> MaxBufferSize = new Option<int>("MaxBufferSize", int.MaxValue);
    }
}
