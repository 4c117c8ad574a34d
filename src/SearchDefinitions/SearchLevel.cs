using Zaldaro.Localization;
using Zaldaro.Utilities.Enums;

namespace Zaldaro.Engine.Common.SearchDefinitions {
    /// <summary>
    ///     SearchLevels will be user-specified custom for the volume, Full, Sector, Quick, Unpartitioned, Triage or
    ///     UserSelected (File and Folders only)
    /// </summary>
    public enum SearchLevel {
        /// <summary>
        /// Each level maps to a localized label through its resource key; the keys must stay as
        /// they are because they name entries in EngineStrings.
        /// </summary>
        [LocalizedEnum("IEF_SearchTypePreset_Custom", typeof(EngineStrings))]
        Custom,

        [LocalizedEnum("IEF_SearchTypePreset_Full", typeof(EngineStrings))]
        Full,

        [LocalizedEnum("IEF_SearchTypePreset_Sector", typeof(EngineStrings))]
        Sector,

        [LocalizedEnum("IEF_SearchTypePreset_Quick", typeof(EngineStrings))]
        Quick,

        /// <summary>
        /// The level used for searches of files and folders.
        /// </summary>
        [LocalizedEnum("Files_And_Folders_Label", typeof(EngineStrings))]
        UserSelected,

        /// <summary>
        /// The resource key keeps its spelling, since it has to match the entry in EngineStrings.
        /// </summary>
        [LocalizedEnum("IEF_Unparitioned_Space", typeof(EngineStrings))]
        Unpartitioned,

        [LocalizedEnum("Process_SearchTypePreset_Triage", typeof(EngineStrings))]
        Triage
    }
}
