// Stand-in for Zaldaro.Manager.IScannedAttachmentFactory, from an assembly that cannot be had here.
namespace Zaldaro.Manager
{
    public interface IScannedAttachmentFactory
    {
        /// <summary>An attachment over these bytes.</summary>
        IScannedAttachment Create(byte[] content, string mimeType);
    }
}
