// Stand-in for DiscUtils.Ufd.IUfdParser, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Ufd
{
    public interface IUfdParser { }
}
