// Stand-in for Zaldaro.Manager.CaseManager, from an assembly that cannot be had here.
// Cases, their users, attributes, notes, logo and type, in SQLite.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    internal sealed class CaseManager : ICaseManager
    {
        private readonly DataStoreSQLite _store;

        public CaseManager(DataStoreSQLite store)
        {
            _store = store;
        }

        public ICaseInfo CreateCase(Guid caseInfoId, string name, string number, DateTime createdOn, IUserInfo createdBy)
        {
            var createdById = createdBy?.UserInfoId ?? Guid.Empty;
            _store.Execute(
                "INSERT INTO case_info (case_info_id, number, name, created_on, created_by, is_deleted) VALUES (@id, @number, @name, @created, @by, 0)",
                ("@id", Text(caseInfoId)), ("@number", number), ("@name", name), ("@created", Text(createdOn)), ("@by", Text(createdById)));
            var caseInfo = GetById(caseInfoId);
            if (createdBy != null)
            {
                AddUser(caseInfo, createdBy);
            }
            return caseInfo;
        }

        public ICaseInfo GetById(Guid caseInfoId)
        {
            return _store.Query("SELECT " + RecordReader.CaseColumns + " FROM case_info WHERE case_info_id = @id", RecordReader.Case, ("@id", Text(caseInfoId))).FirstOrDefault();
        }

        public IEnumerable<ICaseInfo> GetAll()
        {
            return _store.Query("SELECT " + RecordReader.CaseColumns + " FROM case_info ORDER BY created_on, rowid", RecordReader.Case);
        }

        public IEnumerable<ICaseInfo> GetCasesByUser(IUserInfo user)
        {
            if (user == null)
            {
                return Enumerable.Empty<ICaseInfo>();
            }
            return _store.Query(
                "SELECT " + Prefixed("c", RecordReader.CaseColumns) + " FROM case_info c JOIN case_user u ON u.case_info_id = c.case_info_id WHERE u.user_info_id = @user",
                RecordReader.Case,
                ("@user", Text(user.UserInfoId)));
        }

        public void AddUser(ICaseInfo caseInfo, IUserInfo user)
        {
            Require(caseInfo, user);
            _store.Execute(
                "INSERT OR IGNORE INTO case_user (case_info_id, user_info_id) VALUES (@case, @user)",
                ("@case", Text(caseInfo.CaseInfoId)), ("@user", Text(user.UserInfoId)));
        }

        public void SetAttribute(ICaseInfo caseInfo, string name, string value)
        {
            Require(caseInfo, name);
            _store.Execute(
                "INSERT OR REPLACE INTO case_attribute (case_info_id, name, value) VALUES (@case, @name, @value)",
                ("@case", Text(caseInfo.CaseInfoId)), ("@name", name), ("@value", value));
        }

        public void SetNote(Guid caseInfoId, DateTime createdOn, Guid createdBy, string note)
        {
            _store.Execute(
                "INSERT INTO case_note (case_info_id, created_on, created_by, note) VALUES (@case, @created, @by, @note)",
                ("@case", Text(caseInfoId)), ("@created", Text(createdOn)), ("@by", Text(createdBy)), ("@note", note));
        }

        public void SetLogo(Guid caseInfoId, string logoFileName)
        {
            _store.Execute("UPDATE case_info SET logo = @logo WHERE case_info_id = @case", ("@case", Text(caseInfoId)), ("@logo", logoFileName));
        }

        public ICaseType GetCaseType(Guid caseInfoId, ICaseTypes caseTypes)
        {
            var stored = _store.Query(
                "SELECT case_type_value, case_type_name FROM case_info WHERE case_info_id = @case AND case_type_value IS NOT NULL",
                r => new { Value = r.GetInt32(0), Name = RecordReader.String(r, 1) },
                ("@case", Text(caseInfoId))).FirstOrDefault();
            if (stored == null || stored.Value == 0)
            {
                return new UnsetCaseType();
            }
            // A type the product does not list any more is still the case's type, under its stored name.
            return caseTypes?.FirstOrDefault(t => t != null && t.Value == stored.Value)
                ?? new CustomCaseType(stored.Name ?? string.Empty, stored.Value);
        }

        public void SetCaseType(Guid caseInfoId, ICaseType caseType)
        {
            var isSet = caseType.IsSet();
            _store.Execute(
                "UPDATE case_info SET case_type_value = @value, case_type_name = @name WHERE case_info_id = @case",
                ("@case", Text(caseInfoId)), ("@value", isSet ? (object)caseType.Value : null), ("@name", isSet ? caseType.FriendlyName : null));
        }

        private static string Prefixed(string alias, string columns)
        {
            return string.Join(", ", columns.Split(',').Select(c => alias + "." + c.Trim()));
        }

        private static void Require(object first, object second)
        {
            if (first == null || second == null)
            {
                throw new ArgumentNullException(first == null ? "caseInfo" : "value");
            }
        }
    }
}
