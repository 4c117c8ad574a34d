// Stand-in for Zaldaro.Engine.Daf.Utilities.IDafPersistenceHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Daf.Utilities
{
    public interface IDafPersistenceHelper { }
}
