// Stand-in for Zaldaro.ApplicationSettings.Api.Settings.SimpleFragmentName, from an assembly that cannot be had here.
// A fragment name: its friendly text and its identifier.
using System;

namespace Zaldaro.ApplicationSettings.Api.Settings
{
    public class SimpleFragmentName
    {
        public SimpleFragmentName(string friendlyValue, Guid id)
        {
            FriendlyValue = friendlyValue;
            Id = id;
        }

        public string FriendlyValue { get; }

        public Guid Id { get; }

        public override string ToString() => FriendlyValue + " (" + Id + ")";
    }
}
