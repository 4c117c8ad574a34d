/*
 * Converts one DiscUtils source attribute into a case attribute. The result carries either a
 * display string or, for APFS extended attributes, the raw bytes. Ordinary attributes go through a
 * fixed type map and get their value formatted as text. Extended attributes skip the map: they get
 * a type named after the attribute and a byte payload read from its stream. Attributes that are
 * hidden or have no mapping yield null, so callers must expect null as a normal result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DiscUtils;
using DiscUtils.Sources.Attributes;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Utilities.Dictionaries;
using Zaldaro.Utilities.DateTimeFormat;
using Zaldaro.Utilities.Helpers;
using CategorizedSourceAttributeType = Zaldaro.Model.Case.CategorizedSourceAttributeType;
using ICategorizedSourceAttributeType = Zaldaro.Model.Case.ICategorizedSourceAttributeType;
using CaseSourceAttributeCategories = Zaldaro.Model.Case.SourceAttributeCategories;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public sealed class DiscUtilsSourceAttributeConverter : IDiscUtilsSourceAttributeConverter
    {
        /// <summary>
        /// Caps the number of bytes copied from one extended attribute, so larger attributes are
        /// stored cut short.
        /// </summary>
        internal const int MaxExtendedAttributeReadAmount = 32000;

        /// <summary>
        /// Only the types listed here are converted; any other DiscUtils type makes Convert return
        /// null. Extended attributes are not listed because Convert handles them before the lookup.
        /// </summary>
        private static readonly IReadOnlyDictionary<ISourceAttributeType, SourceAttributeType> ConversionMap = new Dictionary<ISourceAttributeType, SourceAttributeType>
        {
            [SourceAttributeTypes.Unknown] = SourceAttributeType.Unknown,
            [SourceAttributeTypes.None] = SourceAttributeType.None,
            [SourceAttributeTypes.LogicalFileSize] = SourceAttributeType.LogicalFileSize,
            [SourceAttributeTypes.PhysicalFileSize] = SourceAttributeType.PhysicalFileSize,
            [SourceAttributeTypes.FileAttribute] = SourceAttributeType.FileAttribute,
            [SourceAttributeTypes.CreationTimestamp] = SourceAttributeType.CreationTimestamp,
            [SourceAttributeTypes.LastAccessTimestamp] = SourceAttributeType.LastAccessTimestamp,
            [SourceAttributeTypes.LastModifiedTimestamp] = SourceAttributeType.LastModifiedTimestamp,
            [SourceAttributeTypes.OriginalLocation] = SourceAttributeType.OriginalLocation,
            [SourceAttributeTypes.FileSystem] = SourceAttributeType.FileSystem,
            [SourceAttributeTypes.ChildCount] = SourceAttributeType.ChildCount,
            [SourceAttributeTypes.ClusterOffset] = SourceAttributeType.ClusterOffset,
            [SourceAttributeTypes.ClusterCount] = SourceAttributeType.ClusterCount,
            [SourceAttributeTypes.PhysicalLocation] = SourceAttributeType.PhysicalLocation,
            [SourceAttributeTypes.PhysicalSector] = SourceAttributeType.PhysicalSector,
            [SourceAttributeTypes.Deleted] = SourceAttributeType.Deleted,
            [SourceAttributeTypes.Unallocated] = SourceAttributeType.Unallocated,
            [SourceAttributeTypes.DriveLetter] = SourceAttributeType.DriveLetter,
            [SourceAttributeTypes.IsUserAccessible] = SourceAttributeType.IsUserAccessible,
            [SourceAttributeTypes.EvidenceDescription] = SourceAttributeType.EvidenceDescription,
            [NtfsSourceAttributeTypes.MftRecordNumber] = SourceAttributeType.NtfsMftRecordNumber,
            [NtfsSourceAttributeTypes.MftParentRecordNumber] = SourceAttributeType.NtfsMftParentRecordNumber,
            [NtfsSourceAttributeTypes.MftEntryModifiedTime] = SourceAttributeType.NtfsMftEntryModifiedTime,
            [NtfsSourceAttributeTypes.SecurityId] = SourceAttributeType.NtfsSecurityId,
            [SourceAttributeTypes.UniqueDeletedFileId] = SourceAttributeType.UniqueDeletedFileId,
            [UnixSourceAttributeTypes.InodeId] = SourceAttributeType.ApfsInodeId,
            [ApfsSourceAttributeTypes.DateAddedTimestamp] = SourceAttributeType.ApfsDateAddedTimestamp,
            [SourceAttributeTypes.DeletedTimestamp] = SourceAttributeType.DeletedTimestamp,
            [SourceAttributeTypes.ChangedTimestamp] = SourceAttributeType.ChangedTimestamp
        }.AsReadOnly();

        private readonly IDateTimeFormatter _dateTimeFormatter;

        public DiscUtilsSourceAttributeConverter(IDateTimeFormatter dateTimeFormatter)
        {
            Contract.RequireNotNull(dateTimeFormatter, nameof(dateTimeFormatter));

            _dateTimeFormatter = dateTimeFormatter;
        }

        /// <summary>
        /// Returns null when the attribute is hidden from display or has no entry in ConversionMap.
        /// </summary>
        public ICategorizedSourceAttributeType Convert(ISourceAttribute discUtilsAttribute)
        {
            Contract.RequireNotNull(discUtilsAttribute, nameof(discUtilsAttribute));

            ISourceAttribute<DataStream> extendedAttributeAttribute = discUtilsAttribute as ISourceAttribute<DataStream>;
            // This check runs before the hidden-from-display check, so an extended attribute is
            // converted even if its type carries that category.
            if (extendedAttributeAttribute != null && discUtilsAttribute.Type.Equals(ApfsSourceAttributeTypes.ExtendedAttribute))
            {
                return BuildExtendedAttributeCaseAttribute(extendedAttributeAttribute);
            }

            if (discUtilsAttribute.Type.Categories.Contains(SourceAttributeCategories.HiddenFromDisplay))
            {
                return null;
            }

            if (ConversionMap.TryGetValue(discUtilsAttribute.Type, out var convertedType) == false)
            {
                return null;
            }

            string valueAsString;
            // Timestamps go through the injected formatter, so their text follows whatever format
            // that formatter produces.
            if (discUtilsAttribute is ISourceAttribute<DateTime> valueAsDateTime)
            {
                valueAsString = _dateTimeFormatter.ConvertDateTimeToString(valueAsDateTime.Value);
            }
            else if (discUtilsAttribute is ISourceAttribute<bool> valueAsBool)
            {
                // The Unallocated flag is written as "True" or "False", while every other boolean
                // is written as "1" or "0".
                if (discUtilsAttribute.Type.Equals(SourceAttributeTypes.Unallocated))
                {
                    valueAsString = valueAsBool.Value ? "True" : "False";
                }
                else
                {
                    valueAsString = valueAsBool.Value ? "1" : "0";
                }
            }
            else
            {
                // Any other value type relies on its own ToString, and a null value throws here.
                valueAsString = discUtilsAttribute.Value.ToString();
            }

            // Mapped attributes always get the None category. Only extended attributes carry a
            // category.
            return new CategorizedSourceAttributeType(convertedType, CaseSourceAttributeCategories.None, valueAsString);
        }

        /// <summary>
        /// Builds a case attribute whose type is made from the attribute's friendly name, paired
        /// with an id that DeterministicGuidFactory creates from that name. The data is the first
        /// bytes of the content stream, at most MaxExtendedAttributeReadAmount of them. The stream
        /// is disposed before the method returns.
        /// </summary>
        private static ICategorizedSourceAttributeType BuildExtendedAttributeCaseAttribute(ISourceAttribute<DataStream> extendedAttributeAttribute)
        {
            DataStream extendedAttributeValue = extendedAttributeAttribute.Value;
            using (SparseStream extendedAttributeStream = extendedAttributeValue.Content.GetStream())
            {
                string extendedAttributeName = extendedAttributeValue.FriendlyName;
                SourceAttributeType attributeType = new SourceAttributeType(extendedAttributeName, DeterministicGuidFactory.Create(extendedAttributeName));

                // Math.Min works on long values here, and the result never exceeds 32000, so the
                // cast to int cannot overflow. For a content length of 100000 the amount is 32000,
                // and for a length of 10 it is 10.
                int amountToRead = (int)Math.Min(extendedAttributeValue.Content.Length, MaxExtendedAttributeReadAmount);
                byte[] extendedAttributeData = new byte[amountToRead];
                // A single Read call may return fewer bytes than requested, so reads are repeated
                // until the requested amount is read or the stream ends.
                int totalRead = 0;
                while (totalRead < amountToRead)
                {
                    int bytesRead = extendedAttributeStream.Read(extendedAttributeData, totalRead, amountToRead - totalRead);
                    if (bytesRead <= 0)
                    {
                        // If the stream ends early, the array keeps its full length and the unread
                        // tail stays zero-filled.
                        break;
                    }

                    totalRead += bytesRead;
                }

                return new CategorizedSourceAttributeType(attributeType, CaseSourceAttributeCategories.ExtendedAttribute, extendedAttributeData);
            }
        }
    }
}
