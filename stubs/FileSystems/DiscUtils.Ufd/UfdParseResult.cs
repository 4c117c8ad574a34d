// Stand-in for DiscUtils.Ufd.UfdParseResult, from an assembly that cannot be had here.
// The outcome of parsing a UFD file: a value, or none (with the reason).
using System;

namespace DiscUtils.Ufd
{
    public sealed class UfdParseResult
    {
        private readonly IParsedUfd _value;

        private UfdParseResult(IParsedUfd value, string error)
        {
            _value = value;
            Error = error;
        }

        public bool HasValue => _value != null;

        /// <summary>The parsed UFD; InvalidOperationException when there is none.</summary>
        public IParsedUfd Value => _value ?? throw new InvalidOperationException("The UFD file could not be parsed: " + Error);

        /// <summary>Why there is no value, or null.</summary>
        public string Error { get; }

        public static UfdParseResult Some(IParsedUfd value) => new UfdParseResult(value ?? throw new ArgumentNullException(nameof(value)), null);

        public static UfdParseResult None(string error) => new UfdParseResult(null, error);
    }
}
