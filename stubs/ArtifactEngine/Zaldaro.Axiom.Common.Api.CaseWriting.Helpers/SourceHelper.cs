// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.SourceHelper, from an assembly that cannot be had here.
// Case sources by id through the case store's source manager.
using System;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Manager;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public class SourceHelper : ISourceHelper
    {
        private readonly IManagerProvider _managerProvider;

        public SourceHelper(IManagerProvider managerProvider)
        {
            _managerProvider = managerProvider ?? throw new ArgumentNullException(nameof(managerProvider));
        }

        /// <summary>The source with this id, or null.</summary>
        public ISource GetBySourceId(SourceTypeId sourceId) => _managerProvider.Source.GetBySourceId(sourceId);
    }
}
