// Stand-in for Zaldaro.Engine.Artifacts.Searching.EmailAddressArtifact, from an assembly that cannot be had here.
// The engine's e-mail artifact: addresses found in file content, carved buffers and memory images, each hit with the
// text around its address as a plain-text attachment.
using System;
using System.Text;
using MimeTypes;
using Zaldaro.Artifacts.Api.Descriptors;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Enums;
using Zaldaro.Artifacts.Api.Metadata.Ids;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class EmailAddressArtifact : EngineArtifact
    {
        public static readonly IFragmentName AddressName = new FragmentName("E-mail Address");
        public static readonly IFragmentName OffsetName = new FragmentName("Offset");
        public static readonly IFragmentName LocationName = new FragmentName("Location");
        public static readonly IFragmentName TextName = new FragmentName("Text");

        /// <param name="features">The engine features the memory hunter looks in for a memory feature; may be null.</param>
        public EmailAddressArtifact(IEngineGatherer features = null)
        {
            VersionId = new ArtifactId(new Guid("3c5e8f10-6a1b-4f7e-9d2c-0e4a5b6c7d01"));
            Descriptor = new ArtifactDescriptor(new Guid("3c5e8f10-6a1b-4f7e-9d2c-0e4a5b6c7d02"), "E-mail Addresses");
            Application = new ArtifactApplication(
                new Guid("3c5e8f10-6a1b-4f7e-9d2c-0e4a5b6c7d03"),
                "E-mail Address Finder",
                "email-addresses",
                new ArtifactGroup(ArtifactGroups.Communication, "Communication"));
            Schema = new ArtifactSchema(
                new FragmentDescriptor(AddressName, FieldType.String, true, 0, new FieldCategoryId(FieldCategories.Entity.EmailAddress, "Email Address")),
                new FragmentDescriptor(OffsetName, FieldType.Integer, false, 1),
                new FragmentDescriptor(LocationName, FieldType.String, false, 2, new FieldCategoryId(FieldCategories.Metadata.Location, "Location")),
                new FragmentDescriptor(TextName, FieldType.ByteArray, false, 3));
            Platform = Platforms.All;
            Hunters = new IHunter[]
            {
                new EmailAddressHunter(this),
                new EmailAddressCarver(this),
                new EmailAddressMemoryHunter(this, features),
            };
        }

        /// <summary>Builds the hit of one address found at offset in source, with the text around it.</summary>
        internal EngineFoundHit CreateHit(ISearchableSource source, string address, long offset, string text)
        {
            var location = new FragmentLocation(source, offset);
            var hit = new EngineFoundHit(source, offset);
            hit.Add(AddressName, new Fragment(address, location));
            hit.Add(OffsetName, new Fragment(offset, location));
            hit.Add(LocationName, new Fragment(source.Value, location));
            hit.Add(TextName, new Fragment(Encoding.UTF8.GetBytes(text), location) { MimeType = CommonMimeTypes.PlainText });
            return hit;
        }
    }
}
