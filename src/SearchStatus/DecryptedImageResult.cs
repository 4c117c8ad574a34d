using Zaldaro.Common.Interfaces;
using Zaldaro.Contracts;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.SearchStatus
{
    public class DecryptedImageResult : IDecryptedImageSummary
    {
        /// <summary>
        /// Input may be null or empty, and outputPath empty after a failed decryption; only outputPath,
        /// details and type are checked.
        /// </summary>
        public DecryptedImageResult(string input, string outputPath, IReadOnlyCollection<string> details, string type)
        {
            // Contract checks run before any assignment, so a rejected argument leaves no partly
            // built instance.
            Contract.RequireNotNull(outputPath, nameof(outputPath));
            Contract.RequireNotNull(details, nameof(details));
            Contract.RequireNotNullOrEmpty(type, nameof(type));
            
            Input = input;
            OutputPath = outputPath;
            Details = details;
            Type = type;
        }

        public string Input { get; }

        public string OutputPath { get; }

        public IReadOnlyCollection<string> Details { get; }

        public string Type { get; }
    }
}
