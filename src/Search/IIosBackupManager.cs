/*
 * Declares a void call that takes encrypted search definitions and a mutable List of search
 * definitions to generate into.
 */
using System.Collections.Generic;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search
{
	public interface IIosBackupManager
	{
		void GenerateOriginalIosBackupSearchDefinitions(IEnumerable<ISearchDefinition> encryptedSearchDefinitions, List<ISearchDefinition> searchDefinitions);
	}
}
