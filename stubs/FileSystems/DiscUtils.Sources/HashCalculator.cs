// Stand-in for DiscUtils.Sources.HashCalculator, from an assembly that cannot be had here.
namespace DiscUtils.Sources
{
    /// <summary>Computes the MD5, SHA-1 and SHA-256 of a source (hex text, or null where not computed).</summary>
    public delegate void HashCalculator(out string md5, out string sha1, out string sha256);
}
