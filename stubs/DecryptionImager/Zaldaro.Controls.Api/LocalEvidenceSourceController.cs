// Stand-in for Zaldaro.Controls.Api.LocalEvidenceSourceController, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.IO;
using Zaldaro.Utilities.Helpers.FileRepresentations;

namespace Zaldaro.Controls.Api
{
    /// <summary>
    /// Controls one evidence of this machine, a file (an image) or a folder: acquiring copies it into
    /// the acquire folder and gives the copy as the evidence source, of the type given.
    /// </summary>
    public sealed class LocalEvidenceSourceController : IEvidenceSourceController
    {
        private readonly Guid _evidenceId;
        private readonly string _sourcePath;
        private readonly EvidenceSourceResultType _type;
        private readonly string _searchPathWithinSource;

        public LocalEvidenceSourceController(Guid evidenceId, string sourcePath, EvidenceSourceResultType type, string searchPathWithinSource)
        {
            _evidenceId = evidenceId;
            _sourcePath = sourcePath ?? throw new ArgumentNullException(nameof(sourcePath));
            _type = type;
            _searchPathWithinSource = searchPathWithinSource ?? string.Empty;
        }

        public IEnumerable<IEvidenceAcquireResult> Acquire(string acquirePath, string casePath, string tempPath)
        {
            Directory.CreateDirectory(acquirePath);
            var target = Path.Combine(acquirePath, Path.GetFileName(_sourcePath.TrimEnd('/', '\\')));
            bool errors = false;

            if (File.Exists(_sourcePath))
            {
                File.Copy(_sourcePath, target, true);
                return new[] { new EvidenceAcquireResult(_evidenceId, false, new[] { new EvidenceSource(_type, target, null, _searchPathWithinSource) }) };
            }

            if (Directory.Exists(_sourcePath))
            {
                errors = !CopyFolder(_sourcePath, target);
                return new[] { new EvidenceAcquireResult(_evidenceId, errors, new[] { new EvidenceSource(_type, null, target, _searchPathWithinSource) }) };
            }

            return new[] { new EvidenceAcquireResult(_evidenceId, true, new IEvidenceSource[0]) };
        }

        /// <summary>
        /// Copies what it can; false when some entry could not be copied.
        /// </summary>
        private static bool CopyFolder(string source, string target)
        {
            bool ok = true;
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
            {
                try
                {
                    File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
                }
                catch (IOException)
                {
                    ok = false;
                }
                catch (UnauthorizedAccessException)
                {
                    ok = false;
                }
            }
            foreach (var directory in Directory.GetDirectories(source))
                ok &= CopyFolder(directory, Path.Combine(target, Path.GetFileName(directory)));
            return ok;
        }
    }
}
