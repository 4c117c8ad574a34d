/*
 * Holds a case's info, folder path, logo path, case type and scan details, all fixed at
 * construction, plus an Atlas case link that can be set later.
 */
using System.Collections.Generic;
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <inheritdoc cref="ICaseDetails"/>
    public class CaseDetails : ICaseDetails
    {
        /// <inheritdoc />
        public CaseDetails(
            ICaseInfo caseInfo,
            string casePath,
            string caseLogoPath,
            ICaseType caseType,
            IReadOnlyCollection<IScanDetails> scans)
        {
            // No copy of the scans collection is taken; the reference passed in is kept as is.
            CaseInfo = caseInfo;
            CasePath = casePath;
            CaseLogoPath = caseLogoPath;
            CaseType = caseType;
            // AtlasCase is not set here and stays null until assigned.
            Scans = scans;
        }

        /// <inheritdoc />
        public ICaseInfo CaseInfo { get; }

        /// <inheritdoc />
        public string CasePath { get; }

        /// <inheritdoc />
        public string CaseLogoPath { get; }

        /// <inheritdoc />
        public ICaseType CaseType { get; }

        /// <inheritdoc />
        public IReadOnlyCollection<IScanDetails> Scans { get; }

        /// <inheritdoc />
        public Zaldaro.AtlasIntegration.Api.Case AtlasCase { get; set; }
    }
}
