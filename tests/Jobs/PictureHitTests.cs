using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using Xunit;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Image.Categorization.Model;

namespace Zaldaro.Engine.Common.Tests.Jobs
{
    public class PictureHitTests
    {
        private static string MakePicture(string path, int width, int height, Color color)
        {
            using (var bitmap = new Bitmap(width, height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(color);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void PictureHitsGetAScaledThumbnailAndOtherContentNone()
        {
            using (var temp = new TempFolder())
            {
                var picture = MakePicture(temp.Combine("wide.png"), 640, 480, Color.Red);
                var text = temp.Combine("note.png");
                File.WriteAllText(text, "not a picture");
                var (exitCode, output) = HostRunner.Run("thumbnails", temp.Combine("case"), picture, text);
                Assert.Equal(1, exitCode);
                Assert.Contains(picture + ": thumbnail image/png 256x192", output);
                Assert.Contains(text + ": no thumbnail", output);
            }
        }

        [Fact]
        public void PictureHitsAreFiledUnderTheCategoryOfTheEnabledHashSetThatHoldsTheirHash()
        {
            using (var temp = new TempFolder())
            {
                var known = MakePicture(temp.Combine("known.png"), 64, 64, Color.Red);
                var disabledOnly = MakePicture(temp.Combine("other.png"), 64, 64, Color.Blue);
                var database = temp.Combine("HashList.db");
                using (var manager = new HashListDbManager(new HashListDbManagerConfiguration(database)))
                {
                    manager.UpgradeDatabaseToCurrentVersion();
                    var enabled = new Hashset(Guid.NewGuid(), "Known pictures", "Category 1", true);
                    var disabled = new Hashset(Guid.NewGuid(), "Switched off", "Category 2", false);
                    manager.AddHashSet(enabled);
                    manager.AddHashSet(disabled);
                    manager.AddHashes(enabled.Id, new[] { Md5(known) });
                    manager.AddHashes(disabled.Id, new[] { Md5(disabledOnly) });
                }

                var (exitCode, output) = HostRunner.Run("categorize", temp.Combine("case"), database, known, disabledOnly);
                Assert.Equal(0, exitCode);
                Assert.Contains("1 enabled hash set(s): Known pictures", output);
                Assert.Contains(known + ": category Category 1", output);
                Assert.Contains(disabledOnly + ": no category", output);
            }
        }

        private static string Md5(string path)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(path)));
            }
        }
    }
}
