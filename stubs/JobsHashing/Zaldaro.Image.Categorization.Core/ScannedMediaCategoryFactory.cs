// Stand-in for Zaldaro.Image.Categorization.Core.ScannedMediaCategoryFactory, from an assembly that cannot be had here.
// Makes the media category a hit is written with.
using Zaldaro.Manager;

namespace Zaldaro.Image.Categorization.Core
{
    public class ScannedMediaCategoryFactory : IScannedMediaCategoryFactory
    {
        public IScannedMediaCategory Create(string category)
        {
            return new ScannedMediaCategory(category);
        }

        private sealed class ScannedMediaCategory : IScannedMediaCategory
        {
            public ScannedMediaCategory(string category)
            {
                Category = category;
            }

            public string Category { get; }
        }
    }
}
