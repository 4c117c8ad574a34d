/*
 * Adapts a found-hit fragment and its optional scanned counterpart to ICategorizedHitFragment. Hit
 * id, definition ids, data type, categories and name are captured once in the constructor. Value
 * reads go straight to the wrapped fragment. HitFragmentId and Value throw NotSupportedException,
 * and SortOrder and Precedence are never assigned, so they stay 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions.Shims.Fragments
{
    internal sealed class ShimCategorizedHitFragment : ICategorizedHitFragment
    {
        private readonly IFragment _fragment;
        private readonly IScannedHitFragment _scannedFragment;

        public ShimCategorizedHitFragment(
            ICaseAttachmentManager caseAttachmentManager,
            ScanArtifactHitTypeId hitId,
            IArtifactDefinitionVersion artifactDefinitionVersion,
            IFragmentDescriptor fragmentDescriptor,
            IFragmentName fragmentName,
            IFragment fragment,
            IScannedHitFragment scannedFragment)
        {
            Contract.RequireNotNull(caseAttachmentManager, nameof(caseAttachmentManager));
            Contract.RequireNotNull(artifactDefinitionVersion, nameof(artifactDefinitionVersion));
            Contract.RequireNotNull(fragmentDescriptor, nameof(fragmentDescriptor));
            Contract.RequireNotNull(fragmentName, nameof(fragmentName));

            _fragment = fragment;
            _scannedFragment = scannedFragment;

            HitId = hitId;
            // True when either the fragment or its value is null. It is fixed at construction, so
            // TryGetValue relies on this snapshot.
            IsNull = fragment?.Value is null;

            ArtifactDefinitionVersionId = artifactDefinitionVersion.ArtifactDefinitionVersionId;
            ArtifactDefinitionId = artifactDefinitionVersion.ArtifactDefinitionId;
            DataType = fragmentDescriptor.Type.AsCaseDataType();
            // A descriptor with no categories gets a single empty-string category, so Categories
            // is never empty.
            Categories = fragmentDescriptor.Categories.Any()
                ? fragmentDescriptor.Categories.Select(x => x.FriendlyId).ToArray()
                : new[] { string.Empty };
            Name = fragmentName.FriendlyValue;
            CaseAttachmentManager = caseAttachmentManager;
        }

        public HitFragmentTypeId HitFragmentId => throw new NotSupportedException();

        public ScanArtifactHitTypeId HitId { get; }

        [Obsolete]
        public string Value => throw new NotSupportedException();

        public bool IsNull { get; }

        public Guid ArtifactDefinitionId { get; }

        public Guid ArtifactDefinitionVersionId { get; }

        public DataType DataType { get; }

        public IReadOnlyCollection<string> Categories { get; }

        public string Name { get; }

        public int SortOrder { get; }

        public int Precedence { get; }

        public ICaseAttachmentManager CaseAttachmentManager { get; }

        /// <summary>
        /// Returns an empty string when there is no scanned fragment or it has no attachment.
        /// </summary>
        public string MimeType => _scannedFragment?.CaseAttachment != null ? _scannedFragment.CaseAttachment.MimeType : string.Empty;

        public T GetValue<T>()
        {
            // With a null fragment or value, this returns null for reference types and throws
            // NullReferenceException for value types. A value of another type throws
            // InvalidCastException.
            return (T)_fragment?.Value;
        }

        /// <summary>
        /// Returns false instead of throwing when there is no value or the value is not a T.
        /// </summary>
        public bool TryGetValue<T>(out T value)
        {
            if (IsNull)
            {
                value = default;
                return false;
            }

            // The is test is false for null, so a value that became null after construction also
            // returns false here.
            if (!(_fragment?.Value is T))
            {
                value = default;
                return false;
            }

            value = (T)_fragment?.Value;
            return true;
        }

        public bool Equals(IHitFragment other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is null)
            {
                return false;
            }

            if (!(other is ShimCategorizedHitFragment otherHitFragment))
            {
                return false;
            }

            // Equality is decided by object.Equals on the wrapped fragments. Two shims over equal
            // fragments are equal even when their hit ids or names differ.
            return Equals(otherHitFragment._fragment, _fragment);
        }
    }
}
