// Stand-in for Zaldaro.Manager.Attachments.CaseAttachmentManagerConfiguration, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Manager.Attachments
{
    public class CaseAttachmentManagerConfiguration : ICaseAttachmentManagerConfiguration
    {
        /// <summary>A new configuration with no values (attachments go into the case database).</summary>
        public static CaseAttachmentManagerConfiguration Empty => new CaseAttachmentManagerConfiguration();

        public IDictionary<string, string> Values { get; } = new Dictionary<string, string>(StringComparer.Ordinal);
    }
}
