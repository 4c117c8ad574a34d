// Stand-in for Zaldaro.Manager.ICaseManager, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;

namespace Zaldaro.Manager
{
    public interface ICaseManager
    {
        ICaseInfo CreateCase(Guid caseInfoId, string name, string number, DateTime createdOn, IUserInfo createdBy);

        /// <summary>The case with this id, or null.</summary>
        ICaseInfo GetById(Guid caseInfoId);

        IEnumerable<ICaseInfo> GetAll();

        IEnumerable<ICaseInfo> GetCasesByUser(IUserInfo user);

        void AddUser(ICaseInfo caseInfo, IUserInfo user);

        void SetAttribute(ICaseInfo caseInfo, string name, string value);

        void SetNote(Guid caseInfoId, DateTime createdOn, Guid createdBy, string note);

        void SetLogo(Guid caseInfoId, string logoFileName);

        /// <summary>The case's type among the known types, or the unset type.</summary>
        ICaseType GetCaseType(Guid caseInfoId, ICaseTypes caseTypes);

        void SetCaseType(Guid caseInfoId, ICaseType caseType);
    }
}
