using System;
using System.IO;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.Searching
{
    /// <summary>
    /// A temporary evidence folder with planted e-mail addresses (a.txt: two, sub/b.log: one, d.pdf: one behind a PDF
    /// header, c.txt: none) and a case folder beside it.
    /// </summary>
    internal sealed class Evidence : IDisposable
    {
        public Evidence()
        {
            Root = Path.Combine(Path.GetTempPath(), "searching-" + Guid.NewGuid().ToString("N"));
            Folder = Path.Combine(Root, "ev");
            Directory.CreateDirectory(Path.Combine(Folder, "sub"));
            File.WriteAllText(Path.Combine(Folder, "a.txt"), "contact alice@example.com or bob@example.org\n");
            File.WriteAllText(Path.Combine(Folder, "sub", "b.log"), "x carol@test.net y\n");
            File.WriteAllText(Path.Combine(Folder, "c.txt"), "nothing here\n");
            File.WriteAllText(Path.Combine(Folder, "d.pdf"), "%PDF-1.4 contact dave@pdf.example\n");
        }

        public string Root { get; }

        public string Folder { get; }

        public string Case(string name = "case") => Path.Combine(Root, name);

        /// <summary>A raw disk image (MBR, one FAT volume) of the evidence folder, made by the imager stand-in.</summary>
        public string Image()
        {
            return new Zaldaro.Imager.Imaging.RawImagingRunner()
                .WriteImage(new Zaldaro.Imager.Devices.LocalDevice(Folder), Path.Combine(Root, "image"), "ev", System.Threading.CancellationToken.None)[0].Path;
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>The searching jobs share the process-wide search status, so their tests run one after another.</summary>
    [CollectionDefinition("Searching", DisableParallelization = true)]
    public sealed class SearchingCollection
    {
    }
}
