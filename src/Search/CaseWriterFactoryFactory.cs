/*
 * Builds a CaseWriterFactory from the scan's dependencies, reading one flag from application
 * settings and passing everything else through unchanged. The two Create overloads differ only in
 * the database name: the longer one takes it from the caller, and the shorter one fixes it to
 * "Case.mfdb".
 */
using System.Collections.Generic;

using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchDefinitions.Backlogging;
using Zaldaro.FileHashing;
using Zaldaro.Logging;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Common.Search
{
	public sealed class CaseWriterFactoryFactory : ICaseWriterFactoryFactory
	{
		public ICaseWriterFactory Create(
				ILogger logger, 
				IScanDefinition scanDefinition, 
				IApplicationConfiguration configuration, 
				IScanContext context,
				IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator,
				IHashDbHelper hashDbHelper,
				IEnumerable<IOnArtifactHitFoundActionFactory> onHitFoundActionFactories,
				INestedContainerManager nestedContainerManager,
				int preferredNumberOfThreads,
				IScanStateManager scanStateManager,
				System.Threading.CancellationToken cancellationToken,
				string databaseName)
		{
			// The flag defaults to true when ApplicationSettings is null, because the
			// null-conditional makes the whole expression null and ?? then supplies true. When
			// settings exist, whatever Get<bool> returns is used as is.
			var caseWriteToDestAllocatedOnDisk = configuration.ApplicationSettings?
					.Get<bool>(Zaldaro.ApplicationSettings.SettingsKey.CaseWriteToDestAllocatedOnDisk)
					?? true;
			return new CaseWriterFactory(
				logger,
				scanDefinition,
				configuration,
				context,
				scanPlatformTranslator,
				hashDbHelper,
				onHitFoundActionFactories,
				nestedContainerManager,
				preferredNumberOfThreads,
				scanStateManager,
				caseWriteToDestAllocatedOnDisk,
				cancellationToken,
				databaseName);
		}
		/// <summary>
		/// Overload for callers with no database name. It repeats the settings lookup instead of
		/// calling the other Create, so a change to the flag's key or default must be made in both
		/// places.
		/// </summary>
		public ICaseWriterFactory Create(
				ILogger logger, 
				IScanDefinition scanDefinition, 
				IApplicationConfiguration configuration, 
				IScanContext context,
				IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator,
				IHashDbHelper hashDbHelper,
				IEnumerable<IOnArtifactHitFoundActionFactory> onHitFoundActionFactories,
				INestedContainerManager nestedContainerManager,
				int preferredNumberOfThreads,
				IScanStateManager scanStateManager,
				System.Threading.CancellationToken cancellationToken)
		{
			var caseWriteToDestAllocatedOnDisk = configuration.ApplicationSettings?
					.Get<bool>(Zaldaro.ApplicationSettings.SettingsKey.CaseWriteToDestAllocatedOnDisk)
					?? true;
			// The last argument is the fixed database name used whenever the caller gives none, so
			// changing the default file name means editing this literal.
			return new CaseWriterFactory(
				logger,
				scanDefinition,
				configuration,
				context,
				scanPlatformTranslator,
				hashDbHelper,
				onHitFoundActionFactories,
				nestedContainerManager,
				preferredNumberOfThreads,
				scanStateManager,
				caseWriteToDestAllocatedOnDisk,
				cancellationToken,
				"Case.mfdb");
		}
	}
}
