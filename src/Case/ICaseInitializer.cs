using System;
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Search.Categories;
using Zaldaro.Axiom.Model.Case.Api.TypeId;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Common.Constants;
using Zaldaro.Common.Interfaces;
using Zaldaro.Common.Keywords;
using Zaldaro.Common.Logging;
using Zaldaro.Common.Logging.EventSources.Search;
using Zaldaro.Data.Ief;
using Zaldaro.Data.Indexing.Indexers.Lucene;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Env;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Policy;
using Zaldaro.Engine.Common.Artifacts;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.ResultProcessors;
using Zaldaro.Engine.DecryptionManagers;
using Zaldaro.Engine.Features.Hasher;
using Zaldaro.Engine.Features.PhotoDna;
using Zaldaro.Engine.Post;
using Zaldaro.Engine.Post.CommandResults;
using Zaldaro.Engine.Post.Linux;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Data.Ief.Progress;
using Zaldaro.Engine.SplitZipProcessing;
using Zaldaro.Engine.SystemNotification;
using Zaldaro.Jobs.ArtifactsTabulation.Jobs;
using Zaldaro.Manager;
using Zaldaro.Manager.Audit;
using Zaldaro.Model.Case.Jobs.ChatClassifierJob;
using Zaldaro.Model.Case.Jobs.PhotoClassifierJob;
using Zaldaro.Postprocessors.Extraction;
using Zaldaro.Postprocessors.HashLookup;
using Zaldaro.Postprocessors.NetworkContent;
using Zaldaro.Policies;
using Zaldaro.Util;
using DiscUtils.Reporting;
using Zaldaro.Metering;
using Zaldaro.VisualTools.ProcessingDictionary;
using Zaldaro.Common.Logging.EventSources.Common;
using Zaldaro.Common.Logging.EventSources.CommonPaths;
using Zaldaro.Common.Logging.EventSources.Evidence;
using Zaldaro.Common.Logging.EventSources.ScanPostDecryption;
using Zaldaro.Data.Indexing.LuceneIndex;
using Zaldaro.Data.Indexing.LuceneIndex.Events;
using Zaldaro.Data.Indexing.LuceneIndex.Lucene;
using Zaldaro.Data.Indexing.SearcherCache;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Category;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Indicator;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Indicator.Handlers;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Indicator.Rendering;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Indicator.Summary;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Interfaces;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Results;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Results.Processors;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Results.Statistics;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.SearchSource;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.SearchSource.Strategies;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Tab;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Topics;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Topics.DataSources;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Topics.Kinds;
using Zaldaro.Engine.Artifacts.Searching.TopicFramework.Topics.Rendering;
using Zaldaro.Model.Case.CaseTypes;
using Zaldaro.Model.Case.Jobs.ContactsClassifierJob;
using Zaldaro.Model.Case.KeywordGroups;
using Zaldaro.Retrieval.Client.Concrete;
using Zaldaro.Retrieval.Client.Contracts;

namespace Zaldaro.Engine.Common.Case
{
    /// <summary>
    /// Prepares a case for a scan. Both methods take the configuration, scan context and search
    /// definitions.
    /// </summary>
    public interface ICaseInitializer
    {
        /// <summary>
        /// Subscribers receive CaseWritingStartedEventArgs.
        /// </summary>
        event EventHandler<CaseWritingStartedEventArgs> CaseInitializing;

        /// <summary>
        /// Unlike AddSearchTypes, this also needs the case writer and the scan definition.
        /// </summary>
        void InitializeCase(IApplicationConfiguration configuration, IEnumerable<ISearchDefinition> searchDefinitions, ICaseWriter caseWriter, IScanContext scanContext,
            IScanDefinition scanDefinition);

        /// <summary>
        /// Needs neither a case writer nor a scan definition, only configuration, scan context and
        /// search definitions.
        /// </summary>
        void AddSearchTypes(IApplicationConfiguration configuration, IScanContext scanContext, IEnumerable<ISearchDefinition> searchDefinitions);
    }
}
