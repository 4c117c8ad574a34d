using System;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Artifacts.Api.Engine;

namespace Zaldaro.Engine.Common.Sources {
    /// <summary>
    /// Special source abstract child that is used throughout the core
    /// </summary>
    interface ISpecialSource : ISearchableSource, IEquatable<ISearchableSource> {
        /// <summary>
        /// Returns the referencing source that can be used for added sources during artifact processing.
        /// </summary>
        ISource GetSource( ISearchInformation searchInformation );
    }
}
