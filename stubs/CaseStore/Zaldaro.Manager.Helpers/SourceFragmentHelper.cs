// Stand-in for Zaldaro.Manager.Helpers.SourceFragmentHelper, from an assembly that cannot be had here.
using System;
using Zaldaro.Manager.FileSystems;

namespace Zaldaro.Manager.Helpers
{
    /// <summary>Builds source fragments for tag syncing (which does not run here).</summary>
    public class SourceFragmentHelper
    {
        public SourceFragmentHelper(FileSystemDataLocalizer localizer)
        {
            Localizer = localizer ?? throw new ArgumentNullException(nameof(localizer));
        }

        public FileSystemDataLocalizer Localizer { get; }
    }
}
