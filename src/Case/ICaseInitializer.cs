/*
 * Declares case setup. It has a CaseInitializing event carrying CaseWritingStartedEventArgs.
 * InitializeCase works from the application configuration, search definitions, a case writer, the
 * scan context and the scan definition. AddSearchTypes registers search types on a scan context
 * from configuration and search definitions.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.TypeId;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Common.Interfaces;
using Zaldaro.Data.Ief;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Features.Hasher;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Manager;
using DiscUtils.Reporting;
using Zaldaro.Model.Case.CaseTypes;

namespace Zaldaro.Engine.Common.Case
{
    public interface ICaseInitializer
    {
        event EventHandler<CaseWritingStartedEventArgs> CaseInitializing;

        /// <summary>
        /// Each call receives all of its collaborators as arguments rather than through the
        /// initializer's own state.
        /// </summary>
        void InitializeCase(IApplicationConfiguration configuration, IEnumerable<ISearchDefinition> searchDefinitions, ICaseWriter caseWriter, IScanContext scanContext,
            IScanDefinition scanDefinition);

        void AddSearchTypes(IApplicationConfiguration configuration, IScanContext scanContext, IEnumerable<ISearchDefinition> searchDefinitions);
    }
}
