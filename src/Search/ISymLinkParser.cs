/*
 * Declares a string-to-string call, ParseSymkLink, over a path.
 */
namespace Zaldaro.Engine.Common.Search
{
	public interface ISymLinkParser
	{
		string ParseSymkLink(string path);
	}
}
