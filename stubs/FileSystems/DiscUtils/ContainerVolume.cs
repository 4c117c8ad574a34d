// Stand-in for DiscUtils.ContainerVolume, from an assembly that cannot be had here.
namespace DiscUtils
{
    public sealed class ContainerVolume
    {
        public ContainerVolume(string identifier, string friendlyName, string reasonNotSearchable)
        {
            Identifier = identifier;
            FriendlyName = friendlyName;
            ReasonNotSearchable = reasonNotSearchable == null ? null : new NotSearchableReason(reasonNotSearchable);
        }

        public string Identifier { get; }

        public string FriendlyName { get; }

        /// <summary>Null when the volume can be searched.</summary>
        public NotSearchableReason ReasonNotSearchable { get; }
    }

    public sealed class NotSearchableReason
    {
        public NotSearchableReason(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
