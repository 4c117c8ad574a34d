// Stand-in for Zaldaro.Manager.IScannedHitFragment, from an assembly that cannot be had here.
namespace Zaldaro.Manager
{
    /// <summary>One named value of a hit as it is about to be written.</summary>
    public interface IScannedHitFragment
    {
        string CategoryName { get; }

        object Value { get; }

        /// <summary>The fragment's content, or null.</summary>
        IScannedAttachment CaseAttachment { get; }
    }
}
