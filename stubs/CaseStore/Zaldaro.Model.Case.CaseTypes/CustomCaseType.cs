// Stand-in for Zaldaro.Model.Case.CaseTypes.CustomCaseType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.CaseTypes
{
    /// <summary>A case type defined outside the product (for example on an Atlas server).</summary>
    public class CustomCaseType : ICaseType
    {
        public CustomCaseType(string friendlyName, int value)
        {
            FriendlyName = friendlyName ?? throw new ArgumentNullException(nameof(friendlyName));
            Value = value;
        }

        public int Value { get; }

        public string FriendlyName { get; }

        public override string ToString()
        {
            return FriendlyName;
        }
    }
}
