/*
 * Gathers note factories and builds the scan-complete notes from those that say they should add
 * one.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Engine.Common.Utilities
{
    public class ScanCompleteNotesFactory : IScanCompleteNotesFactory
    {
        private readonly List<INotesFactory> _notesFactories;

        public ScanCompleteNotesFactory(params INotesFactory[] notesFactories)
        {
            _notesFactories = new List<INotesFactory>();

            AddNotesFactories(notesFactories);
        }

        public List<string> Notes
        {
            get
            {
                // Computed again on every read; null factories are skipped through ?., and GetNote
                // is called again each time.
                return _notesFactories.Where(nf => nf?.ShouldAddNote == true).Select(nf => nf.GetNote()).ToList();
            }
        }

        public void AddNotesFactories(params INotesFactory[] notesFactories)
        {
            // A null array is ignored, but null entries inside an array are kept and later
            // filtered out by Notes.
            if(notesFactories == null)
            {
                return;
            }
            _notesFactories.AddRange(notesFactories);
        }
    }
}
