// Stand-in for Zaldaro.Axiom.Model.Case.Api.Sources.ISource, from an assembly that cannot be had here.
// A source record: an evidence item, volume, folder, file or other piece a hit can come from.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Axiom.Model.Case.Api.Sources
{
    public interface ISource : IEquatable<ISource>
    {
        SourceTypeId SourceId { get; }

        /// <summary>SourceTypeId.Empty for a root source.</summary>
        SourceTypeId ParentSourceId { get; }

        SourceTypeId RootSourceId { get; }

        string Name { get; }

        SourceType SourceType { get; }

        string Value { get; }

        string FriendlyValue { get; }

        string Location { get; }

        string MD5Hash { get; }

        string SHA1Hash { get; }

        string SHA256Hash { get; }
    }
}
