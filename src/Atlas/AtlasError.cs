namespace Zaldaro.Engine.Common.Atlas
{
    /// <summary>
    /// A strongly-typed error that conveys errors during Atlas Integration operations.
    /// Can have subtypes for different richness or richness requirements
    /// </summary>
    /// <param name="Message">The human readable error message</param>
    public record AtlasError(string Message)
    {
        /// <summary>
        /// Records compare by value, so any AtlasError with this same message equals this shared
        /// instance.
        /// </summary>
        public static AtlasError IntegrationDisabled = new("Atlas integration is disabled");
    }
}
