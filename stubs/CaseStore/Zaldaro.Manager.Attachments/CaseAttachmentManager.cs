// Stand-in for Zaldaro.Manager.Attachments.CaseAttachmentManager, from an assembly that cannot be had here.
// Stores attachments in the case
// database, or as files of a folder (recorded in the database), or nowhere when it has no store.
using System;
using System.IO;
using Zaldaro.Data.SQLite;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager.Attachments
{
    internal sealed class CaseAttachmentManager : ICaseAttachmentManager
    {
        private readonly DataStoreSQLite _store;
        private readonly string _folder;

        public CaseAttachmentManager(DataStoreSQLite store, string folder)
        {
            _store = store;
            _folder = folder;
        }

        public Guid StoreAttachment(Stream content, string mimeType)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }
            if (_store == null)
            {
                return Guid.Empty;
            }

            var attachmentId = Guid.NewGuid();
            if (_folder == null)
            {
                byte[] bytes;
                using (var buffer = new MemoryStream())
                {
                    content.CopyTo(buffer);
                    bytes = buffer.ToArray();
                }
                _store.Execute(
                    "INSERT INTO attachment (attachment_id, mime_type, content) VALUES (@id, @mime, @content)",
                    ("@id", Text(attachmentId)), ("@mime", mimeType), ("@content", bytes));
            }
            else
            {
                Directory.CreateDirectory(_folder);
                var path = Path.Combine(_folder, attachmentId.ToString("N"));
                using (var file = File.Create(path))
                {
                    content.CopyTo(file);
                }
                _store.Execute(
                    "INSERT INTO attachment (attachment_id, mime_type, path) VALUES (@id, @mime, @path)",
                    ("@id", Text(attachmentId)), ("@mime", mimeType), ("@path", path));
            }
            return attachmentId;
        }

        /// <summary>Attachments are written as they come, so nothing is left to complete.</summary>
        public void CompleteAttachmentWriting()
        {
        }

        public void Dispose()
        {
        }
    }
}
