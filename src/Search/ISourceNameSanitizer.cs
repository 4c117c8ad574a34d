namespace Zaldaro.Engine.Common.Search
{
	/// <summary>
	/// Cleans up source names for sanitizing.
	/// Final Source names that have zaldaro application/filesystem magic applied to take out app mumbo jumbo,
	/// make them more consistent from acq to acq, and clean up look overall for final product.
	/// </summary>
	public interface ISourceNameSanitizer
	{
		/// <summary>
		/// Cleans up a source name so it looks the same from one acquisition to the next.
		/// </summary>
		string Sanitize(string name);
	}
}
