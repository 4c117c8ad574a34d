// Stand-in for Zaldaro.Io.FileBasedEncryption.Api.EncryptedItemAttribute, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.FileBasedEncryption.Api
{
    /// <summary>
    /// The key of an extra attribute of an encrypted item; equal by name.
    /// </summary>
    public sealed class EncryptedItemAttribute : IEquatable<EncryptedItemAttribute>
    {
        public EncryptedItemAttribute(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        public bool Equals(EncryptedItemAttribute other) => other != null && string.Equals(Name, other.Name, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as EncryptedItemAttribute);

        public override int GetHashCode() => StringComparer.Ordinal.GetHashCode(Name);

        public override string ToString() => Name;
    }
}
