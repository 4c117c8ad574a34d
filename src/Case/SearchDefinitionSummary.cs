/*
 * Data holder for one search definition's source, evidence number, keychain path, search types and
 * memory profiles.
 */
using System.Collections.Generic;
using Zaldaro.Volatility.Models;

namespace Zaldaro.Engine.Common.Case
{
	public class SearchDefinitionSummary : ISearchDefinitionSummary
	{
		public string Source { get; set; }
		public string EvidenceNumber { get; set; }
		public string KeychainPath { get; set; }

		/// <summary>
		/// Get-only and initially empty; callers add to it.
		/// </summary>
		public IList<string> SearchTypes { get; } = new List<string>();
		public IMemoryProfile SelectedMemoryProfile { get; set; }
		public IReadOnlyCollection<IMemoryProfile> AllMemoryProfiles { get; set; }
	}
}
