// Stand-in for Zaldaro.Engine.Artifacts.Options.OptionsManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Artifacts.Options
{
    public class OptionsManager
    {
        public class OptionsManagerSerializer { }

        public class LegacyOptionsManagerSerializer { }
    }
}
