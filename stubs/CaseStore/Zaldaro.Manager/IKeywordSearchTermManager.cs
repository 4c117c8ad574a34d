// Stand-in for Zaldaro.Manager.IKeywordSearchTermManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IKeywordSearchTermManager { }
}
