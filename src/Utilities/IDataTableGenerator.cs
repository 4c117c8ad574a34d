using System.Data;
using System.Collections.Generic;
using Zaldaro.Volatility.Models;


namespace Zaldaro.Engine.Common.Utilities {
    /// <summary>
    /// A class to create <see cref="DataTable"/> types form
    /// Zaldaro.Engine entities.
    /// </summary>
    public interface IDataTableGenerator {
        /// <summary>
        /// Builds one table from the given memory profiles. An empty collection is passed straight
        /// through to the generator.
        /// </summary>
        DataTable GenerateFromMemoryProfiles( IReadOnlyCollection<IMemoryProfile> memoryProfiles );
    }    
}
