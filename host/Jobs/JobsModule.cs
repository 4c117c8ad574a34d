using System.Collections.Generic;
using Autofac;
using Zaldaro.Engine.Common.Jobs;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Features.AppConfig;
using Zaldaro.Jobs;
using Zaldaro.Manager;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Host.Jobs
{
    /// <summary>
    /// Registers the classes and stand-ins of the case jobs, hash sets and media: the jobs manager with every
    /// registered job factory, the job queue, the case querier and the attachment configuration.
    /// </summary>
    public sealed class JobsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(c => CaseTextIndexJobFactory.FullIndexing()).As<IJobFactory>().SingleInstance();
            builder.Register(c => CaseTextIndexJobFactory.FullTextSearch()).As<IJobFactory>().SingleInstance();
            builder.RegisterType<SourceLocationUpdateJobFactory>().As<IJobFactory>().SingleInstance();
            builder.RegisterType<JobsManager>().As<IJobsManager>().UsingConstructor(typeof(IEnumerable<IJobFactory>)).SingleInstance();
            builder.Register(c => new JobQueueManager(c.Resolve<IJobsManager>(), Optional.None<IJobQueueStatusHandler>()))
                .As<IJobQueueManager>().SingleInstance();
            builder.RegisterType<CaseQuerierFactory>().As<ICaseQuerierFactory>().PreserveExistingDefaults().SingleInstance();
            builder.Register(c => new AttachmentConfigurationFactory(new FeatureManagerFactory().Create()))
                .As<IAttachmentConfigurationFactory>().PreserveExistingDefaults().SingleInstance();
        }
    }
}
