/*
 * Declares one call that reads a file's content stream and writes a MIME type for its source
 * through a case source writer.
 */
using System.IO;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.Search.Sources;

namespace Zaldaro.Engine.Common.Search
{
	public interface IMimeTypeRetriever
	{
		void WriteMimeType(Stream fileContentStream, ISource fileSource, ICaseSourceWriter caseSourceWriter);
	}
}
