// Stand-in for Zaldaro.Engine.ArtifactRegistration.EngineRegistrar, from an assembly that cannot be had here.
// Collects what the hunters of a set of artifacts register: global, path, file-name, carving, scan and search-definition hunters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Artifacts.Searching;

namespace Zaldaro.Engine.ArtifactRegistration
{
    public class EngineRegistrar : IEngineRegistrar
    {
        private readonly object _lock = new object();
        private readonly List<IArtifact> _artifacts = new List<IArtifact>();
        private readonly List<IHunter> _globalHunters = new List<IHunter>();
        private readonly List<IHunter> _pathHunters = new List<IHunter>();
        private readonly List<ICarvedHunter> _carvers = new List<ICarvedHunter>();
        private readonly List<IHunter> _scanHunters = new List<IHunter>();
        private readonly List<IHunter> _runOnGlobalsOnly = new List<IHunter>();
        private readonly List<IHunter> _ignoredByGlobalsOnly = new List<IHunter>();
        private readonly HashSet<Type> _highPriority = new HashSet<Type>();
        private readonly List<KeyValuePair<IHunter, Predicate<string>>> _pathPredicates = new List<KeyValuePair<IHunter, Predicate<string>>>();
        private readonly Dictionary<SearchDefinitionRegistrationTypes, List<IHunter>> _searchDefinitionHunters = new Dictionary<SearchDefinitionRegistrationTypes, List<IHunter>>();

        /// <summary>Registers every hunter of the given artifacts.</summary>
        public EngineRegistrar(IEnumerable<IArtifact> artifacts)
        {
            foreach (var artifact in artifacts ?? Enumerable.Empty<IArtifact>())
            {
                _artifacts.Add(artifact);
                foreach (var hunter in artifact.Hunters.Where(h => h != null))
                {
                    hunter.Register(this);
                }
            }
        }

        public IReadOnlyCollection<ICarvedHunter> GeneralCarvers => Snapshot(_carvers);

        public IReadOnlyCollection<IHunter> PathHunters => Snapshot(_pathHunters);

        public IReadOnlyCollection<IArtifact> Artifacts => Snapshot(_artifacts);

        public IReadOnlyCollection<IHunter> GlobalHunters => Snapshot(_globalHunters);

        public IReadOnlyCollection<IHunter> ScanHunters => Snapshot(_scanHunters);

        public IReadOnlyDictionary<SearchDefinitionRegistrationTypes, IReadOnlyCollection<IHunter>> SearchDefinitionHunters
        {
            get
            {
                lock (_lock)
                {
                    return _searchDefinitionHunters.ToDictionary(p => p.Key, p => (IReadOnlyCollection<IHunter>)p.Value.ToArray());
                }
            }
        }

        public IRegistrar RegisterGlobal(IHunter hunter) => AddTo(_globalHunters, hunter);

        public IRegistrar RegisterCarver(ICarvedHunter hunter) => AddTo(_carvers, hunter);

        public IRegistrar RegisterFilename(IHunter hunter, string filename)
        {
            return RegisterPredicate(hunter, path => string.Equals(Path.GetFileName(path), filename, StringComparison.OrdinalIgnoreCase));
        }

        public IRegistrar RegisterFileExtension(IHunter hunter, string extension)
        {
            var wanted = extension.StartsWith(".") ? extension : "." + extension;
            return RegisterPredicate(hunter, path => string.Equals(Path.GetExtension(path), wanted, StringComparison.OrdinalIgnoreCase));
        }

        public IRegistrar RegisterFileRegex(IHunter artifact, Regex regex)
        {
            return RegisterPredicate(artifact, path => path != null && regex.IsMatch(path));
        }

        public IRegistrar RegisterPredicate(IHunter hunter, Predicate<string> predicate)
        {
            if (hunter == null || predicate == null)
            {
                throw new ArgumentNullException(hunter == null ? nameof(hunter) : nameof(predicate));
            }

            lock (_lock)
            {
                _pathPredicates.Add(new KeyValuePair<IHunter, Predicate<string>>(hunter, predicate));
            }

            return this;
        }

        public IRegistrar RegisterPathHunter(IHunter hunter) => AddTo(_pathHunters, hunter);

        public IRegistrar Register(IArtifact artifact, Platform platform) => AddTo(_artifacts, artifact);

        public IRegistrar RegisterScan(IHunter hunter) => AddTo(_scanHunters, hunter);

        public IRegistrar RegisterSearchDefinition(IHunter hunter, SearchDefinitionRegistrationTypes registrationTypes)
        {
            lock (_lock)
            {
                foreach (var type in registrationTypes.ContainedRegistrationTypes())
                {
                    if (!_searchDefinitionHunters.TryGetValue(type, out var list))
                    {
                        list = new List<IHunter>();
                        _searchDefinitionHunters.Add(type, list);
                    }

                    if (!list.Contains(hunter))
                    {
                        list.Add(hunter);
                    }
                }
            }

            return this;
        }

        public IRegistrar RegisterPriority<THighPriority, TLowPriority>()
            where THighPriority : IHunter
            where TLowPriority : IHunter
        {
            lock (_lock)
            {
                _highPriority.Add(typeof(THighPriority));
            }

            return this;
        }

        public IRegistrar RegisterRunOnGlobalsOnly(IHunter hunter) => AddTo(_runOnGlobalsOnly, hunter);

        public IRegistrar RegisterIgnoredByGlobalsOnly(IHunter hunter) => AddTo(_ignoredByGlobalsOnly, hunter);

        /// <summary>The hunters whose file name, extension, regex or predicate registration matches the path.</summary>
        public IEnumerable<IHunter> FindHunters(string path)
        {
            lock (_lock)
            {
                return _pathPredicates.Where(p => p.Value(path)).Select(p => p.Key).Distinct().ToList();
            }
        }

        public bool IsHighPriority(IHunter hunter)
        {
            lock (_lock)
            {
                return hunter != null && _highPriority.Contains(hunter.GetType());
            }
        }

        public IEnumerable<IArtifact> GetArtifactsByHunter(IHunter hunter)
        {
            return Artifacts.Where(a => a.Hunters.Contains(hunter)).ToList();
        }

        public IEnumerable<IArtifact> GetArtifactsByHunterType(Type hunterType)
        {
            return Artifacts.Where(a => a.Hunters.Any(h => h != null && h.GetType() == hunterType)).ToList();
        }

        private IRegistrar AddTo<T>(List<T> list, T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            lock (_lock)
            {
                if (!list.Contains(item))
                {
                    list.Add(item);
                }
            }

            return this;
        }

        private IReadOnlyCollection<T> Snapshot<T>(List<T> list)
        {
            lock (_lock)
            {
                return list.ToArray();
            }
        }
    }
}
