using System;
using System.Collections.Generic;
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <summary>
    /// Case data shared by every scan in the case.
    /// </summary>
    public interface ICaseDetails
    {
        /// <summary>
        /// Reference to the case meta-data
        /// </summary>
        ICaseInfo CaseInfo { get; }

        /// <summary>
        /// Reference to the fully qualified path to the case
        /// </summary>
        string CasePath { get; }

        /// <summary>
        /// Fully qualified path to a case logo
        /// </summary>
        string CaseLogoPath { get; }

        /// <summary>
        /// Type of case a case is categorized as
        /// </summary>
        ICaseType CaseType { get; }

         /// <summary>
        /// Scans that have to be performed for the given case
        /// </summary>
        IReadOnlyCollection<IScanDetails> Scans { get; }

        /// <summary>
        ///  Atlas Cloud support case information
        /// </summary>
        Zaldaro.AtlasIntegration.Api.Case AtlasCase { get; set; }
    }
}
