/*
 * Checks text extracted from a scanned hit's attachments against a privileged-content keyword
 * filter. Both public methods share one scan. Each attachment with a non-empty stream and a known
 * extractor for its MIME type is turned into text and searched, and only the first tag per keyword
 * is kept. The inclusion check stops at the first attachment that matches; the tag lookup scans
 * every attachment. A new text extractor provider is built on every call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Axiom.Model.Case.Api.Tags;
using Zaldaro.Contracts;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Manager;
using Zaldaro.Utilities.Disk;
using Zaldaro.Utilities.Dictionaries;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
    public class PrivilegedContentArtifactHitMatcher
    {
        private readonly PrivilegedContentFilter _filter;
        private readonly ITempFileManager _tempFileManager;

        /// <summary>
        /// Creates a new instance of this object.
        /// </summary>
        public PrivilegedContentArtifactHitMatcher(PrivilegedContentFilter filter, ITempFileManager tempFileManager)
        {
            Contract.RequireNotNull(filter, nameof(filter));
            Contract.RequireNotNull(tempFileManager, nameof(tempFileManager));

            _filter = filter;
            _tempFileManager = tempFileManager;
        }

        /// <summary>
        /// Evaluates the attachments on a hit to determine we should include the hit within the case.
        /// </summary>
        public bool ShouldIncludeHitByAttachment(IScannedHit scannedHit)
        {
            var matchedKeywords = GetKeywordMatchesInAttachment(scannedHit, true);
            // True only when no readable attachment matched any keyword. An attachment that cannot
            // be extracted therefore never excludes the hit.
            return !matchedKeywords.Any();
        }

        public IDictionary<ITaggableKeyword, ITag> GetKeywordMatchedTagsInAttachment(IScannedHit scannedHit)
        {
            return GetKeywordMatchesInAttachment(scannedHit, false);
        }

        private IDictionary<ITaggableKeyword, ITag> GetKeywordMatchesInAttachment(IScannedHit scannedHit, bool stopAtFirstMatch)
        {
            var matchedKeywords = new Dictionary<ITaggableKeyword, ITag>();
            var provider = new TextExtractorProviderFactory(_tempFileManager);
            var textExtractorProvider = provider.Create();
            // Null fragments and fragments without an attachment are skipped.
            var hitFragmentsWithAttachments = scannedHit.HitFragments.Where(x => x?.CaseAttachment != null);

            foreach (var fragment in hitFragmentsWithAttachments)
            {
                using (var stream = fragment.CaseAttachment.GetContentAsStream())
                {
                    // Missing or zero-length content is skipped before any extractor is looked up.
                    if (stream == null || stream.Length == 0)
                    {
                        continue;
                    }

                    var actualMimeType = fragment.CaseAttachment.MimeType;
                    var extractor = textExtractorProvider.GetTextExtractor(actualMimeType);

                    if (extractor == null)
                    {
                        continue;
                    }

                    string text;
                    try
                    {
                        // Rewinds so the extractor reads the content from the start, whatever
                        // position the stream was left at.
                        stream.Seek(0L, SeekOrigin.Begin);
                        text = extractor.ParseFileContents(stream, actualMimeType);
                    }
                    catch
                    {
                        // Any extraction failure skips only this attachment and leaves earlier
                        // matches in place.
                        continue;
                    }

                    if (string.IsNullOrEmpty(text))
                    {
                        continue;
                    }

                    var matches = _filter.GetKeywordMatches(text, stopAtFirstMatch);
                    foreach (var (matchedKeyword, uri) in matches)
                    {
                        // Keeps the first tag seen for a keyword. Later matches of the same
                        // keyword in other attachments are ignored.
                        if (!matchedKeywords.ContainsKey(matchedKeyword))
                        {
                            matchedKeywords.Add(matchedKeyword, uri);
                        }
                    }

                    if (stopAtFirstMatch && matchedKeywords.Any())
                    {
                        // Stops after the first attachment that produced a match. Within that
                        // attachment, the filter itself was told to stop at its first match.
                        break;
                    }
                }
            }

            return matchedKeywords;
        }
    }
}
