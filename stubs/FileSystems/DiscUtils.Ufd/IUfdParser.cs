// Stand-in for DiscUtils.Ufd.IUfdParser, from an assembly that cannot be had here.
namespace DiscUtils.Ufd
{
    public interface IUfdParser
    {
        /// <summary>Parses a UFD file (INI text) of this machine; none when it is missing or has no [Dumps] section.</summary>
        UfdParseResult ParseUfdFile(string filePath);
    }
}
