namespace Zaldaro.Engine.Common.Search.Legacy.Model
{
    using System;
    using Zaldaro.Application.Ief.Api.Search;
    using Zaldaro.Axiom.Model.Case.Api.Sources;
    using Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces;
    using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

    /// <summary>
    /// A simple in-memory version of <see cref="ISource"/>. It doesn't have the necessary source type
    /// tables to satisfy normal engine operation, but should be available for some basic use.
    /// </summary>
    public class LegacySource :
        ISource
    {
        /// <summary>
        /// The id is new for each instance, so two sources built from the same path are never
        /// equal.
        /// </summary>
        private readonly SourceTypeId _sourceId;
        private readonly string _name;
        private readonly SourceType _sourceType;
        private readonly string _location;
        private readonly string _evidenceNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacySource"/>.
        /// </summary>
        /// <param name="typeIdFactory">An <see cref="ITypeIdFactory"/> to generate source ids.</param>
        /// <param name="searchInfo">Specifies a <see cref="ISearchInformation"/> that represents search information such as path name.</param>
        /// <param name="path">Specifies the path to a file.</param>
        /// <param name="evidenceNumber">Specifies the evidence number for this source.</param>
        /// <param name="sourceType">Specifies the type of target.</param>
        /// <param name="md5Hash">Specifies the md5 hash.</param>
        public LegacySource(
            ITypeIdFactory typeIdFactory,
            ISearchInformation searchInfo,
            string path,
            string evidenceNumber,
            SourceType sourceType,
            string md5Hash = null)
        {
            // The evidence number is stored but no member of this class exposes it.
            _evidenceNumber = evidenceNumber;
            _sourceType = sourceType;
            // A fresh random Guid is wrapped by the factory. A null typeIdFactory throws here.
            _sourceId = typeIdFactory.Create<SourceTypeId>(Guid.NewGuid());
            _location = path;
            // Name comes from searchInfo's formatting of the path, while Value, FriendlyValue and
            // Location all return the raw path.
            _name = searchInfo.FormatSourceString(path);
            // Only MD5 can be supplied; SHA1Hash and SHA256Hash always return null.
            MD5Hash = md5Hash;
        }

        /// <summary>
        /// Gets the root source id for this source.
        /// </summary>
        public SourceTypeId RootSourceId { get; private set; }

        /// <summary>
        /// Gets the parent source id for this source.
        /// </summary>
        public SourceTypeId ParentSourceId { get; private set; }

        /// <summary>
        /// Gets the source id.
        /// </summary>
        public SourceTypeId SourceId => _sourceId;

        /// <summary>
        /// Gets the name of the source.
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// Gets the type of source.
        /// </summary>
        public SourceType SourceType => _sourceType;

        /// <summary>
        /// Gets the value associated with source. The meaning of this value may differ based upon source type.
        /// </summary>
        public string Value => _location;

        /// <summary>
        /// Gets the friendly value associated with the source. The meaning of this value may differ based upon source type.
        /// </summary>
        public string FriendlyValue => _location;

        /// <summary>
        /// Gets the location of this source.
        /// </summary>
        public string Location => _location;

        /// <summary>
        /// Gets the MD5 hash of the file (if available).
        /// </summary>
        public string MD5Hash { get; }

        /// <summary>
        /// Gets the SHA1 hash of the file (if available).
        /// </summary>
        public string SHA1Hash => null;

        /// <summary>
        /// Gets the SHA256 hash of the file (if available).
        /// </summary>
        public string SHA256Hash => null;

        /// <summary>
        /// Determines if two <see cref="ISource"/> objects are equal.
        /// </summary>
        /// <param name="other">The second <see cref="ISource"/> to test.</param>
        /// <returns>true if they are equal, false otherwise.</returns>
        public bool Equals(ISource other)
        {
            // Equality uses only the generated source id; a null argument throws.
            return _sourceId == other.SourceId;
        }
    }
}
