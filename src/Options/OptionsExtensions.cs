/*
 * Registers default byte limits for global options: 524288000 for documents, 41943040 for
 * attachments and 4194304 for buffers.
 */
using Zaldaro.Artifacts.Api.Options.Common;
using Zaldaro.Engine.Artifacts.Options;

namespace Zaldaro.Engine.Common.Options
{
    public static class OptionsExtensions
    {
        public static void AddGlobalOptions(this IOptionsManager optionsManager)
        {
            optionsManager.Set(GlobalOptions.MaxDocumentSize, 500 * 1024 * 1024); //500MB
            optionsManager.Set(GlobalOptions.MaxAttachmentSize, 40 * 1024 * 1024); //40MB
            optionsManager.Set(GlobalOptions.MaxBufferSize, 4  * 1024 * 1024); //4MB
        }
    }
}
