using System;
using System.IO;

namespace Zaldaro.Engine.Common.Tests
{
    /// <summary>
    /// A folder of its own for one test, removed afterwards.
    /// </summary>
    internal sealed class TempFolder : IDisposable
    {
        public TempFolder()
        {
            // A fresh GUID per instance under one shared parent keeps tests that run at once out
            // of each other's folders.
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zaldaro-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        public string Combine(string name) => System.IO.Path.Combine(Path, name);

        public string Sub(string name)
        {
            string folder = Combine(name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        public string File(string name, string text = null)
        {
            string path = System.IO.Path.Combine(Path, name);
            // Names with subfolders work. With null text only the path is returned and no file is
            // written.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            if (text != null)
            {
                System.IO.File.WriteAllText(path, text);
            }
            return path;
        }

        public void Dispose()
        {
            try
            {
                // An IOException, such as a file still held open, is ignored and leaves the folder
                // behind; other exceptions still fail the test.
                Directory.Delete(Path, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
