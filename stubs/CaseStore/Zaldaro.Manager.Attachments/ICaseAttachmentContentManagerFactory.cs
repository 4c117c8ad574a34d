// Stand-in for Zaldaro.Manager.Attachments.ICaseAttachmentContentManagerFactory, from an assembly that cannot be had here.
using Zaldaro.Data;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager.Attachments
{
    public interface ICaseAttachmentContentManagerFactory
    {
        ICaseAttachmentContentManager Create(IDataStore dataStore, ITextExtractorProvider textExtractorProvider, IKeywordSearchTermManager keywordSearchTermManager);
    }
}
