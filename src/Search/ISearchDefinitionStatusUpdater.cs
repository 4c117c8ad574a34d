/*
 * Declares a status broadcaster for search definitions: the three Raise methods match the three
 * events by name, and only RaiseUpdate carries a status string.
 */
using System;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search
{
	public interface ISearchDefinitionStatusUpdater
	{
		event EventHandler<SearchDefinitionStatusUpdateEventArgs> Updated;

		event EventHandler<SearchDefinitionStatusUpdateEventArgs> Started;

		event EventHandler<SearchDefinitionStatusUpdateEventArgs> Done;

		void RaiseUpdate(ISearchDefinition definition, string status);

		void RaiseStarted(ISearchDefinition definition);

		void RaiseDone(ISearchDefinition definition);
	}
}
