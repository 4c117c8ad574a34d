// Stand-in for Zaldaro.Manager.IScanManager, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public interface IScanManager
    {
        IScan CreateScan(ICaseInfo caseInfo, IProductConfig productConfig, string name, DateTime start, ScanStatus status, IUserInfo scannedBy);

        IScan StartScan(IScan scan, DateTime start);

        IScan EndScanWithStatus(IScan scan, DateTime end, ScanStatus status);

        IEnumerable<IScan> GetScansForCase(ICaseInfo caseInfo);

        IEnumerable<IScan> GetAllScansForEvidence(ISourceEvidence sourceEvidence);

        void AddScanAttribute(IScan scan, string name, string value);

        /// <summary>The scan's attribute of that name, or null.</summary>
        IScanAttribute GetScanAttribute(IScan scan, string name);

        void UpdateScanAttribute(IScanAttribute attribute, string value);
    }
}
