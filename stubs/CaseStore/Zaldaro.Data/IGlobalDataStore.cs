// Stand-in for Zaldaro.Data.IGlobalDataStore, from an assembly that cannot be had here.
// The store of data shared by the cases of a machine; here a second connection to the case database.
namespace Zaldaro.Data
{
    public interface IGlobalDataStore
    {
        void Flush();

        void Close();
    }
}
