/*
 * Pairs an error reason with the string arguments used to format its message. The one-argument
 * constructor supplies an empty array, and the two-argument constructor rejects a null array
 * through the contract check.
 */
using Zaldaro.Contracts;
using Zaldaro.Model.Case.Errors;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class ErrorReasonWithStringFormattingParameters
    {
        public ErrorReasonWithStringFormattingParameters(ErrorReason errorReason) : this(errorReason, new string[0])
        {
        }

        public ErrorReasonWithStringFormattingParameters(ErrorReason errorReason, string[] stringFormatParameters)
        {
            Contract.RequireNotNull(stringFormatParameters, nameof(stringFormatParameters));
            ErrorReason = errorReason;
            StringFormatParameters = stringFormatParameters;
        }

        public ErrorReason ErrorReason { get; }

        public string[] StringFormatParameters { get; }
    }
}
