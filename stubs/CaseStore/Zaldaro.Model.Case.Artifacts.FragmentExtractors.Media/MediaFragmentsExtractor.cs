// Stand-in for Zaldaro.Model.Case.Artifacts.FragmentExtractors.Media.MediaFragmentsExtractor, from an assembly that cannot be had here.
// Media fragments are those whose MIME type is a picture or video type; without a MIME type the
// content's first bytes are sniffed (JPEG, PNG, GIF, BMP) when a stream extractor is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Manager;

namespace Zaldaro.Model.Case.Artifacts.FragmentExtractors.Media
{
    public class MediaFragmentsExtractor : IMediaFragmentsExtractor
    {
        private readonly IFragmentStreamExtractor _fragmentStreamExtractor;

        public MediaFragmentsExtractor()
            : this(null)
        {
        }

        public MediaFragmentsExtractor(IFragmentStreamExtractor fragmentStreamExtractor)
        {
            _fragmentStreamExtractor = fragmentStreamExtractor;
        }

        public bool IsSchemaSupported(IMediaCapability mediaCapability)
        {
            return mediaCapability != null;
        }

        public IEnumerable<Tuple<ICategorizedHitFragment, string>> GetFragmentsWithMimeTypes(IMediaCapability mediaCapability, IEnumerable<ICategorizedHitFragment> fragments)
        {
            if (fragments == null)
            {
                return Enumerable.Empty<Tuple<ICategorizedHitFragment, string>>();
            }

            var result = new List<Tuple<ICategorizedHitFragment, string>>();
            foreach (var fragment in fragments.Where(f => f != null && !f.IsNull))
            {
                var mimeType = string.IsNullOrEmpty(fragment.MimeType) ? SniffMimeType(fragment) : fragment.MimeType;
                if (IsMediaMimeType(mimeType))
                {
                    result.Add(Tuple.Create(fragment, mimeType));
                }
            }
            return result;
        }

        private static bool IsMediaMimeType(string mimeType)
        {
            return !string.IsNullOrEmpty(mimeType)
                && (mimeType.StartsWith("image/", StringComparison.OrdinalIgnoreCase) || mimeType.StartsWith("video/", StringComparison.OrdinalIgnoreCase));
        }

        private string SniffMimeType(ICategorizedHitFragment fragment)
        {
            if (_fragmentStreamExtractor == null)
            {
                return null;
            }

            Stream content;
            try
            {
                content = _fragmentStreamExtractor.GetFragmentStream(fragment);
            }
            catch (InvalidOperationException)
            {
                // A fragment with a plain value (a name, a date) holds no content to sniff.
                return null;
            }

            using (var stream = content)
            {
                if (stream == null)
                {
                    return null;
                }

                var header = new byte[8];
                var read = stream.Read(header, 0, header.Length);
                if (read >= 3 && header[0] == 0xFF && header[1] == 0xD8 && header[2] == 0xFF)
                {
                    return "image/jpeg";
                }
                if (read >= 8 && header[0] == 0x89 && header[1] == 0x50 && header[2] == 0x4E && header[3] == 0x47)
                {
                    return "image/png";
                }
                if (read >= 4 && header[0] == 'G' && header[1] == 'I' && header[2] == 'F' && header[3] == '8')
                {
                    return "image/gif";
                }
                if (read >= 2 && header[0] == 'B' && header[1] == 'M')
                {
                    return "image/bmp";
                }
                return null;
            }
        }
    }
}
