// Stand-in for Zaldaro.Model.Case.IKeyword, from an assembly that cannot be had here.
using System.Collections.Generic;
using Zaldaro.Model.Case.Keywords;

namespace Zaldaro.Model.Case
{
    public interface IKeyword
    {
        string Value { get; }

        bool Regex { get; }

        /// <summary>The keyword list (file) the keyword came from.</summary>
        string Filename { get; }

        IEnumerable<EncodingType> EncodingTypes { get; }
    }
}
