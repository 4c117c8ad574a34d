/*
 * Runs artifact hunters against a searchable source in two groups chosen once, at construction. A
 * private registrar lets each artifact's hunters register themselves when their platform matches
 * the aggregated search platform, and it keeps only scan and search-definition registrations. Scan
 * hunters run once after each Restart, which the constructor also calls, so the first search runs
 * them and later searches skip them. Search-definition hunters run on every search, picked by the
 * registration type derived from the search definition and filtered by platform. Search runs
 * everything in sequence; AsyncSearch runs the search-definition hunters in parallel on the thread
 * pool.
 */
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Artifacts.Api.Search;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Utilities.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Engine.Common.Search.Hunter
{
    internal class HunterSearchManager : IHunterSearchManager
    {
        /// <summary>
        /// Static, so every manager in the process shares it: once any manager has started the
        /// live-system search status, later ones only update the status line.
        /// </summary>
        private static volatile bool _statusInitialized;
        private readonly ISearchStatusController _searchStatus;
        private readonly List<Zaldaro.Artifacts.Api.Hunters.IHunter> _scanHunters;
        /// <summary>
        /// Maps each scan hunter to an artifact that lists it. It is used only to show that
        /// artifact's name on the status line for live-system sources.
        /// </summary>
        private readonly IDictionary<Zaldaro.Artifacts.Api.Hunters.IHunter, IArtifact> _artifactsByHunter;
        /// <summary>
        /// Hunters grouped by registration type, copied from the registrar once and only read
        /// afterwards.
        /// </summary>
        private readonly IReadOnlyDictionary<SearchDefinitionRegistrationTypes, IReadOnlyCollection<Zaldaro.Artifacts.Api.Hunters.IHunter>>
            _searchDefinitionHunters;

        private readonly IPlatformTranslator _platformTranslator;

        /// <summary>
        /// Set by Restart and cleared after the scan hunters have run, so later searches skip them
        /// until the next Restart.
        /// </summary>
        private bool _runScanHunters;
        /// <summary>
        /// When set, Search runs the scan hunters on this source instead of the one passed in;
        /// AsyncSearch does not use it.
        /// </summary>
        public ISearchableSource ScanSearchableSource { get; set; }
        
        public HunterSearchManager(
            IEnumerable<IArtifact> artifacts,
            ISearchStatusController searchStatus,
            Platform aggregatedSearchPlatform,
            IPlatformTranslator platformTranslator)
        {
            _searchStatus = searchStatus;
            // Registration happens inside the registrar's constructor, so ScanHunters and
            // SearchDefinitionHunters can be read right after this call.
            var registration = new HunterSearchManagerRegistrar(
                artifacts.ToArray(),
                aggregatedSearchPlatform,
                platformTranslator);
            _artifactsByHunter = new Dictionary<Zaldaro.Artifacts.Api.Hunters.IHunter, IArtifact>();
            _scanHunters = registration.ScanHunters.ToList();
            foreach (var hunter in _scanHunters)
            {
                // The lookup walks the registrar's artifact array in order, so a hunter shared by
                // several artifacts maps to the first one. First throws if no artifact lists the
                // hunter.
                _artifactsByHunter[hunter] =
                    registration.Artifacts.First(a => a.Hunters.Contains(hunter));
            }
            _searchDefinitionHunters = registration.SearchDefinitionHunters;
            _platformTranslator = platformTranslator;
            // Arms the scan hunters so the first search runs them.
            Restart();
        }

        /// <summary>
        /// A memory definition takes priority over any backlog item. Otherwise BacklogItem.None
        /// maps to imaging; file slack, unallocated space and logical files map to mounting; and
        /// any other value maps to non-mounting.
        /// </summary>
        public static SearchDefinitionRegistrationTypes GetRegistrationType(ISearchDefinition searchDefinition)
        {
            if (searchDefinition.SearchDefinitionType == SearchDefType.Memory)
            {
                return SearchDefinitionRegistrationTypes.RunOnMemoryBackedImaging;
            }
            switch (searchDefinition.BacklogItem)
            {
                case BacklogItem.None:
                    return SearchDefinitionRegistrationTypes.RunOnImaging;
                case BacklogItem.FileSlack:
                case BacklogItem.UnallocatedSpace:
                case BacklogItem.LogicalFiles:
                    return SearchDefinitionRegistrationTypes.RunOnMounting;
                default:
                    return SearchDefinitionRegistrationTypes.RunOnNonMounting;
            }
        }
        public void Search(ISearchDefinition searchDefinition, ISearchableSource source)
        {
            // Scan hunters run first, and only when armed; search-definition hunters always use
            // the passed source.
            RunScanHunters(ScanSearchableSource ?? source);
            RunSearchDefinitionHunters(searchDefinition, source);
        }

        public async Task AsyncSearch(ISearchDefinition searchDefinition, ISearchableSource source, CancellationToken token)
        {
            // Unlike Search, this path passes the caller's token to the scan hunters and always
            // uses the passed source. It also neither updates the live-system status nor calls
            // ResetVars.
            if (_runScanHunters)
            {
                foreach (var scanHunter in _scanHunters)
                {
                    Try.InReleaseMode(() => scanHunter.Hunt(GetContext(source), token));
                }
                _runScanHunters = false;
            }
            await AsyncRunSearchDefinitionHunters(searchDefinition, source, token);
        }

        public void Restart()
        {
            _runScanHunters = true;
        }

        private static IContext GetContext(ISearchableSource source)
        {
            // Each hunt gets a new context wrapping the source, with a null second argument.
            return new Context(new Searchable(source), null);
        }

        private async Task AsyncRunSearchDefinitionHunters(
            ISearchDefinition searchDefinition,
            ISearchableSource source,
            CancellationToken token)
        {
            var registrationType = GetRegistrationType(searchDefinition);
            // If no hunter is registered for this type there is nothing to run, and the returned
            // task completes at once.
            if (!_searchDefinitionHunters.ContainsKey(registrationType))
            {
                return;
            }
            // ToList fixes the set of hunters before any task starts.
            var hunters = _searchDefinitionHunters[registrationType]
                .Where(h => RunsOn(_platformTranslator, h.Platform, searchDefinition.Platform))
                .ToList();
            // Each hunter runs on its own thread-pool task, and the returned task completes only
            // after all of them finish.
            await Task.WhenAll(hunters.Select(hunter => Task.Run(() =>
                {
                    Try.InReleaseMode(() => hunter.Hunt(GetContext(source), token));
                }
            )));
        }

        private void RunScanHunters(ISearchableSource source)
        {
            // The scan hunters already ran since the last Restart, so there is nothing to do.
            if (!_runScanHunters)
            {
                return;
            }
            foreach (var scanHunter in _scanHunters)
            {
                // Translates the source's platform to engine flags and tests the LiveSystem bit;
                // the result is the same for every hunter in the loop.
                if ((((IEngineTranslator<PlatformIds, Platform>)_platformTranslator).ToEngineType(source.Platform) & Platform.LiveSystem) == Platform.LiveSystem)
                {
                    // Only live-system sources update the status line, showing the owning
                    // artifact's localized name before its hunter runs.
                    if(_artifactsByHunter.ContainsKey(scanHunter))
                        SetLiveSystemStatus(_artifactsByHunter[scanHunter].Descriptor);
                }
                Try.InReleaseMode(() => scanHunter.Hunt(GetContext(source), CancellationToken.None));
            }
            // After all scan hunters have run, the status variables are reset with the number of
            // thread work items, or 0 when that array is null.
            _searchStatus.ResetVars(_searchStatus.ThreadsWorkItems?.Length ?? 0);
            _runScanHunters = false;
        }

        private void RunSearchDefinitionHunters(ISearchDefinition searchDefinition, ISearchableSource source)
        {
            var registrationType = GetRegistrationType(searchDefinition);
            if (!_searchDefinitionHunters.ContainsKey(registrationType))
            {
                return;
            }
            // Uses the same filter as the async path, but it is evaluated lazily and the hunters
            // run one at a time without a cancellation token.
            var hunters = _searchDefinitionHunters[registrationType]
                .Where(h => RunsOn(_platformTranslator, h.Platform, searchDefinition.Platform));
            foreach(var searchDefinitionHunter in hunters)
            {
                Try.InReleaseMode(() => searchDefinitionHunter.Hunt(GetContext(source), CancellationToken.None));
            }
        }

        private void SetLiveSystemStatus(IArtifactDescriptor descriptor)
        {
            // The status line is updated on every call. The live-system search is started only the
            // first time any manager gets here, because the flag is static.
            _searchStatus.UpdateStatusLineValue(descriptor.Name.LocalizedValue);
            if (_statusInitialized)
            {
                return;
            }
            _statusInitialized = true;
            _searchStatus.StartLiveSystemSearch();
        }

        /// <summary>
        /// A hunter with no platform runs on every search; any other runs only if its platform
        /// shares at least one flag with the search's platform.
        /// </summary>
        private static bool RunsOn(IPlatformTranslator platformTranslator, PlatformIds hunterPlatform, Platform platform)
        {
            // The cast throws InvalidCastException if the translator does not implement the
            // PlatformIds-to-Platform translation. For example, a hunter whose flags share only
            // the LiveSystem bit with the search platform still passes, because the AND is
            // non-zero.
            var enginePlatform = ((IEngineTranslator<PlatformIds, Platform>)platformTranslator).ToEngineType(hunterPlatform);
            return enginePlatform == Platform.None || (enginePlatform & platform) != 0;
        }

        /// <summary>
        /// Collects hunter registrations for the manager. Only RegisterScan and
        /// RegisterSearchDefinition store anything; the other Register methods do nothing and
        /// return the registrar for chaining. The untracked collections throw NotSupportedException
        /// when read.
        /// </summary>
        private class HunterSearchManagerRegistrar : IRegistrar
        {
            /// <summary>
            /// HashSets keep a hunter only once, even if it registers twice or belongs to several
            /// artifacts.
            /// </summary>
            private readonly HashSet<Zaldaro.Artifacts.Api.Hunters.IHunter> _scanHunters = new HashSet<Zaldaro.Artifacts.Api.Hunters.IHunter>();
            private readonly Dictionary<SearchDefinitionRegistrationTypes, HashSet<Zaldaro.Artifacts.Api.Hunters.IHunter>>
                _searchDefinitionHunters = new Dictionary<SearchDefinitionRegistrationTypes, HashSet<Zaldaro.Artifacts.Api.Hunters.IHunter>>();
            public HunterSearchManagerRegistrar(
                IReadOnlyCollection<IArtifact> artifacts,
                Platform searchPlatform,
                IPlatformTranslator platformTranslator)
            {
                Artifacts = artifacts;
                // Flattens the hunters of all artifacts, so a hunter listed by several artifacts
                // is offered registration each time, and the sets drop the duplicates.
                foreach (var hunter in artifacts.SelectMany(a => a.Hunters))
                {
                    try
                    {
                        // Null hunters, and hunters whose platform does not match the search
                        // platform, never get to register.
                        if (hunter != null && RunsOn(platformTranslator, hunter.Platform, searchPlatform))
                        {
                            Try.InReleaseMode(() => hunter.Register(this));
                        }
                    }
                    catch
                    {
                        // A registration whose exception escapes the wrapper is logged and
                        // skipped, so the remaining hunters still register.
                        Logging.Logger.Warn("Failed to register meta-hunter.");
                    }
                }
            }

            public IReadOnlyCollection<ICarvedHunter> GeneralCarvers => throw new NotSupportedException();

            public IReadOnlyCollection<Zaldaro.Artifacts.Api.Hunters.IHunter> PathHunters => throw new NotSupportedException();

            public IReadOnlyCollection<IArtifact> Artifacts { get; }
            public IReadOnlyCollection<Zaldaro.Artifacts.Api.Hunters.IHunter> GlobalHunters => throw new NotSupportedException();

            /// <summary>
            /// Returns a new array snapshot on each read.
            /// </summary>
            public IReadOnlyCollection<Zaldaro.Artifacts.Api.Hunters.IHunter> ScanHunters => _scanHunters.ToArray();

            /// <summary>
            /// Each read builds a new dictionary of array copies, so later registrations do not
            /// change what a caller already holds.
            /// </summary>
            public IReadOnlyDictionary<SearchDefinitionRegistrationTypes, IReadOnlyCollection<Zaldaro.Artifacts.Api.Hunters.IHunter>>
                SearchDefinitionHunters => _searchDefinitionHunters.ToDictionary(k => k.Key, v => (IReadOnlyCollection<Zaldaro.Artifacts.Api.Hunters.IHunter>)v.Value.ToArray());

            public IRegistrar RegisterGlobal(Zaldaro.Artifacts.Api.Hunters.IHunter hunter)
            {
                return this;
            }

            public IRegistrar RegisterCarver(ICarvedHunter hunter)
            {
                return this;
            }

            public IRegistrar RegisterFilename(Zaldaro.Artifacts.Api.Hunters.IHunter hunter, string filename)
            {
                return this;
            }

            public IRegistrar RegisterFileExtension(Zaldaro.Artifacts.Api.Hunters.IHunter hunter, string extension)
            {
                return this;
            }

            public IRegistrar RegisterFileRegex(Zaldaro.Artifacts.Api.Hunters.IHunter artifact, Regex regex)
            {
                return this;
            }

            public IRegistrar RegisterPredicate(Zaldaro.Artifacts.Api.Hunters.IHunter hunter, Predicate<string> predicate)
            {
                return this;
            }

            public IRegistrar RegisterPathHunter(Zaldaro.Artifacts.Api.Hunters.IHunter hunter)
            {
                return this;
            }

            public IRegistrar Register(IArtifact artifact, Platform platform)
            {
                return this;
            }

            public IRegistrar RegisterScan(Zaldaro.Artifacts.Api.Hunters.IHunter hunter)
            {
                _scanHunters.Add(hunter);
                return this;
            }

            public IRegistrar RegisterSearchDefinition(Zaldaro.Artifacts.Api.Hunters.IHunter hunter, SearchDefinitionRegistrationTypes registrationTypes)
            {
                // Expands the given registration types into individual types and adds the hunter
                // under each one, creating the set on first use. A manager lookup by any one of
                // those types then finds the hunter.
                var registrationTypesList = registrationTypes.ContainedRegistrationTypes();
                foreach (var registrationType in registrationTypesList)
                {
                    if (!_searchDefinitionHunters.ContainsKey(registrationType))
                    {
                        _searchDefinitionHunters.Add(registrationType, new HashSet<Zaldaro.Artifacts.Api.Hunters.IHunter>());
                    }
                    _searchDefinitionHunters[registrationType].Add(hunter);
                }
                return this;
            }

            public IRegistrar RegisterPriority<THighPriority, TLowPriority>()
                where THighPriority : Zaldaro.Artifacts.Api.Hunters.IHunter
                where TLowPriority : Zaldaro.Artifacts.Api.Hunters.IHunter
            {
                return this;
            }

            public IRegistrar RegisterRunOnGlobalsOnly(Zaldaro.Artifacts.Api.Hunters.IHunter hunter)
            {
                return this;
            }

            public IRegistrar RegisterIgnoredByGlobalsOnly(Zaldaro.Artifacts.Api.Hunters.IHunter hunter)
            {
                return this;
            }

            /// <summary>
            /// This registrar does no path-based matching: path lookups return an empty sequence
            /// and no hunter is treated as high priority.
            /// </summary>
            public IEnumerable<Zaldaro.Artifacts.Api.Hunters.IHunter> FindHunters(string path)
            {
                return Enumerable.Empty<Zaldaro.Artifacts.Api.Hunters.IHunter>();
            }

            public bool IsHighPriority(Zaldaro.Artifacts.Api.Hunters.IHunter hunter)
            {
                return false;
            }
        }
    }
}
