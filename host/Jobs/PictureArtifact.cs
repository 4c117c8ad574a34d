using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Enums;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Engine.Artifacts.Searching;

namespace Zaldaro.Engine.Host.Jobs
{
    /// <summary>
    /// The artifact of the picture hits the host writes: a picture's content and its file name, with a media
    /// capability, as a picture artifact of the calling engine describes itself.
    /// </summary>
    internal sealed class PictureArtifact : IArtifactMetadata
    {
        public static readonly FragmentName PictureName = new FragmentName("Picture");
        public static readonly FragmentName FileNameName = new FragmentName("File Name");

        public ArtifactId VersionId { get; } = new ArtifactId(new Guid("6a0d1b7e-2f43-4c1a-9b8e-5d4c3b2a1f01"));

        public IArtifactDescriptor Descriptor { get; } = new ArtifactDescriptor(new Guid("6a0d1b7e-2f43-4c1a-9b8e-5d4c3b2a1f02"), "Pictures");

        public IArtifactApplication Application { get; } = new ArtifactApplication(
            new Guid("6a0d1b7e-2f43-4c1a-9b8e-5d4c3b2a1f03"), "Pictures", "pictures",
            new ArtifactGroup(new Guid("6a0d1b7e-2f43-4c1a-9b8e-5d4c3b2a1f04"), "Media"));

        public Zaldaro.Model.Case.IArtifactSchema Schema { get; } = new ArtifactSchema(
            new FragmentDescriptor(PictureName, FieldType.ByteArray, true, 0, new FieldCategoryId(new Guid("6a0d1b7e-2f43-4c1a-9b8e-5d4c3b2a1f05"), "Image")),
            new FragmentDescriptor(FileNameName, FieldType.String, false, 1));

        public IReadOnlyCollection<object> Capabilities { get; } = new object[] { new PictureCapability() };

        public PlatformIds Platform => Platforms.All;

        private sealed class PictureCapability : IMediaCapability
        {
        }
    }
}
