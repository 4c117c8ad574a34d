/*
 * Holds two settable unsigned counts, for sources and source attributes.
 */
namespace Zaldaro.Engine.Common.Case
{
    public sealed class ScanSourceInformation : IScanSourceInformation
    {
        public ulong SourceCount { get; set; }
        public ulong SourceAttributeCount { get; set; }
    }
}
