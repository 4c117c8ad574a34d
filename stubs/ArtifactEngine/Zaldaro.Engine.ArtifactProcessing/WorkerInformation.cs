// Stand-in for Zaldaro.Engine.ArtifactProcessing.WorkerInformation, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public class WorkerInformation : IWorkerInformation
    {
        private readonly List<string> _log = new List<string>();
        private readonly object _lock = new object();

        public string CurrentArtifact { get; set; }

        public IReadOnlyList<string> Log
        {
            get
            {
                lock (_lock)
                {
                    return _log.ToArray();
                }
            }
        }

        public void AddLog(string entry)
        {
            lock (_lock)
            {
                _log.Add(entry);
            }
        }

        public void ClearLog()
        {
            lock (_lock)
            {
                _log.Clear();
                CurrentArtifact = null;
            }
        }
    }
}
