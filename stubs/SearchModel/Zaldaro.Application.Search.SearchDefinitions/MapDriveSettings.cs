// Stand-in for Zaldaro.Application.Search.SearchDefinitions.MapDriveSettings, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Search.SearchDefinitions
{
    /// <summary>Whether the files of mobile searches are mapped (their names and database schemas logged).</summary>
    public class MapDriveSettings
    {
        public bool FileMapping { get; set; }
    }
}
