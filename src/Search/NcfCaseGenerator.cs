/*
 * Turns entered case details into stored records through the manager provider. It resolves or
 * creates the user, then the case, then the product version, and then creates a new in-progress
 * scan record for the first scan. Each lookup tries a stored id first and falls back to matching
 * before anything is created. The case also gets attribute values: the Atlas case id when there is
 * one, every attachment configuration value, and a tag syncing flag. The returned CaseDetails
 * keeps the input's path, logo, type and Atlas case, but holds the resolved case record and the
 * new first scan.
 */
using System;
using System.Linq;
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Engine.Common.Atlas;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Manager;
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case;
using Zaldaro.Axiom.Model.Case.Api.Scan;

namespace Zaldaro.Engine.Common.Search
{
    public class NcfCaseGenerator : ICaseGenerator
    {
        /// <summary>
        /// Throws InvalidOperationException when caseDetails, its Scans, or the first scan is null,
        /// or when the scan list is empty. The user is resolved first because the case is created
        /// with, or linked to, that user.
        /// </summary>
        public ICaseDetails GenerateCaseRecords(ICaseDetails caseDetails, IManagerProvider managerProvider, ICaseAttachmentManagerConfiguration attachmentConfiguration, DateTime startTime, string softwareName, string currentVersion)
        {
            var scanDetails = caseDetails?.Scans?.FirstOrDefault();
            if (scanDetails == null) throw new InvalidOperationException("No scan details found.");

            IUserInfo userRecord = GetOrCreateUserRecord(caseDetails, managerProvider, scanDetails.User);
            var caseRecord = GetOrCreateCaseRecord(managerProvider, caseDetails.CaseInfo, scanDetails, userRecord, startTime);

            if (caseDetails.AtlasCase != null)
            {
                managerProvider.Case.SetAttribute(caseRecord, AtlasWrapper.AtlasCaseId, caseDetails.AtlasCase.Id.ToString());
            }

            // Each attachment configuration entry is stored as a case attribute under its own key.
            foreach (var key in attachmentConfiguration.Values.Keys)
            {
                managerProvider.Case.SetAttribute(caseRecord, key, attachmentConfiguration.Values[key]);
            }

            // The value stored is the string form of true, "True".
            managerProvider.Case.SetAttribute(caseRecord, "TagSyncingEnabled", true.ToString());

            var productConfig = GetOrCreateProductConfig(managerProvider, softwareName, currentVersion);
            var scanRecord = CreateScanRecord(managerProvider, scanDetails, productConfig, userRecord, caseRecord, startTime, scanDetails.Description);
            // Only the first scan is replaced; later scans keep their order. Example: input scans
            // [A, B, C] give [newA, B, C].
            var scans = caseDetails.Scans.Skip(1).ToList();
            scans.Insert(0, scanRecord);

            var caseDetailsResult = new CaseDetails(caseRecord, caseDetails.CasePath, caseDetails.CaseLogoPath, caseDetails.CaseType, scans)
            {
                AtlasCase = caseDetails.AtlasCase
            };
            return caseDetailsResult;
        }

        /// <summary>
        /// The scan is created as InProgress at startTime. The caller passes the description as the
        /// scan name, and the description is also stored as an attribute. The Atlas user id
        /// attribute is added only when the id is greater than zero.
        /// </summary>
        internal IScanDetails CreateScanRecord(IManagerProvider managerProvider, IScanDetails scanDetails, IProductConfig productConfig, IUserInfo userInfo, ICaseInfo caseInfo, DateTime startTime, string scanName)
        {
            IScan scan = managerProvider.Scan.CreateScan(caseInfo, productConfig, scanName, startTime, ScanStatus.InProgress, userInfo);

            managerProvider.Scan.AddScanAttribute(scan, "ScanDescription", scanDetails.Description);
            if (scanDetails.AtlasUserID > 0)
                managerProvider.Scan.AddScanAttribute(scan, AtlasWrapper.AtlasUserId, scanDetails.AtlasUserID.ToString());

            return new ReadOnlyScanDetails(scan, userInfo, null, scanDetails.Description, scanDetails.ScanIndex, scanDetails.AtlasUserID);
        }

