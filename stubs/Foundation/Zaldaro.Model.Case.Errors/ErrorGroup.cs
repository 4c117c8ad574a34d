// Stand-in for Zaldaro.Model.Case.Errors.ErrorGroup, from an assembly that cannot be had here.
// A group of related problems: a fixed identifier and a friendly name.
using System;

namespace Zaldaro.Model.Case.Errors
{
    public sealed class ErrorGroup : IEquatable<ErrorGroup>
    {
        public ErrorGroup(Guid id, string friendlyName)
        {
            Id = id;
            FriendlyName = friendlyName ?? throw new ArgumentNullException(nameof(friendlyName));
        }

        public Guid Id { get; }

        public string FriendlyName { get; }

        public bool Equals(ErrorGroup other) => other != null && other.Id == Id;

        public override bool Equals(object obj) => Equals(obj as ErrorGroup);

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => FriendlyName;
    }
}
