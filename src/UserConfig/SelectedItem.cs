using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Engine.Common.UserConfig
{
    /// <summary>
    /// One selected artifact tag on one platform. Both values are fixed at construction.
    /// </summary>
    internal class SelectedItem
    {
        internal SelectedItem(Platform platform, string tag)
        {
            Platform = platform;
            Tag = tag;
        }

        internal Platform Platform { get; private set; }

        internal string Tag { get; private set; }

        // Equal by platform and tag, so that merging two selections keeps each artifact once.
        public override bool Equals(object obj) => obj is SelectedItem other && Platform == other.Platform && Tag == other.Tag;

        public override int GetHashCode() => Platform.GetHashCode() ^ (Tag?.GetHashCode() ?? 0);
    }
}
