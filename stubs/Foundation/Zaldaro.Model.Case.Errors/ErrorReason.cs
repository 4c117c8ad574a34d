// Stand-in for Zaldaro.Model.Case.Errors.ErrorReason, from an assembly that cannot be had here.
// Why a problem happened: a fixed identifier and a friendly text, which may hold {0}-style placeholders that the
// problem's formatting parameters fill in.
using System;

namespace Zaldaro.Model.Case.Errors
{
    public sealed class ErrorReason : IEquatable<ErrorReason>
    {
        public ErrorReason(Guid id, string friendlyReason)
        {
            Id = id;
            FriendlyReason = friendlyReason ?? throw new ArgumentNullException(nameof(friendlyReason));
        }

        public Guid Id { get; }

        public string FriendlyReason { get; }

        public bool Equals(ErrorReason other) => other != null && other.Id == Id;

        public override bool Equals(object obj) => Equals(obj as ErrorReason);

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => FriendlyReason;
    }
}
