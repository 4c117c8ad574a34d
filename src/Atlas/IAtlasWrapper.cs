/*
 * Declares the operations against Atlas integration. These write case, item and exam details and
 * send notifications. They read cases, case types, users and case evidence, refresh the connection
 * and select a user. Every asynchronous call reports failure as an AtlasError inside a Result
 * rather than through the return type alone. The write calls carry a bool in their success value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.Atlas
{
    using Case = Zaldaro.AtlasIntegration.Api.Case;
    using Item = Zaldaro.AtlasIntegration.Api.Item;

    public interface IAtlasWrapper
    {
        /// <summary>
        /// Lets callers check whether integration is active; NoOpAtlasWrapper leaves this false.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Takes the case mode, type, description and scan definition, and reports a bool on
        /// success or an AtlasError.
        /// </summary>
        Task<Result<bool, AtlasError>> TryWriteCaseDetails(AtlasIntegrationCaseMode caseMode, ICaseType caseType, string description,
            IScanDefinition scanDefinition);

        /// <summary>
        /// Success carries no value; only the error case has content.
        /// </summary>
        Task<Result<AtlasError>> TryUpdateCase(Case atlasCase, IScanDefinition scanDefinition);

        Task<Result<bool, AtlasError>> TryWriteItemDetails(ISearchDefinition searchDefinition, Case atlasCase);

        Task<Result<bool, AtlasError>> TryWriteExamDetails(ICaseSummary caseSummary, ISearchDefinition searchDefinition, Case atlasCase,
            Item atlasItem);

        Task<Result<bool, AtlasError>> TrySendNotification(string title, string description, bool isError, Case atlasCase,
            Item atlasItem);

        Task<Result<IEnumerable<Case>, AtlasError>> GetCasesSummaries();

        Task<Result<Case, AtlasError>> GetCase(Case atlasCaseSummary);

        Task<Result<IEnumerable<ICaseType>, AtlasError>> GetCaseTypes();

        Task<Result<IEnumerable<User>, AtlasError>> GetUsers();

        /// <summary>
        /// Returns the evidence items of a case for the given mode as a collection.
        /// </summary>
        Task<Result<ICollection<Item>, AtlasError>> GetCaseEvidence(Case atlasCase, AtlasIntegrationCaseMode caseMode);

        void UpdateConnectionFromSettings();

        /// <summary>
        /// Accepts null for the user.
        /// </summary>
        void SelectUser(User? user);
    }
}
