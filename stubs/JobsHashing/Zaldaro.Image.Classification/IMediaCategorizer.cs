// Stand-in for Zaldaro.Image.Classification.IMediaCategorizer, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Image.Classification
{
    public interface IMediaCategorizer { }
}
