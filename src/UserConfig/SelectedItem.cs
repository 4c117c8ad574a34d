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
    }
}
