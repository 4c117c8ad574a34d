/*
 * Copies the ancillary parts of a user's case information (notes, crest image and case type) into
 * the stored case through the manager provider's case manager. WriteAncillaryInformation checks
 * all four arguments and then runs three independent writers in a fixed order: notes, then logo,
 * then case type. Each writer skips itself when its input is empty or unset, so a partly filled
 * user record still writes whatever it does have. The logo path depends on CopyLogo, which turns
 * any image or disk failure into an empty file name so that the other writers still run.
 */
using System;
using System.IO;
using Zaldaro.Contracts;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.CaseTypes;
using Zaldaro.Utilities.Helpers;
using AppApiCaseInfo = Zaldaro.Application.Ief.Case.ICaseInfo;
using SystemIoPath = System.IO.Path;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class AncillaryWriter : IAncillaryWriter
    {
        public void WriteAncillaryInformation(
            ICaseInfo caseInfo,
            AppApiCaseInfo userCaseInfo,
            IManagerProvider managerProvider,
            ICaseTypes caseTypes)
        {
            // Checking every argument up front means none of the three writers below has to test
            // for null. A missing argument fails here, before anything is written to the case.
            Contract.RequireNotNull(caseInfo, nameof(caseInfo));
            Contract.RequireNotNull(userCaseInfo, nameof(userCaseInfo));
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(caseTypes, nameof(caseTypes));

            // The three calls share no state, so a skipped notes or logo step never affects the
            // case-type step.
            WriteCaseNotes(caseInfo, userCaseInfo.Notes, managerProvider);
            WriteCaseLogo(caseInfo.CaseInfoId, userCaseInfo, managerProvider);
            WriteCaseType(caseInfo.CaseInfoId, userCaseInfo.CaseType, managerProvider, caseTypes);
        }

        /// <summary>
        /// The note is stamped with the stored case's CreatedOn and CreatedBy values, not with the
        /// time it is written, so it is dated to when the case was created.
        /// </summary>
        private void WriteCaseNotes(ICaseInfo caseInfo, string caseNotes, IManagerProvider managerProvider)
        {
            if (string.IsNullOrEmpty(caseNotes))
            {
                return;
            }

            managerProvider.Case.SetNote(caseInfo.CaseInfoId, caseInfo.CreatedOn, caseInfo.CreatedBy, caseNotes);
        }

        /// <summary>
        /// Only the bare file name is passed to SetLogo, not a full path. The image file itself is
        /// written into CasePath combined with CaseFolderName.
        /// </summary>
        private void WriteCaseLogo(Guid caseInfoId, AppApiCaseInfo userCaseInfo, IManagerProvider managerProvider)
        {
            if (string.IsNullOrEmpty(userCaseInfo.CrestPath))
            {
                return;
            }

            string casePath = PathHelper.CombinePaths(userCaseInfo.CasePath, userCaseInfo.CaseFolderName);
            string logoFileName = CopyLogo(userCaseInfo.CrestPath, casePath);

            // An empty name from CopyLogo means the copy failed and was already logged, so the
            // case keeps whatever logo it had before.
            if (!string.IsNullOrEmpty(logoFileName))
            {
                managerProvider.Case.SetLogo(caseInfoId, logoFileName);
            }
        }

        /// <summary>
        /// Fills the case type only when the user supplied one and the stored case has none yet. An
        /// existing case type is never overwritten by this method.
        /// </summary>
        private void WriteCaseType(Guid caseInfoId, ICaseType caseType, IManagerProvider managerProvider,
            ICaseTypes caseTypes)
        {
            if (caseType.IsSet() &&
                !managerProvider.Case.GetCaseType(caseInfoId, caseTypes).IsSet())
            {
                managerProvider.Case.SetCaseType(caseInfoId, caseType);
            }
        }

        /// <summary>
        /// Loads the image at logoPath, scales it to a fixed 150 by 150 pixels regardless of its
        /// aspect ratio, and saves it under the same file name in casePath. For example,
        /// C:\img\crest.png becomes casePath\crest.png, and "crest.png" is returned.
        /// </summary>
        private string CopyLogo(string logoPath, string casePath)
        {
            try
            {
                string logoFileName = PathHelper.GetFileFromPath(logoPath);
                string logoOutDirLocation = PathHelper.CombinePaths(casePath, logoFileName);

                // The using blocks dispose both bitmaps even when Save throws, so the source image
                // file is released before the catch block runs.
                using (var originalBitmap = new System.Drawing.Bitmap(logoPath))
                {
                    using (var resizedBitmap = new System.Drawing.Bitmap(originalBitmap, 150, 150))
                    {
                        resizedBitmap.Save(logoOutDirLocation);
                    }
                }

                return logoFileName;
            }
            catch (Exception ex)
            {
                Logger.Debug("Error copying case logo to case folder.", ex);
                return string.Empty;
            }
        }
    }
}
