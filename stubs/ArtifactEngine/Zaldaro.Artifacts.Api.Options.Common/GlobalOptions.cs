// Stand-in for Zaldaro.Artifacts.Api.Options.Common.GlobalOptions, from an assembly that cannot be had here.
// Size limits the engine reads (bytes).
using System;
using Zaldaro.Artifacts.Api.Engine.Options;

namespace Zaldaro.Artifacts.Api.Options.Common
{
    public static class GlobalOptions
    {
        public static readonly IOption<int> MaxDocumentSize = new Option<int>("MaxDocumentSize", 500 * 1024 * 1024);
        public static readonly IOption<int> MaxAttachmentSize = new Option<int>("MaxAttachmentSize", 40 * 1024 * 1024);
        public static readonly IOption<int> MaxBufferSize = new Option<int>("MaxBufferSize", 4 * 1024 * 1024);
    }
}
