/*
 * Declares a mutable list of notes, plus registration of any number of note factories through a
 * params array.
 */
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Utilities {
    public interface IScanCompleteNotesFactory {
        List<string> Notes { get; }

        void AddNotesFactories( params INotesFactory[] notesFactories );
    }
}
