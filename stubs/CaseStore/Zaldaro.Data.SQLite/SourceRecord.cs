// Stand-in for Zaldaro.Data.SQLite.SourceRecord, from an assembly that cannot be had here.
// A source row.
using System;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Tags;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Manager;
using Zaldaro.Model.Case;

namespace Zaldaro.Data.SQLite
{
    internal sealed class SourceRecord : ISource
    {
        public SourceRecord(SourceTypeId sourceId, SourceTypeId parentSourceId, SourceTypeId rootSourceId, SourceType sourceType, string value, string friendlyValue, string location, string md5Hash, string sha1Hash, string sha256Hash)
        {
            SourceId = sourceId;
            ParentSourceId = parentSourceId;
            RootSourceId = rootSourceId;
            SourceType = sourceType;
            Value = value;
            FriendlyValue = friendlyValue;
            Location = location;
            MD5Hash = md5Hash;
            SHA1Hash = sha1Hash;
            SHA256Hash = sha256Hash;
        }

        public SourceTypeId SourceId { get; }

        public SourceTypeId ParentSourceId { get; }

        public SourceTypeId RootSourceId { get; }

        public SourceType SourceType { get; }

        public string Value { get; }

        public string FriendlyValue { get; }

        public string Location { get; }

        public string MD5Hash { get; }

        public string SHA1Hash { get; }

        public string SHA256Hash { get; }

        public string Name => FriendlyValue;

        public bool Equals(ISource other) => other != null && other.SourceId == SourceId;

        public override bool Equals(object obj) => Equals(obj as ISource);

        public override int GetHashCode() => SourceId.GetHashCode();
    }
}
