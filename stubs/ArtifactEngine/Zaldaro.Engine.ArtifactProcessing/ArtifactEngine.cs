// Stand-in for Zaldaro.Engine.ArtifactProcessing.ArtifactEngine, from an assembly that cannot be had here.
// The plain engine: registers the artifacts' hunters, runs them over files, buffers and paths, and passes
// every hit their artifacts raise on through PublishHit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Artifacts.Api.Properties;
using Zaldaro.Artifacts.Api.Search;
using Zaldaro.Engine.ArtifactRegistration;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Profiling;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public class ArtifactEngine : IArtifactEngine, IDisposable
    {
        private readonly EngineRegistrar _registrar;
        private readonly IEngineGatherer _features;
        private readonly Dictionary<IHunter, IArtifact> _artifactByHunter = new Dictionary<IHunter, IArtifact>();

        /// <param name="artifacts">The artifacts to search for.</param>
        /// <param name="features">The engine features searchers register (memory...); a new empty set when null.</param>
        public ArtifactEngine(IEnumerable<IArtifact> artifacts, IEngineGatherer features = null)
        {
            var list = (artifacts ?? throw new ArgumentNullException(nameof(artifacts))).Where(a => a != null).ToList();
            _features = features ?? new EngineGatherer();
            _registrar = new EngineRegistrar(list);
            foreach (var artifact in list)
            {
                foreach (var hunter in artifact.Hunters.Where(h => h != null))
                {
                    if (!_artifactByHunter.ContainsKey(hunter))
                    {
                        _artifactByHunter.Add(hunter, artifact);
                    }
                }

                if (artifact is EngineArtifact engineArtifact)
                {
                    engineArtifact.HitFound += OnArtifactHitFound;
                }
            }
        }

        public event EventHandler<IWriteHitEventArgs> PublishHit;

        public event EventHandler<int> ResetArtifactTimeout;

        public IEngineRegistrar Registrar => _registrar;

        public IEngineGatherer Features => _features;

        public IReadOnlyCollection<IArtifact> Artifacts => _registrar.Artifacts;

        public IReadOnlyCollection<HuntStatusId> Parse(IEngineSearchable searchable, IWorkerInformation workerInformation, IPerformanceMetrics performanceMetrics, ManualResetEvent pauseTrigger, Action<string> updateDescription)
        {
            if (searchable == null)
            {
                throw new ArgumentNullException(nameof(searchable));
            }

            var hunters = _registrar.GlobalHunters
                .Concat(_registrar.FindHunters(searchable.Source.Value))
                .Where(h => !(h is ICarvedHunter))
                .Distinct()
                .OrderByDescending(h => _registrar.IsHighPriority(h))
                .ToList();

            var context = new Context(searchable, _features);
            foreach (var hunter in hunters)
            {
                RunHunter(hunter, context, workerInformation, pauseTrigger, updateDescription);
            }

            return context.HuntStatuses;
        }

        public void Carve(IEngineSearchable searchable, IReadOnlyCollection<HuntStatusId> huntStatuses, int startIndex, IWorkerInformation workerInformation, IPerformanceMetrics performanceMetrics)
        {
            if (searchable == null)
            {
                throw new ArgumentNullException(nameof(searchable));
            }

            if (huntStatuses != null && huntStatuses.Contains(HuntStatus.SkipCarvingCompletely))
            {
                return;
            }

            var context = new Context(searchable, _features, startIndex);
            foreach (var carver in _registrar.GeneralCarvers)
            {
                RunHunter(carver, context, workerInformation, null, null);
            }
        }

        public void SearchPath(ISearchableSource source, Action<string> currentArtifact)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var context = new Context(new Searchable(source), _features);
            foreach (var hunter in _registrar.PathHunters.Concat(_registrar.FindHunters(source.Value)).Distinct().ToList())
            {
                RunHunter(hunter, context, null, null, currentArtifact);
            }
        }

        public void Dispose()
        {
            foreach (var artifact in _registrar.Artifacts.OfType<EngineArtifact>())
            {
                artifact.HitFound -= OnArtifactHitFound;
            }
        }

        private void RunHunter(IHunter hunter, IContext context, IWorkerInformation workerInformation, ManualResetEvent pauseTrigger, Action<string> describe)
        {
            pauseTrigger?.WaitOne();
            string name = _artifactByHunter.TryGetValue(hunter, out var artifact) ? artifact.Descriptor?.Name?.FriendlyValue : hunter.GetType().Name;
            if (workerInformation != null)
            {
                workerInformation.CurrentArtifact = name;
                workerInformation.AddLog($"{hunter.GetType().Name}: {context.Searchable.Source.Value}");
            }

            describe?.Invoke(name);
            try
            {
                hunter.Hunt(context, CancellationToken.None);
            }
            finally
            {
                ResetArtifactTimeout?.Invoke(this, Thread.CurrentThread.ManagedThreadId);
            }
        }

        private void OnArtifactHitFound(object sender, IWriteHitEventArgs args)
        {
            PublishHit?.Invoke(sender, args);
        }
    }
}
