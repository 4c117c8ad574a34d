/*
 * Passes a source's value and friendly value through every configured name sanitizer and returns
 * both results together. Each sanitizer receives the output of the previous one, in the
 * collection's enumeration order, so the order of the collection affects the final names.
 */
using System.Collections.Generic;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Sources
{
    public sealed class SourceSanitizer : ISourceSanitizer
    {
        private readonly IReadOnlyCollection<ISourceNameSanitizer> _sourceNameSanitizers;

        public SourceSanitizer(
            IReadOnlyCollection<ISourceNameSanitizer> sourceNameSanitizers)
        {
            // Only the collection itself is checked. An empty collection returns both names
            // unchanged, which the result type still requires to be non-blank.
            Contract.RequireNotNull(sourceNameSanitizers, nameof(sourceNameSanitizers));

            _sourceNameSanitizers = sourceNameSanitizers;
        }

        public SourceSanitizerResult SanitizeSourceNames(
            string value,
            string friendlyValue)
        {
            string sanitizedValue = value;
            string sanitizedFriendlyValue = friendlyValue;

            foreach (ISourceNameSanitizer sourceNameSanitizer in _sourceNameSanitizers)
            {
                sanitizedValue = sourceNameSanitizer.Sanitize(sanitizedValue);
                sanitizedFriendlyValue = sourceNameSanitizer.Sanitize(sanitizedFriendlyValue);
            }

            // If sanitizing leaves either name null, empty or whitespace, the result constructor's
            // contract check rejects it. Callers therefore see a failure instead of a blank name.
            return new SourceSanitizerResult(
                sanitizedValue,
                sanitizedFriendlyValue);
        }
    }

    public sealed class SourceSanitizerResult
    {
        public SourceSanitizerResult(
            string sanitizedValue,
            string sanitizedFriendlyValue)
        {
            Contract.RequireNotNullOrWhiteSpace(sanitizedValue, nameof(sanitizedValue));
            Contract.RequireNotNullOrWhiteSpace(sanitizedFriendlyValue, nameof(sanitizedFriendlyValue));

            SanitizedValue = sanitizedValue;
            SanitizedFriendlyValue = sanitizedFriendlyValue;
        }

        public string SanitizedValue { get; }

        public string SanitizedFriendlyValue { get; }

        /// <summary>
        /// Lets callers unpack the result as a pair, for example var (value, friendly) =
        /// sanitizer.SanitizeSourceNames(a, b).
        /// </summary>
        public void Deconstruct(
            out string sanitizedValue,
            out string sanitizedFriendlyValue)
        {
            sanitizedValue = SanitizedValue;
            sanitizedFriendlyValue = SanitizedFriendlyValue;
        }
    }
}
