/*
 * Declares read-only scan details: the definition, scan, user, AtlasUserID, description and scan
 * index.
 */
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Common.SearchDefinitions {
    public interface IScanDetails {
        IScanDefinition ScanDefinition { get; }
        IScan Scan { get; }
        IUserInfo User { get; }
        int AtlasUserID { get; }
        string Description { get; }
        int ScanIndex { get; }
    }
}
