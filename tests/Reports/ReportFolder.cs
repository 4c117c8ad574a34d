using System;
using System.IO;

namespace Zaldaro.Engine.Common.Tests.Reports
{
    /// <summary>A temporary folder for one test, removed afterwards.</summary>
    internal sealed class ReportFolder : IDisposable
    {
        public ReportFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "reports-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        public string Sub(string name)
        {
            var folder = System.IO.Path.Combine(Path, name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }
}
