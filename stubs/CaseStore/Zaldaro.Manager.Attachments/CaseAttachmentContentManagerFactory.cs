// Stand-in for Zaldaro.Manager.Attachments.CaseAttachmentContentManagerFactory, from an assembly that cannot be had here.
using System;
using Zaldaro.Data;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager.Attachments
{
    public class CaseAttachmentContentManagerFactory : ICaseAttachmentContentManagerFactory
    {
        private readonly bool _noAttachmentWriting;

        /// <param name="noAttachmentWriting">True: attachment text is not recorded.</param>
        public CaseAttachmentContentManagerFactory(bool noAttachmentWriting)
        {
            _noAttachmentWriting = noAttachmentWriting;
        }

        public ICaseAttachmentContentManager Create(IDataStore dataStore, ITextExtractorProvider textExtractorProvider, IKeywordSearchTermManager keywordSearchTermManager)
        {
            var store = dataStore as DataStoreSQLite ?? throw new NotSupportedException("Attachment text is kept with a DataStoreSQLite case store.");
            return new CaseAttachmentContentManager(_noAttachmentWriting ? null : store, textExtractorProvider);
        }
    }
}
