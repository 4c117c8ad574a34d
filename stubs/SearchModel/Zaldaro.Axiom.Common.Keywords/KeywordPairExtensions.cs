// Part of the Zaldaro.Axiom.Common.Keywords stand-in: lets "foreach (var (keyword, value) in ...)" walk the
// dictionaries keyed by keyword (net48's KeyValuePair has no Deconstruct).
using System;
using System.Collections.Generic;

namespace Zaldaro.Axiom.Common.Keywords
{
    public static class KeywordPairExtensions
    {
        public static void Deconstruct<TValue>(this KeyValuePair<ITaggableKeyword, TValue> pair, out ITaggableKeyword keyword, out TValue value)
        {
            keyword = pair.Key;
            value = pair.Value;
        }
    }
}
