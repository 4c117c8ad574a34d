// Stand-in for Zaldaro.Manager.Attachments.CaseAttachmentManagerFactory, from an assembly that cannot be had here.
// Chooses the attachment storage from the configuration's "AttachmentManager" value.
using System;
using System.IO;
using Zaldaro.Data;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager.Attachments
{
    public class CaseAttachmentManagerFactory : ICaseAttachmentManagerFactory
    {
        public ICaseAttachmentManager Create(IDataStore dataStore, ICaseInfo caseInfo, ICaseAttachmentManagerConfiguration configuration)
        {
            var store = dataStore as DataStoreSQLite ?? throw new NotSupportedException("Attachments are kept with a DataStoreSQLite case store.");
            string kind = null;
            string caseFolder = null;
            configuration?.Values.TryGetValue("AttachmentManager", out kind);
            configuration?.Values.TryGetValue("CaseFolder", out caseFolder);

            switch ((kind ?? "db").ToLowerInvariant())
            {
                case "db":
                    return new CaseAttachmentManager(store, null);
                case "folder":
                    if (string.IsNullOrEmpty(caseFolder))
                    {
                        throw new InvalidOperationException("Folder attachments need a CaseFolder in the attachment configuration.");
                    }
                    return new CaseAttachmentManager(store, Path.Combine(caseFolder, "Attachments"));
                case "null":
                    return new CaseAttachmentManager(null, null);
                case "zip":
                    throw new NotSupportedException("Zipped attachments are not available in this case store; use the database or folder storage.");
                default:
                    throw new NotSupportedException($"Unknown attachment storage '{kind}'.");
            }
        }
    }
}
