/*
 * Event data that carries the hash file manager passed at construction and exposes it read-only
 * through TagFileHashImporter.
 */
using System;

using Zaldaro.FileHashing;

namespace Zaldaro.Engine.Common.Search
{
	public sealed class CaseWritingStartedEventArgs : EventArgs
	{
		public CaseWritingStartedEventArgs(IHashFileManager tagFileHashImporter)
		{
			this.TagFileHashImporter = tagFileHashImporter;
		}

		public IHashFileManager TagFileHashImporter { get; }
	}
}
