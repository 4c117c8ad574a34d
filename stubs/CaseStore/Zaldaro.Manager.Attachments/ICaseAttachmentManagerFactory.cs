// Stand-in for Zaldaro.Manager.Attachments.ICaseAttachmentManagerFactory, from an assembly that cannot be had here.
using Zaldaro.Data;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager.Attachments
{
    public interface ICaseAttachmentManagerFactory
    {
        ICaseAttachmentManager Create(IDataStore dataStore, ICaseInfo caseInfo, ICaseAttachmentManagerConfiguration configuration);
    }
}
