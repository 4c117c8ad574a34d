/*
 * Lists search definition kinds, implicitly numbered from LiveSystem 0 to WindowsMemory 5.
 */
namespace Zaldaro.Engine.Common.SearchDefinitions {
    public enum SearchDefType {
        LiveSystem,
        FilesAndFolders,
        Drive,
        Image,
        Memory,
        WindowsMemory
    }
}
