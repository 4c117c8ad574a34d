// Stand-in for Zaldaro.Manager.ICaseQuerierFactory, from an assembly that cannot be had here.
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public interface ICaseQuerierFactory
    {
        /// <summary>A querier on the case database of a case folder (or the database file itself).</summary>
        ICaseQuerier Create(string casePath);

        /// <summary>A querier that works on the given case with this attachment configuration.</summary>
        ICaseQuerier Create(string casePath, ICaseInfo caseInfo, ICaseAttachmentManagerConfiguration attachmentConfiguration);
    }
}
