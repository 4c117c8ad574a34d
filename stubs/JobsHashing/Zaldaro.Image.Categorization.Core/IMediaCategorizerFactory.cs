// Stand-in for Zaldaro.Image.Categorization.Core.IMediaCategorizerFactory, from an assembly that cannot be had here.
using System.Collections.Generic;
using Zaldaro.Image.Categorization.Model;
using Zaldaro.Image.Classification;

namespace Zaldaro.Image.Categorization.Core
{
    public interface IMediaCategorizerFactory
    {
        IMediaCategorizer Create(IEnumerable<IHashset> enabledHashSets, bool isPhotoDnaEnabled);
    }
}
