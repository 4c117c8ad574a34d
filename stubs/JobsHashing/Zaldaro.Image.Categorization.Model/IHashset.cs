// Stand-in for Zaldaro.Image.Categorization.Model.IHashset, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Image.Categorization.Model
{
    public interface IHashset { }
}
