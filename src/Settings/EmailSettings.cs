/*
 * Keeps the SMTP alert settings as a list of named settings held by a single shared instance. The
 * instance is built when the type is first used, and building it loads every setting from the
 * database. LoadFromDb and WriteToDb walk the settings in the order they were added in the
 * constructor. When writing, the password setting is handled separately: it is saved only when
 * SavePass is exactly "yes", and otherwise cleared in the database while the value held in memory
 * is kept.
 */
using System.Collections.Generic;
using Zaldaro.Application.Ief.Api.Settings;

namespace Zaldaro.Engine.Common.Settings
{
    class EmailSettings
    {
        internal IEFSetting SmtpServer = new IEFSetting("SMTPServer", "smtp.mailserver.com");
        internal IEFSetting SmtpPort = new IEFSetting("SMTPPort", "25");
        internal IEFSetting AlertEmail = new IEFSetting("AlertEmail", "email@email.com");
        internal IEFSetting SmtpAuth = new IEFSetting("SMTPAuth", "yes");
        internal IEFSetting SmtpAuthMethod = new IEFSetting("AuthMethod", "2");
        internal IEFSetting SmtpUser = new IEFSetting("SMTPUser", "username");
        internal IEFSetting SmtpSavePass = new IEFSetting("SavePass", "yes");
        internal IEFSetting SmtpPass = new IEFSetting("SMTPPass", "password", true);

        /// <summary>
        /// Because this field initializer constructs the object, the first access to Instance also
        /// performs the initial database load.
        /// </summary>
        private static readonly EmailSettings _instance = new EmailSettings();
        private readonly List<IEFSetting> _settingsList = new List<IEFSetting>();

        /// <summary>
        /// Every setting field must be added here to take part in loading and writing. A field left
        /// out of the list keeps its default and is never saved.
        /// </summary>
        internal EmailSettings()
        {
            _settingsList.Add(SmtpServer);
            _settingsList.Add(SmtpPort);
            _settingsList.Add(AlertEmail);
            _settingsList.Add(SmtpAuth);
            _settingsList.Add(SmtpAuthMethod);
            _settingsList.Add(SmtpUser);
            _settingsList.Add(SmtpSavePass);
            _settingsList.Add(SmtpPass);

            LoadFromDb();
        }

        internal static EmailSettings Instance
        {
            get { return _instance; }
        }

        internal void LoadFromDb()
        {
            foreach (IEFSetting setting in _settingsList)
            {
                setting.LoadFromDb();
            }
        }

        internal void WriteToDb()
        {
            foreach (IEFSetting setting in _settingsList)
            {
                // The password is matched by its setting name, so renaming the "SMTPPass" setting
                // would make it be written like any other setting.
                if (setting.Name == "SMTPPass")
                {
                    // The comparison is exact and case-sensitive, so a SavePass value such as
                    // "Yes" counts as not saving.
                    if (SmtpSavePass.Value == "yes")
                    {
                        setting.WriteToDb();
                    }
                    else
                    {
                        DelPassFromDb();
                    }
                }
                else
                {
                    setting.WriteToDb();
                }
            }
        }

        /// <summary>
        /// Writes an empty password to the database and then restores the previous in-memory value.
        /// This means the current process can still use the password after it has been removed from
        /// storage.
        /// </summary>
        internal void DelPassFromDb()
        {
            string passwordEncryptedOriginal = SmtpPass.Value;
            SmtpPass.Value = string.Empty;
            SmtpPass.WriteToDb();
            SmtpPass.Value = passwordEncryptedOriginal;
        }
    }
}
