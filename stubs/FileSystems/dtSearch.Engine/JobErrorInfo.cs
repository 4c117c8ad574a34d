// Stand-in for dtSearch.Engine.JobErrorInfo, from an assembly that cannot be had here.
// The errors a job met, by index.
using System.Collections.Generic;

namespace dtSearch.Engine
{
    public class JobErrorInfo
    {
        private readonly List<string> _messages = new List<string>();

        public int Count => _messages.Count;

        public string Message(int index)
        {
            return index >= 0 && index < _messages.Count ? _messages[index] : string.Empty;
        }

        internal void Add(string message)
        {
            _messages.Add(message);
        }

        internal void Clear()
        {
            _messages.Clear();
        }
    }
}
