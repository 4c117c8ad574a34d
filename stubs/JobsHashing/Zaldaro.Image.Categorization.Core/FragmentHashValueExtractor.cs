// Stand-in for Zaldaro.Image.Categorization.Core.FragmentHashValueExtractor, from an assembly that cannot be had here.
// Computes the hash value (MD5, lower-case hex) of a media fragment's content.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zaldaro.Image.Categorization.Core
{
    public class FragmentHashValueExtractor
    {
        public string GetHashValue(Stream content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(content);
                var text = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    text.Append(b.ToString("x2"));
                }

                return text.ToString();
            }
        }
    }
}
