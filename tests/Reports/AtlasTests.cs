using System;
using System.IO;
using Autofac;
using Xunit;
using Zaldaro.ApplicationSettings;
using Zaldaro.Engine.Common.Atlas;
using Zaldaro.Engine.Host;
using Zaldaro.Features;
using Zaldaro.Features.AppConfig;

namespace Zaldaro.Engine.Common.Tests.Reports
{
    public class AtlasTests
    {
        private static string NewServerUrl() => "http://127.0.0.1:9/atlas-" + Guid.NewGuid().ToString("N");

        [Fact]
        public void CaseItemEventAndQueriesAgainstTheServer()
        {
            using (var folder = new TempFolder())
            {
                var (exitCode, output) = HostRunner.Run("atlas", NewServerUrl(), "key", folder.Sub("evidence"), "alice", "Fraud", "Homicide");
                Assert.Equal(0, exitCode);
                Assert.Contains("case types: 0 '', 18 'Fraud', 19 'Homicide'", output);
                Assert.Contains("case created: case number CASE-00001", output);
                Assert.Contains("case updated: type 'Homicide'", output);
                Assert.Contains("event: sent (1 on the server)", output);
                Assert.Contains("evidence: ITEM-00001", output);
            }
        }

        [Fact]
        public void WithoutTheFeatureEveryCallSucceedsButGetCase()
        {
            using (var container = HostContainer.Build())
            {
                var factory = container.Resolve<Func<IFeatureManager, IApplicationSettings, IAtlasWrapper>>();
                var settings = new InMemoryApplicationSettings();
                settings.Set(SettingsKey.ATLAS_SERVER_URL, NewServerUrl());
                var atlas = factory(new FileFeatureManager(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))), settings);
                Assert.False(atlas.Enabled);
                Assert.True(atlas.TrySendNotification("t", "d", true, null, null).Result.IsOk);
                Assert.False(atlas.GetCase(new Zaldaro.AtlasIntegration.Api.Case()).Result.IsOk);
            }
        }

        [Fact]
        public void WithoutAServerTheRunGoesThroughTheNoOpWrapper()
        {
            using (var folder = new TempFolder())
            {
                var (exitCode, output) = HostRunner.Run("atlas", "", "key", folder.Sub("evidence"), "alice", "Fraud");
                Assert.Equal(0, exitCode);
                Assert.Contains("enabled: False", output);
                Assert.Contains("case types: " + Environment.NewLine, output);
                Assert.Contains("Could not retrieve case", output);
                Assert.Contains("event: sent (0 on the server)", output);
            }
        }

        [Fact]
        public void ExamHtmlCountsTheHitsOfItsEvidenceAndKeepsEncodedPaths()
        {
            using (var folder = new TempFolder())
            {
                var html = Path.Combine(folder.Path, "exam.html");
                var (exitCode, output) = HostRunner.Run("atlas-exam", NewServerUrl(), "key", folder.Sub("ev\\1"), html,
                    "Chat/Skype/3", "Chat/WhatsApp/1234", "Email/Outlook/2/other evidence", "--privileged=Tag", "--keyword=Legal/attorney");
                Assert.Equal(0, exitCode);
                Assert.Contains("tags AX-", output);
                var text = File.ReadAllText(html);
                Assert.Contains("<h2>ARTIFACTS (1,237)</h2>", text);
                Assert.Contains("<tr><td>WHATSAPP</td><td>1,234</td></tr>", text);
                Assert.DoesNotContain("OUTLOOK", text);
                Assert.Contains("<tr><td>Privileged content keywords tag</td><td>Legal</td></tr>", text);
                // The output folder's backslash comes encoded as &#92; and must reach the HTML as it is.
                Assert.Contains("ev&#92;1</td></tr>", text);
            }
        }
    }
}
