/*
 * Implements every Atlas operation without any external call. Write and notify methods report
 * success with true. Listing methods return empty arrays. GetCase is the only operation that
 * returns an error, because it has no case to return. UpdateConnectionFromSettings and SelectUser
 * do nothing. The Enabled property is get-only and never assigned, so it is always false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Jobs.Mem2Json;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.Atlas
{
    using Case = Zaldaro.AtlasIntegration.Api.Case;
    using Item = Zaldaro.AtlasIntegration.Api.Item;

    public class NoOpAtlasWrapper : IAtlasWrapper
    {
        /// <summary>
        /// An auto-property with no setter or initializer, so it keeps the default false.
        /// </summary>
        public bool Enabled { get; }
        /// <summary>
        /// Reports Ok(true) even though nothing was written, so a caller cannot tell this apart
        /// from a real write.
        /// </summary>
        public Task<Result<bool, AtlasError>> TryWriteCaseDetails(AtlasIntegrationCaseMode caseMode, ICaseType caseType, string description,
            IScanDefinition scanDefinition)
        {
            return Task.FromResult<Result<bool, AtlasError>>(Result.Ok(true));
        }

        /// <summary>
        /// Uses the value-less Result, matching the interface's Result&lt;AtlasError&gt;.
        /// </summary>
        public Task<Result<AtlasError>> TryUpdateCase(Case atlasCase, IScanDefinition scanDefinition)
        {
            return Task.FromResult<Result<AtlasError>>(Result.Ok());
        }

        /// <summary>
        /// Same unconditional success as the other write methods.
        /// </summary>
        public Task<Result<bool, AtlasError>> TryWriteItemDetails(ISearchDefinition searchDefinition, Case atlasCase)
        {
            return Task.FromResult<Result<bool, AtlasError>>(Result.Ok(true));
        }

        public Task<Result<bool, AtlasError>> TryWriteExamDetails(ICaseSummary caseSummary, ISearchDefinition searchDefinition, Case atlasCase,
            Item atlasItem)
        {
            return Task.FromResult<Result<bool, AtlasError>>(Result.Ok(true));
        }

        /// <summary>
        /// The notification is dropped; the title, description and error flag are ignored.
        /// </summary>
        public Task<Result<bool, AtlasError>> TrySendNotification(string title, string description, bool isError, Case atlasCase,
            Item atlasItem)
        {
            return Task.FromResult<Result<bool, AtlasError>>(Result.Ok(true));
        }

        /// <summary>
        /// An empty array, wrapped as a successful result, rather than an error.
        /// </summary>
        public Task<Result<IEnumerable<Case>, AtlasError>> GetCasesSummaries()
        {
            return Task.FromResult<Result<IEnumerable<Case>, AtlasError>>(Result.Ok<IEnumerable<Case>>(Array.Empty<Case>()));
        }

        /// <summary>
        /// Every call fails with the same message, whatever case is passed in.
        /// </summary>
        public Task<Result<Case, AtlasError>> GetCase(Case atlasCaseSummary)
        {
            return Task.FromResult<Result<Case, AtlasError>>(Result.Error(new AtlasError("Could not retrieve case")));
        }

        /// <summary>
        /// Case types, users and evidence all come back as successful empty results.
        /// </summary>
        public Task<Result<IEnumerable<ICaseType>, AtlasError>> GetCaseTypes()
        {
            return Task.FromResult<Result<IEnumerable<ICaseType>, AtlasError>>(Result.Ok<IEnumerable<ICaseType>>(Array.Empty<ICaseType>()));
        }

        public Task<Result<IEnumerable<User>, AtlasError>> GetUsers()
        {
            return Task.FromResult<Result<IEnumerable<User>, AtlasError>>(Result.Ok<IEnumerable<User>>(Array.Empty<User>()));
        }

        /// <summary>
        /// The empty array is returned as ICollection&lt;Item&gt;. Arrays are fixed-size, so
        /// calling Add on this collection throws NotSupportedException.
        /// </summary>
        public Task<Result<ICollection<Item>, AtlasError>> GetCaseEvidence(Case atlasCase, AtlasIntegrationCaseMode caseMode)
        {
            return Task.FromResult<Result<ICollection<Item>, AtlasError>>(Result.Ok<ICollection<Item>>(Array.Empty<Item>()));
        }

        /// <summary>
        /// There is no connection to refresh.
        /// </summary>
        public void UpdateConnectionFromSettings()
        {
        }

        /// <summary>
        /// The selection is not stored.
        /// </summary>
        public void SelectUser(User? user)
        {
        }
    }
}
