// Stand-in for Zaldaro.Image.Categorization.Model.Hashset, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Image.Categorization.Model
{
    public class Hashset : IHashset
    {
        public Hashset(Guid id, string name, string category, bool enabled)
        {
            Id = id;
            Name = name;
            Category = category;
            Enabled = enabled;
        }

        public Guid Id { get; }

        public string Name { get; }

        public string Category { get; }

        public bool Enabled { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
