// Stand-in for Zaldaro.Application.Ief.Api.Settings.ISourceTree, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Application.Ief.Api.Settings
{
    /// <summary>The sources under one root source, as a tree.</summary>
    public interface ISourceTree
    {
        /// <summary>Every source below the given one, at any depth.</summary>
        IEnumerable<ISource> GetAllUnderlyingChildren(ISource source);

        /// <summary>The names from the root down to the source, joined with the separator.</summary>
        string GetFriendlyPath(ISource source, string separator);
    }
}
