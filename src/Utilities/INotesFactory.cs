/*
 * Declares a note source that reports whether a note should be added and supplies the note text.
 */
namespace Zaldaro.Engine.Common.Utilities {
    public interface INotesFactory {
        bool ShouldAddNote { get; }

        string GetNote();
    }
}
