// Stand-in for Zaldaro.Manager.QueryResult, from an assembly that cannot be had here.
namespace Zaldaro.Manager
{
    /// <summary>The outcome of a case query: its value, or Completed false when it was cancelled.</summary>
    public sealed class QueryResult<T>
    {
        public QueryResult(bool completed, T value)
        {
            Completed = completed;
            Value = value;
        }

        public bool Completed { get; }

        public T Value { get; }
    }
}
