/*
 * Builds the string that decides whether two hits of an artifact are duplicates. The payload comes
 * from the artifact's fragments flagged for deduplication. It is built either by a deduplication
 * capability or by built-in rules for byte arrays, lists and other values plus the hit's sources.
 * The evidence number and artifact version id are then appended to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Capabilities;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Enums;
using Zaldaro.Engine.Artifacts.Searching;

namespace Zaldaro.Engine.Common.Search.Artifacts.Deduping
{
    public static class DedupingIdentifierGenerator
    {
        /// <summary>
        /// Byte array fragments contribute at most this many bytes (4 MiB) to the payload.
        /// </summary>
        private const int MaxByteArrayPayloadLength = 4194304;

        private static readonly Encoding Enc1252 = Encoding.GetEncoding(1252);

        public static string GenerateHitIdentifier(
            IArtifact artifact,
            IFoundHit hit,
            string evidenceNumber,
            IDeduplicationCapability dedupingCapability)
        {
            IEnumerable<IFragmentDescriptor> dedupeColumns = artifact.Schema.Fragments.Where(
            x => x.UseForDedupe);

            // With no capability, the default payload includes source locations; with one, the
            // capability decides the whole payload from a copied hit.
            StringBuilder payload = dedupingCapability == null
                ? GeneratePayload(hit, dedupeColumns)
                : GenerateDeduplicationPayload(hit, dedupingCapability, dedupeColumns);

            // Appending these means identical content found in different evidence, or by another
            // artifact version, gets a different identifier.
            payload.Append(evidenceNumber);
            payload.Append(artifact.VersionId.Id.ToString());

            return payload.ToString();
        }

        private static StringBuilder GenerateDeduplicationPayload(
            IFoundHit hit,
            IDeduplicationCapability dedupingCapability,
            IEnumerable<IFragmentDescriptor> dedupeColumns)
        {
            StringBuilder payload = new StringBuilder();
            
            // Legacy IFA backward compatability. We dont know what the Source Type was for non-carved legacy dedupe. It shouldn't have mattered.
            EngineFoundHit cleanHit = new EngineFoundHit(hit.GetSources().First().Source);
            
            // The copied hit keeps only the original's first source and those dedupe fragments the
            // original contains, so the hit must have at least one source.
            foreach (var descriptor in dedupeColumns.Where(dc => hit.ContainsKey(dc.FragmentName)))
            {
                cleanHit.Add(descriptor.FragmentName, hit[descriptor.FragmentName]);        
                
            }

            payload.Append(dedupingCapability.GetDeduplicationPayload(cleanHit));

            return payload;
        }

        static StringBuilder GeneratePayload(IFoundHit hit, IEnumerable<IFragmentDescriptor> dedupeColumns)
        {
            var payload = new StringBuilder();
            var writtenSources = new HashSet<ISearchableSource>();
            var sb = new StringBuilder();
            // The Where filter runs lazily, so a source added to writtenSources earlier in this
            // loop is skipped when it appears again. Each distinct source contributes its parent
            // value and then its value, once.
            foreach (var fragmentLocation in hit.GetSources().Where(x => !writtenSources.Contains(x.Source)))
            {
                sb.Append(fragmentLocation.Source.ParentSourceValue);
                sb.Append(fragmentLocation.Source.Value);
                writtenSources.Add(fragmentLocation.Source);
            }
            var sources = sb.ToString();
            foreach (var descriptor in dedupeColumns)
            {
                switch (descriptor.Type)
                {
                    case FieldType.ByteArray:
                        var bytes = hit[descriptor.FragmentName]?.Value as byte[];
                        if (bytes != null)
                        {
                            // Bytes are decoded as code page 1252 after truncation to the first
                            // MaxByteArrayPayloadLength bytes. A null value or one that is not a
                            // byte array goes through the plain append.
                            payload.Append(Enc1252.GetString(bytes, 0, Math.Min(bytes.Length, MaxByteArrayPayloadLength)));
                        }
                        else
                        {
                            payload.Append(hit[descriptor.FragmentName]?.Value);
                        }
                        break;
                    case FieldType.List:
                        // A missing fragment or a null value is treated as an empty list.
                        var list = (IEnumerable)(hit[descriptor.FragmentName]?.Value ?? new List<object>());
                        var sortedList = list.Cast<object>().ToList();

                        // Elements are ordered by their ordinal string form, with nulls treated as
                        // empty strings. Both ["b","a"] and ["a","b"] append ab, so element order
                        // in the hit does not change the identifier.
                        sortedList.Sort(delegate(object a, object b)
                        {
                            var stringA = a?.ToString() ?? string.Empty;
                            var stringB = b?.ToString() ?? string.Empty;
                            return string.Compare(stringA, stringB, StringComparison.Ordinal);
                        });
                        foreach (var o in sortedList)
                        {
                            payload.Append(o);
                        }

                        break;
                    default:
                        payload.Append(hit[descriptor.FragmentName]?.Value);
                        break;
                }
            }

            payload.Append(sources);
            return payload;
        }
    }
}
