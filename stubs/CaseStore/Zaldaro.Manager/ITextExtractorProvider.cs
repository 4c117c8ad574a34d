// Stand-in for Zaldaro.Manager.ITextExtractorProvider, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface ITextExtractorProvider { }
}