        /// <summary>
        /// Reuses the product record for this name and version when one exists, so repeated runs of
        /// one version share a record.
        /// </summary>
        internal IProductConfig GetOrCreateProductConfig(IManagerProvider managerProvider, string softwareName, string currentVersion)
        {
            var productRecord = managerProvider.Product.GetByVersion(softwareName, currentVersion);
            if (productRecord == null)
                productRecord = managerProvider.Product.CreateProduct(softwareName, currentVersion);
            return productRecord;
        }

        /// <summary>
        /// Tries the entered id first. Next it takes the first non-deleted case whose name and
        /// number each match the entered ones. Last, and only when both entered name and number are
        /// blank, it takes the first non-deleted case of any kind. A found case gets the user added
        /// when the user's case list is null or lacks it. Only when nothing is found is a new case
        /// created with the entered id.
        /// </summary>
        internal ICaseInfo GetOrCreateCaseRecord(IManagerProvider managerProvider, ICaseInfo enteredCaseInfo, IScanDetails scanDetails, IUserInfo userInfo, DateTime startTime)
        {
            var caseRecord = managerProvider.Case.GetById(enteredCaseInfo.CaseInfoId);
            if (caseRecord == null)
            {
                // Materialized once because it may be searched twice below.
                var cases = managerProvider.Case.GetAll().ToArray();

                // A blank value (null, empty or whitespace) on both sides counts as equal.
                // Example: entered Name "" and Number null match a stored case with Name null and
                // Number " ", but an entered Name "X" never matches a blank stored name.
                caseRecord = cases.FirstOrDefault(c => !c.IsDeleted && (Equals(c.Name, enteredCaseInfo.Name) || (string.IsNullOrWhiteSpace(c.Name) && string.IsNullOrWhiteSpace(enteredCaseInfo.Name)))
                    && (Equals(c.Number, enteredCaseInfo.Number) || (string.IsNullOrWhiteSpace(c.Number) && string.IsNullOrWhiteSpace(enteredCaseInfo.Number))));
                if ((caseRecord == null) && string.IsNullOrWhiteSpace(enteredCaseInfo.Name) && string.IsNullOrWhiteSpace(enteredCaseInfo.Number))
                {
                    caseRecord = cases.FirstOrDefault(c => !c.IsDeleted);
                }
            }

            if (caseRecord == null)
            {
                caseRecord = managerProvider.Case.CreateCase(enteredCaseInfo.CaseInfoId, enteredCaseInfo.Name, enteredCaseInfo.Number, startTime, userInfo);
            }
            else
            {
                var casesForUser = managerProvider.Case.GetCasesByUser(userInfo);

                if (casesForUser == null || !casesForUser.Contains(caseRecord))
                {
                    managerProvider.Case.AddUser(caseRecord, userInfo);
                }
            }
            return caseRecord;
        }

        /// <summary>
        /// The entered user's ids are used when present, with fresh GUIDs otherwise; a missing name
        /// becomes an empty string.
        /// </summary>
        internal IUserInfo GetOrCreateUserRecord(ICaseDetails caseDetails, IManagerProvider managerProvider, IUserInfo enteredUser)
        {
            Guid userId = enteredUser?.UserId ?? Guid.NewGuid();
            Guid userInfoId = enteredUser?.UserInfoId ?? Guid.NewGuid();
            string userName = enteredUser?.Name ?? string.Empty;

            var userInfo = managerProvider.User.GetUserById(userInfoId);
            if (userInfo == null)
            {
                // Falls back to a user on any scan of this case that has the same name but a
                // different user info id, so scans naming the same user share one record. The name
                // comparison is ordinal and case-sensitive.
                userInfo = caseDetails.Scans.Where(s => s?.User != null && userName.Equals(s.User.Name) && !userInfoId.Equals(s.User?.UserInfoId)).Select(s => s.User).FirstOrDefault();
            }
            if (userInfo == null)
            {
                // Reached only when both lookups fail; the user and its info record use the ids
                // chosen above.
                var user = managerProvider.User.CreateUser(userId);
                userInfo = managerProvider.User.CreateUserInfo(userInfoId, user, userName);
            }
            return userInfo;
        }
    }
}
