/*
 * Declares a shared boolean option named InternalScan, defaulting to false.
 */
using Zaldaro.Artifacts.Api.Engine.Options;
using Zaldaro.Artifacts.Api.Options;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public static class InternalScanOptions
    {
        public static readonly IOption<bool> InternalScan = new Option<bool>("InternalScan", false);
    }
}
