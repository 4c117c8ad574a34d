using System;

namespace Zaldaro.Engine.Common.Search
{
    /// <summary>
    /// An exception thrown when reloading a case's content results in modified sources.
    /// </summary>
    public class SourceReloadingException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SourceReloadingException"/> class
        /// </summary>
        /// <param name="message">
        /// The <see cref="Exception.Message"/>
        /// </param>
        public SourceReloadingException(string message)
            : base(message)
        {
        }
    }
}
