/*
 * Declares one setup call that takes a logger and a cascading settings manager and returns a tuple
 * pairing file hash list options with a hash database helper.
 */
using System;
using Zaldaro.Application.Search.Hashing.Files;
using Zaldaro.Engine.Common.Settings;
using Zaldaro.Analytics;
using Zaldaro.FileHashing.Model;
using Zaldaro.Logging;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.Search
{
	public interface IScanInitializer
	{
		Tuple<FileHashListOptions, FileHashing.IHashDbHelper> SetupFileHashingOptions(ILogger logger, ICascadingSettingsManager settingsManager);
	}
}
