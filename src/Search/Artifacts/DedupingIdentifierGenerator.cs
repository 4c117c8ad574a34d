/*
 * Builds a string key that identifies a found hit for deduplication. The key is a payload made
 * from the hit's dedupe-marked fragments, followed by the evidence number and the artifact's
 * version id. When a deduplication capability is supplied, that capability produces the payload
 * from a reduced hit holding only the dedupe fragments and the hit's first source. Otherwise the
 * payload is built here: fragment values are joined in schema order, then the hit's distinct
 * source values are added.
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

namespace Zaldaro.Engine.Common.Search.Artifacts
{
    public sealed class DedupingIdentifierGenerator : IDedupingIdentifierGenerator
    {
        /// <summary>
        /// Byte-array fragments are turned into text with code page 1252 so they can be appended to
        /// the key. On .NET Core and later, GetEncoding(1252) throws unless a code pages encoding
        /// provider has been registered, and this happens when the type is first used.
        /// </summary>
        private static readonly System.Text.Encoding Enc1252 = System.Text.Encoding.GetEncoding(1252);

        public string GenerateHitIdentifier(
            IArtifact artifact,
            IFoundHit hit,
            string evidenceNumber,
            IDeduplicationCapability dedupingCapability)
        {
            // Evaluated lazily, and each payload builder walks it in schema order, which fixes the
            // order of values inside the key.
            var dedupeColumns = artifact.Schema.Fragments.Where(x => x.UseForDedupe);

            StringBuilder builder = dedupingCapability == null
                ? GeneratePayload(hit, dedupeColumns)
                : GenerateDeduplicationPayload(hit, dedupingCapability, dedupeColumns);

            // The evidence number and version id are appended after the payload. Identical
            // fragment values under a different evidence number or artifact version therefore give
            // different keys.
            builder.Append(evidenceNumber);
            builder.Append(artifact.VersionId.Id.ToString());

            return builder.ToString();
        }

        private StringBuilder GenerateDeduplicationPayload(
            IFoundHit hit,
            IDeduplicationCapability dedupingCapability,
            IEnumerable<IFragmentDescriptor> dedupeColumns)
        {
            StringBuilder builder = new StringBuilder();

            // First throws InvalidOperationException when the hit has no sources. Only the first
            // source is carried into the reduced hit given to the capability.
            var firstSource = hit.GetSources().First().Source;
            var funcHit = new EngineFoundHit(firstSource, null);

            // Only dedupe fragments the hit actually contains are copied. Missing ones are skipped
            // rather than added as empty entries.
            foreach (var fragmentDescriptor in dedupeColumns.Where(dc => hit.ContainsKey(dc.FragmentName)))
            {
                funcHit.Add(
                    fragmentDescriptor.FragmentName,
                    hit[fragmentDescriptor.FragmentName]);
            }

            builder.Append(dedupingCapability.GetDeduplicationPayload(funcHit));
            return builder;
        }

        private StringBuilder GeneratePayload(IFoundHit hit,
            IEnumerable<IFragmentDescriptor> dedupeColumns)
        {
            StringBuilder builder = new StringBuilder();
            // The Where is evaluated per element during the loop, so a source already written is
            // skipped. Each source appears once, in first-seen order.
            var writtenSources = new HashSet<ISearchableSource>();
            var sourcesBuilder = new StringBuilder();
            foreach (var source in hit.GetSources().Where(x => !writtenSources.Contains(x.Source)))
            {
                sourcesBuilder.Append(source.Source.ParentSourceValue);
                sourcesBuilder.Append(source.Source.Value);

                writtenSources.Add(source.Source);
            }

            // The source text is built first but appended only after all fragment values.
            var otherSources = sourcesBuilder.ToString();

            foreach (var fragmentDescriptor in dedupeColumns)
            {
                switch (fragmentDescriptor.Type)
                {
                    case FieldType.AddressByteArray:
                    case FieldType.SIDByteArray:
                        {
                            if (hit[fragmentDescriptor.FragmentName]?.Value is byte[] bytes)
                            {
                                // The input is capped at 4 * 1024 * 1024 = 4,194,304 bytes, so a
                                // large byte array adds at most that many characters to the key.
                                builder.Append(Enc1252.GetString(bytes, 0, Math.Min(bytes.Length, 4 * 1024 * 1024)));
                            }
                            else
                            {
                                // Covers a value that is not a byte array. A null fragment or null
                                // value appends nothing.
                                builder.Append(hit[fragmentDescriptor.FragmentName]?.Value);
                            }

                            break;
                        }
                    case FieldType.MultiValueKeywordList:
                        {
                            // A null fragment or value is treated as an empty list and contributes
                            // nothing.
                            var multiValues = (IEnumerable)(hit[fragmentDescriptor.FragmentName]?.Value ??
                                              new List<object>());

                            var sortedList = multiValues.Cast<object>().ToList();
                            // Elements are sorted by the ordinal order of their string forms, so
                            // the key does not depend on element order. For example, the lists
                            // ["b","a"] and ["a","b"] both append "ab".
                            sortedList.Sort((a, b) => string.Compare(a.ToString(), b.ToString(), StringComparison.Ordinal));

                            foreach (var value in sortedList)
                            {
                                builder.Append(value);
                            }
                            break;
                        }
                    default:
                        // Appends the value's string form. A null fragment or null value appends
                        // nothing, so it looks the same as an empty string.
                        builder.Append(hit[fragmentDescriptor.FragmentName]?.Value);
                        break;
                }
            }

            builder.Append(otherSources);

            return builder;
        }
    }
}
