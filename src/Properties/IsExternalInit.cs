namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Lets the compiler emit init accessors (the one record, AtlasError) on net48, whose library lacks this type.
    /// </summary>
    internal static class IsExternalInit
    {
    }
}
