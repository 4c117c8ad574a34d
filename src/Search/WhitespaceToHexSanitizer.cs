/*
 * Makes blank source names visible by writing out their UTF-16 bytes as hex.
 */
using System.Text;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class WhitespaceToHexSanitizer : ISourceNameSanitizer
    {
        public string Sanitize(string name)
        {
            var encoding = new UnicodeEncoding();
            // Null names, and names that contain any non-whitespace character, are returned
            // unchanged. Otherwise zero bytes are dropped, so a single space (bytes 20 00) becomes
            // <0x20>.
            if (name == null || !string.IsNullOrWhiteSpace(name))
            {
                return name;
            }
            byte[] bytes = encoding.GetBytes(name);
            var stringBuilder = new StringBuilder();
            foreach (byte b in bytes)
            {
                if (b != 0)
                {
                    stringBuilder.Append($"<0x{b:x2}>");
                }
            }
            return stringBuilder.ToString();
        }
    }
}
