/*
 * Declares a factory that produces IMachineInfo instances.
 */
namespace Zaldaro.Engine.Common.Utilities {
    public interface IMachineInfoFactory {
        IMachineInfo Create();
    }
}
