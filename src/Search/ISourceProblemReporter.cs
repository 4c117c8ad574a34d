using System;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Model.Case.Errors;

namespace Zaldaro.Engine.Common.Search
{
    /// <summary>
    /// Records a problem met while working on one evidence source.
    /// </summary>
    public interface ISourceProblemReporter
    {
        void Report(ISource source, ErrorReason reason, Exception exception);
    }
}
