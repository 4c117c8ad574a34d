namespace Zaldaro.Engine.Common.SearchDefinitions
{
    using Zaldaro.Axiom.Model.Case.Api.Scan;
    using Zaldaro.Model.Case;

    /// <summary>
    /// Details about a scan.
    /// </summary>
    public sealed class ReadOnlyScanDetails : IScanDetails
    {
        /// <summary>
        /// Constructor for a new instance of <see cref="ReadOnlyScanDetails"/> class.
        /// </summary>
        /// <param name="scan"> The <see cref="IScan"/> for this new instance.</param>
        /// <param name="user"> The <see cref="IUserInfo"/> user for this new instance.</param>
        /// <param name="scanDefinition"> The <see cref="IScanDefinition"/> for this new instance.</param>
        /// <param name="description">Scan description.</param>
        /// <param name="scanIndex"> The index for this new instance.</param>
        /// <param name="atlasUserID">The ID of the selected atlas user.</param>
        public ReadOnlyScanDetails(IScan scan, IUserInfo user, IScanDefinition scanDefinition, string description, int scanIndex, int atlasUserID)
        {
            // All properties are get-only, so every value is fixed here and a change needs a new
            // instance. No argument is checked, so null values pass straight through. Unlike the
            // mutable variant, there is no ShowAtlasUserFields flag.
            this.ScanDefinition = scanDefinition;
            this.Scan = scan;
            this.User = user;
            this.Description = description;
            this.ScanIndex = scanIndex;
            this.AtlasUserID = atlasUserID;
        }

        /// <inheritdoc cref="IScanDetails.ScanIndex" />
        public int ScanIndex { get; }

        /// <inheritdoc cref="IScanDetails.ScanDefinition" />
        public IScanDefinition ScanDefinition { get; }

        /// <inheritdoc cref="IScanDetails.Scan" />
        public IScan Scan { get; }

        /// <inheritdoc cref="IScanDetails.User" />
        public IUserInfo User { get; }

        /// <inheritdoc cref="IScanDetails.AtlasUserID" />
        public int AtlasUserID { get; }

        /// <summary>
        /// Gets the description of the scan for display purposes. This text may also be displayed in the mobile module's scan folder.
        /// </summary>
        public string Description { get; }
    }
}
