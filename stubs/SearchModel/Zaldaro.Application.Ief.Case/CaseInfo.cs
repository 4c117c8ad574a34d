// Stand-in for Zaldaro.Application.Ief.Case.CaseInfo, from an assembly that cannot be had here.
using System;
using System.IO;
using Newtonsoft.Json;
using Zaldaro.Model.Case.CaseTypes;

namespace Zaldaro.Application.Ief.Case
{
    public class CaseInfo : ICaseInfo
    {
        public CaseInfo()
        {
            // A new case has no type until one is chosen.
            CaseType = new UnsetCaseType();
        }

        public string CaseNumber { get; set; }

        public string ExaminerName { get; set; }

        public string Notes { get; set; }

        public ICaseType CaseType { get; set; }

        public string CrestPath { get; set; }

        public string CasePath { get; set; }

        public string CaseFolderName { get; set; }

        [JsonIgnore]
        public string FullCasePath => Combine(CasePath, CaseFolderName);

        public string AcquireImagePath { get; set; }

        public string AcquireImageFolder { get; set; }

        private static string Combine(string folder, string name)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return name;
            }

            return string.IsNullOrEmpty(name) ? folder : Path.Combine(folder, name);
        }
    }
}
