// Stand-in for Zaldaro.Manager.ISourceExceptionManager, from an assembly that cannot be had here.
using System;
using System.Drawing;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Model.Case.Errors;

namespace Zaldaro.Manager
{
    /// <summary>Records the problems met on sources during a scan.</summary>
    public interface ISourceExceptionManager
    {
        /// <summary>The colour of the tag put on sources with problems.</summary>
        Color ExceptionTagColor { get; }

        void AddException(ScanTypeId scanId, SourceTypeId sourceId, Guid artifactVersionId, ErrorReason reason);
    }
}
