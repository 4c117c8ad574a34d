// Stand-in for Zaldaro.Manager.NcfRevisionManager, from an assembly that cannot be had here.
using System;
using System.Linq;

namespace Zaldaro.Manager
{
    public class NcfRevisionManager : INcfRevisionManager
    {
        public NcfRevisionManager(int[] revisions)
        {
            if (revisions == null || revisions.Length == 0)
            {
                throw new ArgumentException("At least one revision is needed.", nameof(revisions));
            }
            CurrentRevision = revisions.Max();
        }

        public int CurrentRevision { get; }
    }
}
