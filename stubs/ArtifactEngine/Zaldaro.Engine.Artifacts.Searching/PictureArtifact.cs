// Stand-in for Zaldaro.Engine.Artifacts.Searching.PictureArtifact, from an assembly that cannot be had here.
// The engine's picture artifact: a hit in each picture file (by its extension), with the picture's content and its
// file name, and a media capability, which the thumbnail and media-categorizing hit-found actions look for.
using System;
using System.IO;
using MimeTypes;
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Enums;
using Zaldaro.Artifacts.Api.Metadata.Ids;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class PictureArtifact : EngineArtifact
    {
        public static readonly IFragmentName PictureName = new FragmentName("Picture");
        public static readonly IFragmentName FileNameName = new FragmentName("File Name");

        public PictureArtifact()
        {
            VersionId = new ArtifactId(new Guid("6a0d1b7e-2f43-4c1a-9b8e-5d4c3b2a1f01"));
            Descriptor = new ArtifactDescriptor(new Guid("6a0d1b7e-2f43-4c1a-9b8e-5d4c3b2a1f02"), "Pictures");
            Application = new ArtifactApplication(
                new Guid("6a0d1b7e-2f43-4c1a-9b8e-5d4c3b2a1f03"), "Pictures", "pictures",
                new ArtifactGroup(new Guid("6a0d1b7e-2f43-4c1a-9b8e-5d4c3b2a1f04"), "Media"));
            Schema = new ArtifactSchema(
                new FragmentDescriptor(PictureName, FieldType.ByteArray, true, 0, new FieldCategoryId(new Guid("6a0d1b7e-2f43-4c1a-9b8e-5d4c3b2a1f05"), "Image")),
                new FragmentDescriptor(FileNameName, FieldType.String, false, 1));
            Capabilities = new object[] { new PictureCapability() };
            Platform = Platforms.All;
            Hunters = new IHunter[] { new PictureHunter(this) };
        }

        /// <summary>Builds the hit of the picture file source: its content, typed by the file's extension, and its name.</summary>
        internal EngineFoundHit CreateHit(ISearchableSource source, byte[] content)
        {
            var hit = new EngineFoundHit(source, 0);
            hit.Add(PictureName, new Fragment(content) { MimeType = MimeTypeMap.GetMimeType(Path.GetExtension(source.Value)) });
            hit.Add(FileNameName, new Fragment(Path.GetFileName(source.Value)));
            return hit;
        }

        private sealed class PictureCapability : IMediaCapability
        {
        }
    }
}
