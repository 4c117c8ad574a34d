// Stand-in for Zaldaro.Image.Classification.IMediaCategorizer, from an assembly that cannot be had here.
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Image.Categorization.Hits.New.HashProviders;

namespace Zaldaro.Image.Classification
{
    public interface IMediaCategorizer
    {
        bool IsCategorizable(IHitHashProvider hashProvider);

        Task<IMediaCategorization> GetCategorization(string hitId, IHitHashProvider hashProvider, CancellationToken cancellationToken);
    }
}
