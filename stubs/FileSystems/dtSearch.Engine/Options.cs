// Stand-in for dtSearch.Engine.Options, from an assembly that cannot be had here.
// Engine-wide settings; Save makes them the current ones.
namespace dtSearch.Engine
{
    public class Options
    {
        private static readonly object Gate = new object();
        private static Options _current = new Options();

        public FieldFlags FieldFlags { get; set; }

        public string TempFileDir { get; set; }

        /// <summary>The settings last saved.</summary>
        public static Options Current
        {
            get
            {
                lock (Gate)
                {
                    return _current;
                }
            }
        }

        public void Save()
        {
            lock (Gate)
            {
                _current = new Options { FieldFlags = FieldFlags, TempFileDir = TempFileDir };
            }
        }
    }
}
