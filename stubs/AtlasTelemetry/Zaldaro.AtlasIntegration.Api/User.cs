// Stand-in for Zaldaro.AtlasIntegration.Api.User, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    /// <summary>A server user.</summary>
    public struct User
    {
        public User(int id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }

        public int Id { get; }

        public string DisplayName { get; }
    }
}
