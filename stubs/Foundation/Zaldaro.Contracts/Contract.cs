// Stand-in for Zaldaro.Contracts.Contract, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Contracts
{
    public class Contract { }
}
