// Stand-in for Zaldaro.Image.Categorization.Manager.HashListDbManagerFactory, from an assembly that cannot be had here.
namespace Zaldaro.Image.Categorization.Manager
{
    public class HashListDbManagerFactory : IHashListDbManagerFactory
    {
        public IHashListDbManager Create(HashListDbManagerConfiguration configuration)
        {
            return new HashListDbManager(configuration);
        }
    }
}
