// Stand-in for Zaldaro.Image.Categorization.Manager.IHashListDbManagerFactory, from an assembly that cannot be had here.
namespace Zaldaro.Image.Categorization.Manager
{
    public interface IHashListDbManagerFactory
    {
        IHashListDbManager Create(HashListDbManagerConfiguration configuration);
    }
}
