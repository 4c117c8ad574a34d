using System;
using System.IO;
using System.Linq;
using DiscUtils.DotNetWrapper;
using Xunit;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Common.Tests.Searching
{
    public class SearchingRuleTests
    {
        /// <summary>
        /// Memory definitions register for memory-backed imaging. Image definitions go to imaging
        /// only with file slack and no backlog item, to mounting for a file-slack backlog item, and
        /// to non-mounting for a zip.
        /// </summary>
        [Theory]
        [InlineData(SearchDefType.Memory, BacklogItem.Zip, false, "RunOnMemoryBackedImaging")]
        [InlineData(SearchDefType.Image, BacklogItem.None, true, "RunOnImaging")]
        [InlineData(SearchDefType.Image, BacklogItem.FileSlack, false, "RunOnMounting")]
        [InlineData(SearchDefType.Image, BacklogItem.Zip, false, "RunOnNonMounting")]
        public void HunterRegistrationTypeFollowsDefinitionKindBacklogItemAndFileSlack(SearchDefType kind, BacklogItem backlogItem, bool fileSlack, string expected)
        {
            // The parent is always an Image definition, so only the child's kind, backlog item and
            // file-slack flag vary between cases.
            var parent = new SearchDefinition(new LocationInfo(), new SearchType[0], SearchDefType.Image);
            var definition = SearchDefinition.ForRootBacklogItem(new LocationInfo(), new SearchType[0], kind, "parent", parent, backlogItem, null);
            // Set after construction, so the registration type is read from the finished
            // definition.
            definition.FileSlack = fileSlack;
            Assert.Equal(expected, HunterSearchManager.GetRegistrationType(definition).ToString());
        }

        [Fact]
        public void HitsOfOneArtifactWithoutHunterTypeShareOneCount()
        {
            var hits = new ArtifactHits();
            var artifact = new EmailAddressArtifact();
            // Both hits use the same artifact instance and no hunter type, so they must fall into
            // one entry keyed by the artifact's type, counting one parsed and one carved.
            hits.AddOrUpdate(null, HitType.Parsed, null, "rule-evidence", "Windows", artifact);
            hits.AddOrUpdate(null, HitType.Carved, null, "rule-evidence", "Windows", artifact);
            var results = hits.Hits.Single().Value.Single().Value.ArtifactResults;
            var counts = Assert.Single(results);
            Assert.Equal(typeof(EmailAddressArtifact), counts.Key);
            Assert.Equal(1u, counts.Value.Parsed);
            Assert.Equal(1u, counts.Value.Carved);
        }

        [Fact]
        public void CarvedWorkItemGivesItsBufferBackToThePool()
        {
            var pool = new Zaldaro.Engine.Common.Multithreading.BufferPool(1, 16);
            byte[] buffer = pool.Get();
            // The stream reads the pooled array itself, so the work item scans the same bytes it
            // must later give back.
            var info = new Zaldaro.Application.Search.SearchDefinitions.SearchInformation(Zaldaro.Axiom.Model.Case.Api.Sources.SourceType.File, null,
                new Zaldaro.Application.Ief.Api.Search.ScanInformation<Zaldaro.Axiom.Model.Case.Api.Sources.ISource>(s => s.SourceId)) { Stream = new MemoryStream(buffer) };
            var item = new Zaldaro.Engine.Common.Multithreading.CarvedWorkItem(info.Stream, buffer, 0, null, info, pool, 0, buffer.Length,
                new Zaldaro.Engine.Profiling.ExecutionStopwatchFactory(), null, new Zaldaro.Artifacts.Api.Metadata.Ids.HuntStatusId[0]);
            // An all-zero buffer is not carved; the work item still ends by cleaning up.
            item.DoWork(null, null, null, null, null);
            // Getting the very same array back shows that DoWork returned it to the pool.
            Assert.Same(buffer, pool.Get());
        }
    }
}
