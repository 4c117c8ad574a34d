/*
 * Declares read-only scan context: when the scan started and its output folder.
 */
using System;

namespace Zaldaro.Engine.Common.Search
{
	public interface IScanContext
	{
		DateTime StartTime { get; }

		string OutputFolder { get; }
	}
}
