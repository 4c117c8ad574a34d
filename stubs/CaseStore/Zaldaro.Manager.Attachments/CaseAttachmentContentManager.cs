// Stand-in for Zaldaro.Manager.Attachments.CaseAttachmentContentManager, from an assembly that cannot be had here.
// Records the text of attachments
// whose MIME type has a text extractor; nothing when it has no store.
using System;
using System.IO;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager.Attachments
{
    internal sealed class CaseAttachmentContentManager : ICaseAttachmentContentManager
    {
        private readonly DataStoreSQLite _store;
        private readonly ITextExtractorProvider _textExtractorProvider;

        public CaseAttachmentContentManager(DataStoreSQLite store, ITextExtractorProvider textExtractorProvider)
        {
            _store = store;
            _textExtractorProvider = textExtractorProvider;
        }

        public void AddContent(Guid attachmentId, Stream content, string mimeType)
        {
            if (_store == null || _textExtractorProvider == null || content == null || string.IsNullOrEmpty(mimeType))
            {
                return;
            }
            var extractor = _textExtractorProvider.GetTextExtractor(mimeType);
            if (extractor == null)
            {
                return;
            }
            var text = extractor.ParseFileContents(content, mimeType);
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            _store.Execute(
                "INSERT OR REPLACE INTO attachment_text (attachment_id, text) VALUES (@id, @text)",
                ("@id", Text(attachmentId)), ("@text", text));
        }

        public void Dispose()
        {
        }
    }
}
