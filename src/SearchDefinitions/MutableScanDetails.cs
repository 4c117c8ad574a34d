namespace Zaldaro.Engine.Common.SearchDefinitions
{
    using Zaldaro.Axiom.Model.Case.Api.Scan;
    using Zaldaro.Model.Case;

    /// <summary>
    /// Details about a scan.
    /// </summary>
    public sealed class MutableScanDetails : IMutableScanDetails, IScanDetails
    {
        /// <summary>
        /// Constructor for a new instance of <see cref="MutableScanDetails"/> class.
        /// </summary>
        /// <param name="scan"> The <see cref="IScan"/> for this new instance.</param>
        /// <param name="user"> The <see cref="IUserInfo"/> user for this new instance.</param>
        /// <param name="scanDefinition"> The <see cref="IScanDefinition"/> for this new instance.</param>
        /// <param name="scanIndex"> The index for this new instance.</param>
        /// <param name="showAtlasUserFields">Flag to indicate if the AtlasUserFields should be Shown.</param>
        /// <param name="atlasUserID">The ID for the selected Atlas User.</param>
        public MutableScanDetails(IMutableScan scan, IUserInfo user, IScanDefinition scanDefinition, int scanIndex, bool showAtlasUserFields, int atlasUserID)
        {
            // Values are stored as given, with no null checks. Description is not a constructor
            // argument, so it stays null until set. ScanIndex, ScanDefinition and User are fixed
            // here, while Scan, AtlasUserID and ShowAtlasUserFields can change later. The
            // constructor requires an IMutableScan, but the Scan setter accepts any IScan.
            this.ScanDefinition = scanDefinition;
            this.ScanIndex = scanIndex;
            this.Scan = scan;
            this.User = user;
            this.ShowAtlasUserFields = showAtlasUserFields;
            this.AtlasUserID = atlasUserID;
        }

        /// <inheritdoc cref="IScanDetails.ScanIndex" />
        public int ScanIndex { get; }
        
        /// <inheritdoc cref="IScanDetails.ScanDefinition" />
        public IScanDefinition ScanDefinition { get; }

        /// <inheritdoc cref="IScanDetails.Scan" />
        public IScan Scan { get; set; }

        /// <inheritdoc cref="IScanDetails.User" />
        public IUserInfo User { get; }

        /// <inheritdoc cref="IScanDetails.AtlasUserID" />
        public int AtlasUserID { get; set; }

        /// <summary>
        /// Gets or sets the description of the scan for display purposes. This text may also be displayed in the mobile module's scan folder.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the AtlasUserField controls should be shown.
        /// </summary>
        public bool ShowAtlasUserFields { get; set; }
    }
}
