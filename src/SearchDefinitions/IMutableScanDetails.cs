/*
 * Declares writable scan details. It re-declares IScanDetails members and adds setters for Scan,
 * AtlasUserID and Description, plus a ShowAtlasUserFields flag.
 */
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Common.SearchDefinitions {
    public interface IMutableScanDetails : IScanDetails {
        new IScanDefinition ScanDefinition { get; }
        new IScan Scan { get; set; }
        new IUserInfo User { get; }
        int AtlasUserID { get; set; }
        string Description { get; set; }
        new int ScanIndex { get; }
        bool ShowAtlasUserFields { get; set; }
    }
}
