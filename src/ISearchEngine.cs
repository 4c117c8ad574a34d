using System;
using System.Collections.Generic;
using Zaldaro.Common.Classifier.Memory.Chat;
using Zaldaro.Common.Classifier.Memory.Picture;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Model.Case.Api.Evidence;
using Zaldaro.Axiom.Model.Case.Api.Locations;
using Zaldaro.Axiom.Model.Case.Api.Processing;
using Zaldaro.Axiom.Model.Case.Api.Readers;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Search.Categories;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Sources.SourceAttributes;
using Zaldaro.Engine.Artifacts.CustomFileTypeArtifacts;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.Settings;
using Zaldaro.Engine.Features.Hasher;
using Zaldaro.FileHashing;
using Zaldaro.Imager.Application;
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case;
using Zaldaro.Policies;
using Zaldaro.Artifacts.Api;
using Zaldaro.Common.Logging;
using Zaldaro.Common.Logging.EventSources.Errors;
using Zaldaro.Common.Logging.EventSources.Forensics;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Language;
using Zaldaro.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Zaldaro.Data;
using Zaldaro.Data.Ief;
using Zaldaro.Data.SQLite;
using DiscUtils;
using Zaldaro.Contracts;
using Zaldaro.Axiom.Api.ArtifactProcessing.ProcessingResults;
using Zaldaro.Axiom.Model.Case.Api.Exceptions;
using Zaldaro.Axiom.Model.Case.Api.Items;
using Zaldaro.Axiom.Model.Case.Api.KeywordsAndArtifactHits;
using Zaldaro.Axiom.Model.Case.Api.Readers.ArtifactDefinitions;
using Zaldaro.Axiom.Model.Case.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Search.Categories.ArtifactHits;
using Zaldaro.Axiom.Model.Case.Api.TypeId;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.BadBlobTrackers;
using Zaldaro.BrowserResults;
using Zaldaro.Common.Constants;
using Zaldaro.Common.Keywords;
using Zaldaro.Common.Keywords.KeywordSearching;
using Zaldaro.Data.Legacy;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Features.AndroidKeystore;
using Zaldaro.Engine.Features.AppleKeychain;
using Zaldaro.Engine.Features.PhotoDna;
using Zaldaro.Engine.Multithreading;
using Zaldaro.Engine.ResultProcessors;
using Zaldaro.Engine.DecryptionManagers;
using Zaldaro.Engine.EntitlementsProcessing;
using Zaldaro.Engine.Features.ExifTool;
using Zaldaro.Engine.Features.ExifTool.SearchProcessors;
using Zaldaro.Engine.Features.TimeProcessing;
using Zaldaro.Engine.Features.Volatility;
using Zaldaro.Engine.LinkParsers;
using Zaldaro.Engine.PropertiesProcessing;
using Zaldaro.Engine.SplitZipProcessing;
using Zaldaro.Engine.SystemNotification;
using Zaldaro.FileTypeDetector;
using Zaldaro.Io;
using Zaldaro.IPCs;
using Zaldaro.Jobs.ArtifactsTabulation;
using Zaldaro.Jobs.CaseIndexer;
using Zaldaro.Jobs.DataAnonymization;
using Zaldaro.Logging.NLogLayouts;
using Zaldaro.Manager;
using Zaldaro.Manager.Audit;
using Zaldaro.Model.Case.Daf;
using Zaldaro.Model.Case.Errors;
using Zaldaro.Model.Case.Jobs.AnonymizationJob;
using Zaldaro.Io.WebCache;
using Zaldaro.NetworkProcessing;
using Zaldaro.Postprocessors.Codification;
using Zaldaro.Postprocessors.Codification.Diagnostics;
using Zaldaro.Postprocessors.ContentTypeDetection;
using Zaldaro.Postprocessors.DataCarver.Api;
using Zaldaro.Postprocessors.FilesystemTypeDetection;
using Zaldaro.Postprocessors.HashLookup;
using Zaldaro.Postprocessors.NetworkContent;
using Zaldaro.Postprocessors.Postprocessor;
using Zaldaro.Postprocessors.Spotlight.Detection;
using Zaldaro.Postprocessors.XpressHuffmanDetection;
using Zaldaro.Util;
using Zaldaro.VisualTools.ProcessingDictionary;
using Zaldaro.VisualTools.Seeders;
using MimeTypeMap.Contracts;
using MimeTypeMap.Logic;
using Microsoft.Win32;
using DiscUtils.ForensicTarget;
using Ionic.Zip;
using Zaldaro.Common.Logging.EventSources.Common;
using Zaldaro.Data.Indexing.Events;
using Zaldaro.Data.Indexing.Indexers.Errors;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Daf;
using Zaldaro.Matching.Api;
using Zaldaro.Model.Case.CaseTypes;
using Microsoft.VisualBasic.CompilerServices;

namespace Zaldaro.Engine.Common
{
    /// <summary>
    /// Runs a scan and reports its progress through events. GoTime receives every collaborator as
    /// an argument rather than holding them.
    /// </summary>
    public interface ISearchEngine
    {
        event EventHandler<ScanStartingEventArgs> Starting;
        event EventHandler<ScanStartedEventArgs> Started;
        /// <summary>
        /// Setup failures arrive as an event. ICaseOutputManager.SearchSetupFailed uses the same
        /// argument type.
        /// </summary>
        event EventHandler<SearchSetupFailedEventArgs> SetupError;
        /// <summary>
        /// Carries plain EventArgs, so subscribers get no details about the image being verified.
        /// </summary>
        event EventHandler<EventArgs> ImageVerificationStarted;
        event EventHandler<FoundCustomArtifactsEventArgs> FoundCustomArtifacts;
        /// <summary>
        /// Non-generic EventHandler, so subscribers receive no data specific to this event.
        /// </summary>
        event EventHandler BeginFinalizingCase;
        /// <summary>
        /// Added and updated share one argument type, so a single handler can serve both events.
        /// </summary>
        event EventHandler<SearchDefinitionEventArgs> SearchDefinitionAdded;
        event EventHandler<SearchDefinitionEventArgs> SearchDefinitionUpdated;
        /// <summary>
        /// postSearchActions are parameterless Actions with no result. The two translators map
        /// between platform representations used by the engine and the scan.
        /// </summary>
        void GoTime(IScanDefinition scanDefinition, ICaseInitializer caseInitializer, ICaseOutputManager caseOutputManager,
            ISearchFinalizer searchFinalizer, ICascadingSettingsManager settingsManager,
            IEnumerable<Action> postSearchActions, IPlatformTranslator platformTranslator,
            IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator);
    }
}
