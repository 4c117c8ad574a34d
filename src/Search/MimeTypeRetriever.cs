/*
 * Sniffs the leading bytes of a stream for a MIME type and records it as a source attribute,
 * unless it is the default MIME type.
 */
using System.IO;
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Logging;
using MimeTypes;

namespace Zaldaro.Engine.Common.Search
{
    public class MimeTypeRetriever : IMimeTypeRetriever
    {
        /// <summary>
        /// The buffer is as long as the longest known header, so one read can cover any header
        /// signature.
        /// </summary>
        private static readonly long MAX_MIME_LENGTH = MimeTypeCarver.Headers.Max(x => x.Header.Length);
        
        public void WriteMimeType(System.IO.Stream fileContentStream, ISource fileSource, ICaseSourceWriter caseSourceWriter)
        {
            try
            {

                var bytes = new byte[MAX_MIME_LENGTH];
                // Reads from the stream's current position. If the stream is shorter than the
                // buffer, the remaining bytes stay zero.
                fileContentStream.Read(bytes, 0, bytes.Length);
                var mime = MimeTypeCarver.MimeFromBytes(bytes);

                if (mime != MimeTypeMap.DefaultMimeType)
                {
                    caseSourceWriter.AddAttributeToSource(fileSource, SourceAttributeType.MimeType, mime);
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is only logged at debug level, so a failed sniff never stops the
                // search.
                Logger.Debug("Exception while checking file type: " + fileSource?.FriendlyValue, ex);
            }
        }
    }
}
