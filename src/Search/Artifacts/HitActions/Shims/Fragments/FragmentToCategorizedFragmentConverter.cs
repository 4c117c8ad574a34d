/*
 * Turns a found hit's fragments into the categorized fragments handed to hit actions. Each
 * fragment is matched by name against the schema's descriptors and by friendly name against the
 * scanned hit's fragments, then built through the injected factory. Fragments with no schema
 * descriptor are dropped. The result is lazy, so the matching and creation run again each time it
 * is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions.Shims.Fragments
{
    internal sealed class FragmentToCategorizedFragmentConverter : IFragmentToCategorizedFragmentConverter
    {
        private readonly IShimCategorizedHitFragmentFactory _fragmentFactory;

        public FragmentToCategorizedFragmentConverter(IShimCategorizedHitFragmentFactory fragmentFactory)
        {
            Contract.RequireNotNull(fragmentFactory, nameof(fragmentFactory));
            _fragmentFactory = fragmentFactory;
        }

        public IEnumerable<ICategorizedHitFragment> Convert(
            IEnumerable<IFragmentDescriptor> artifactFragments,
            IArtifactDefinitionVersion artifactDefinitionVersion,
            ScanArtifactHitTypeId hitId,
            IFoundHit foundHit,
            IScannedHit scannedHit)
        {
            Contract.RequireNotNull(artifactDefinitionVersion, nameof(artifactDefinitionVersion));
            Contract.RequireNotNull(artifactFragments, nameof(artifactFragments));
            Contract.RequireNotNull(foundHit, nameof(foundHit));
            Contract.RequireNotNull(scannedHit, nameof(scannedHit));

            // ToDictionary throws ArgumentException if two schema descriptors share a fragment
            // name.
            var fragmentsByName = artifactFragments.ToDictionary(d => d.FragmentName, d => d);

            return foundHit
                .Select(
                    kvp =>
                    {
                        var name = kvp.Key;
                        var fragment = kvp.Value;
                        // A linear, case-sensitive ordinal search by category name that takes the
                        // first match. When nothing matches, null is passed to the factory as the
                        // scanned fragment.
                        var scannedFragment = scannedHit.HitFragments
                            .FirstOrDefault(x => x.CategoryName.Equals(name.FriendlyValue, StringComparison.Ordinal));

                        // A hit fragment whose name is not in the schema yields null, and the
                        // Where below removes it.
                        if (!fragmentsByName.TryGetValue(name, out var fragmentDescriptor))
                        {
                            return null;
                        }

                        return _fragmentFactory.Create(artifactDefinitionVersion, hitId, fragmentDescriptor, name, fragment, scannedFragment);
                    })
                .Where(f => f != null);
        }
    }
}
