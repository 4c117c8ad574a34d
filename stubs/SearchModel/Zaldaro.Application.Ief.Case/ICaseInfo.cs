// Stand-in for Zaldaro.Application.Ief.Case.ICaseInfo, from an assembly that cannot be had here.
using System;
using Zaldaro.Model.Case.CaseTypes;

namespace Zaldaro.Application.Ief.Case
{
    /// <summary>The case details the user entered for a scan.</summary>
    public interface ICaseInfo
    {
        string CaseNumber { get; set; }

        string ExaminerName { get; }

        string Notes { get; }

        ICaseType CaseType { get; }

        /// <summary>The case logo image, if any.</summary>
        string CrestPath { get; }

        /// <summary>The folder that holds the case folder.</summary>
        string CasePath { get; }

        string CaseFolderName { get; }

        /// <summary>CasePath joined with CaseFolderName.</summary>
        string FullCasePath { get; }

        /// <summary>The folder that holds acquired images' folder.</summary>
        string AcquireImagePath { get; }

        string AcquireImageFolder { get; }
    }
}
