using System;
using Autofac;
using Zaldaro.Analytics;
using Zaldaro.ApplicationSettings;
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Axiom.Common.Features;
using Zaldaro.Engine.Common.Atlas;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Features;
using Zaldaro.Features.AppConfig;
using Zaldaro.Logging;
using Zaldaro.Utilities;

namespace Zaldaro.Engine.Host.Reports
{
    /// <summary>
    /// Registers the classes and stand-ins of the report, telemetry, machine and Atlas jobs.
    /// </summary>
    public sealed class ReportsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(c => new TextSummaryWriter(new AxiomModeProvider(false), new FeatureManagerFactory().Create(), new VersionHelper()))
                .AsSelf();
            builder.Register(c => new XmlSummaryWriter(new AxiomModeProvider(false), new FeatureManagerFactory().Create(), new VersionHelper()))
                .AsSelf();
            builder.Register(c => new MachineInfoFactory(CliLogger.Instance)).As<IMachineInfoFactory>();
            builder.RegisterType<WmiWrapper>().As<IWmiWrapper>();
            builder.Register(c => new ScanCompleteNotesFactory()).As<IScanCompleteNotesFactory>();
            // The Atlas wrapper is made for one run with the feature manager and settings its caller chooses; where no
            // Atlas server is set up (no server URL), the run gets the wrapper that does nothing.
            builder.Register<Func<IFeatureManager, IApplicationSettings, IAtlasWrapper>>(c =>
            {
                var machineInfoFactory = c.Resolve<IMachineInfoFactory>();
                return (features, settings) => string.IsNullOrEmpty(settings.Get<string>(SettingsKey.ATLAS_SERVER_URL)) ? new NoOpAtlasWrapper() : (IAtlasWrapper)new AtlasWrapper(CliLogger.Instance, features, new AtlasIntegrationBuilder(), settings,
                    new TelemetryLogManager(), AtlasExamBuilder.Create, machineInfoFactory.Create(), new VersionHelper());
            });
        }
    }
}
