using System.IO;
using DiscUtils.DotNetWrapper;
using Xunit;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchDefinitions.Backlogging;

namespace Zaldaro.Engine.Common.Tests.CaseStore
{
    public class NestedContainerManagerTests
    {
        [Fact]
        public void DetectsOnlyTheContainersTheDefinitionSearches()
        {
            using (var folder = new CaseFolder())
            {
                // x.zip holds only six bytes, so the expected Zip result cannot depend on a
                // complete archive.
                File.WriteAllBytes(Path.Combine(folder.Evidence, "x.zip"), new byte[] { 0x50, 0x4B, 0x03, 0x04, 0, 0 });
                var file = new NativeFileSystem(folder.Evidence).GetFile("x.zip");
                var manager = new NestedContainerManager();

                // Zip is reported only because the definition's backlog items include embedded
                // containers.
                Assert.Equal(BacklogItem.Zip, manager.Detect(file, new SearchDefinition { BacklogItems = BacklogItem.EmbeddedContainers }, null, folder.Root));
                // The same file gives None when the definition asks only for mobile backups.
                Assert.Equal(BacklogItem.None, manager.Detect(file, new SearchDefinition { BacklogItems = BacklogItem.MobileBackups }, null, folder.Root));
                // A non-container file gives None even when embedded containers are searched.
                Assert.Equal(BacklogItem.None, manager.Detect(new NativeFileSystem(folder.Evidence).GetFile("b.pdf"),
                    new SearchDefinition { BacklogItems = BacklogItem.EmbeddedContainers }, null, folder.Root));
            }
        }
    }
}
