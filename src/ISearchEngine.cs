/*
 * Defines the entry point that runs a scan. GoTime receives every collaborator it needs as
 * arguments: case initializer, output manager, finalizer, settings, post-search actions and
 * translators. Progress and changes are reported through eight events covering start, setup
 * failure, image verification, custom artifacts, case finalizing and search definition changes.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Artifacts.CustomFileTypeArtifacts;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.Settings;
using Zaldaro.Engine.Features.Hasher;
using Zaldaro.FileHashing;
using Zaldaro.Imager.Application;
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case;
using Zaldaro.Artifacts.Api;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Zaldaro.Data;
using Zaldaro.Data.Ief;
using Zaldaro.Data.SQLite;
using DiscUtils;
using Zaldaro.Contracts;
using Zaldaro.Axiom.Model.Case.Api.TypeId;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Features.AndroidKeystore;
using Zaldaro.Engine.Features.AppleKeychain;
using Zaldaro.Engine.Features.ExifTool;
using Zaldaro.Engine.Features.Volatility;
using Zaldaro.Io;
using Zaldaro.Manager;
using Zaldaro.Model.Case.Errors;
using Microsoft.Win32;
using Ionic.Zip;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Daf;
using Zaldaro.Matching.Api;
using Zaldaro.Model.Case.CaseTypes;
using Microsoft.VisualBasic.CompilerServices;

namespace Zaldaro.Engine.Common
{
    public interface ISearchEngine
    {
        /// <summary>
        /// Starting and Started have their own argument types, so subscribers to each get different
        /// data.
        /// </summary>
        event EventHandler<ScanStartingEventArgs> Starting;
        event EventHandler<ScanStartedEventArgs> Started;
        /// <summary>
        /// Uses the same argument type as ICaseOutputManager.SearchSetupFailed.
        /// </summary>
        event EventHandler<SearchSetupFailedEventArgs> SetupError;
        event EventHandler<EventArgs> ImageVerificationStarted;
        event EventHandler<FoundCustomArtifactsEventArgs> FoundCustomArtifacts;
        /// <summary>
        /// A plain EventHandler, so it carries no event data.
        /// </summary>
        event EventHandler BeginFinalizingCase;
        /// <summary>
        /// Additions and updates share one argument type and are told apart only by which event
        /// fires.
        /// </summary>
        event EventHandler<SearchDefinitionEventArgs> SearchDefinitionAdded;
        event EventHandler<SearchDefinitionEventArgs> SearchDefinitionUpdated;
        /// <summary>
        /// Returns void, so results reach callers through the events, the passed-in objects or
        /// exceptions. scanPlatformTranslator is typed over ScanPlatformType and Platform, the key
        /// type used by ICaseSummary.
        /// </summary>
        void GoTime(IScanDefinition scanDefinition, ICaseInitializer caseInitializer, ICaseOutputManager caseOutputManager,
            ISearchFinalizer searchFinalizer, ICascadingSettingsManager settingsManager,
            IEnumerable<Action> postSearchActions, IPlatformTranslator platformTranslator,
            IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator);
    }
}
