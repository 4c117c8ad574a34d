namespace Zaldaro.Engine.Common.Utilities
{
    /// <summary>
    /// One end-of-scan note given by the caller. Blank text adds no note.
    /// </summary>
    public sealed class NotesFactory : INotesFactory
    {
        private readonly string _note;

        public NotesFactory(string note)
        {
            _note = note;
        }

        public bool ShouldAddNote => !string.IsNullOrWhiteSpace(_note);

        public string GetNote()
        {
            return _note;
        }
    }
}
