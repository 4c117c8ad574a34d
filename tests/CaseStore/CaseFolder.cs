using System;
using System.IO;

namespace Zaldaro.Engine.Common.Tests.CaseStore
{
    /// <summary>A temporary folder with an evidence folder (docs/inner/c.txt, docs/a.txt, b.pdf) and room for a case.</summary>
    internal sealed class CaseFolder : IDisposable
    {
        public CaseFolder()
        {
            // A new GUID in the folder name gives each instance its own tree, so parallel runs and
            // folders left by an aborted run never collide.
            Root = Path.Combine(Path.GetTempPath(), "case-tests-" + Guid.NewGuid().ToString("N"));
            Evidence = Path.Combine(Root, "ev");
            Case = Path.Combine(Root, "case");
            Directory.CreateDirectory(Path.Combine(Evidence, "docs", "inner"));
            File.WriteAllText(Path.Combine(Evidence, "docs", "inner", "c.txt"), "inner text");
            File.WriteAllText(Path.Combine(Evidence, "docs", "a.txt"), "hello a@b.com\n");
            File.WriteAllText(Path.Combine(Evidence, "b.pdf"), "%PDF-1.4 xx");
        }

        public string Root { get; }

        public string Evidence { get; }

        public string Case { get; }

        public void Dispose()
        {
            // The recursive delete removes the evidence and the case folder together, along with
            // anything a test added under the root.
            Directory.Delete(Root, true);
        }
    }
}
