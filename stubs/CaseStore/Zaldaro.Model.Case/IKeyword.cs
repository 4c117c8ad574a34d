// Stand-in for Zaldaro.Model.Case.IKeyword, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case
{
    public interface IKeyword { }
}
