// Stand-in for dtSearch.Engine.ExtractionOptions, from an assembly that cannot be had here.
namespace dtSearch.Engine
{
    public class ExtractionOptions
    {
        public ExtractionOptionsFlags Flags { get; set; }
    }
}
