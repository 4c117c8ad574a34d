using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Xunit;
using Zaldaro.Engine.Common.Controller;
using Zaldaro.Engine.Common.Decryption;
using Zaldaro.Engine.Common.Decryption.FileBasedEncryption;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Host;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Attacks;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Io.Encryption.Api.Statistics;
using Zaldaro.Io.Encryption.Plugins.Common;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.Tests.Decryption
{
    public sealed class DecryptionTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so every test starts in an empty folder of
        /// its own.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "decryption-" + Guid.NewGuid().ToString("N"));

        public DecryptionTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string Write(string relative, string text)
        {
            var path = Path.Combine(_dir, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Builds a backup whose single file sits in a subfolder named after the first two
        /// characters of its ID, lists it in Manifest.db, and encrypts the folder into "encrypted".
        /// </summary>
        private string EncryptedIosBackup(string password)
        {
            Write("backup/ab/ab12", "sms from bob@example.com");
            var builder = new SQLiteConnectionStringBuilder { DataSource = Path.Combine(_dir, "backup", "Manifest.db") };
            using (var connection = new SQLiteConnection(builder.ConnectionString))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE TABLE Files (fileID TEXT, domain TEXT, relativePath TEXT, flags INTEGER);" +
                        "INSERT INTO Files VALUES ('ab12', 'HomeDomain', 'Library/SMS/sms.db', 1);";
                    command.ExecuteNonQuery();
                }
            }
            // This exit code is not checked; a failure here shows up in the assertions of the
            // calling test.
            HostRunner.Run("encrypt-container", Path.Combine(_dir, "backup"), Path.Combine(_dir, "encrypted"), password);
            return Path.Combine(_dir, "encrypted");
        }

        [Fact]
        public void IosBackupDecryptsIntoABackupToSearch()
        {
            // The passwords are tried in the order given, so "wrong" fails before "pw" succeeds.
            var (exitCode, output) = HostRunner.Run("decrypt-ios-backup", EncryptedIosBackup("pw"), Path.Combine(_dir, "case"), "wrong", "pw");
            Assert.Equal(0, exitCode);
            // The line must end right after "pw": only the password that worked is listed.
            Assert.Contains("passwords: pw" + Environment.NewLine, output);
            Assert.Contains("definitions: 1", output);
            Assert.Contains("encrypted: False", output);
            // The searched path is built from the Manifest.db domain and relative path, with
            // backslashes.
            Assert.Contains(@"HomeDomain\Library\SMS\sms.db", output);
            // The decrypted copy goes to <input folder>_decrypted in the case folder and keeps the
            // ab/ab12 layout.
            Assert.Equal("sms from bob@example.com", File.ReadAllText(Path.Combine(_dir, "case", "encrypted_decrypted", "ab", "ab12")));
        }

        [Fact]
        public void WrongPasswordFailsAndLeavesNoCopy()
        {
            var (exitCode, output) = HostRunner.Run("decrypt-ios-backup", EncryptedIosBackup("pw"), Path.Combine(_dir, "case"), "wrong");
            Assert.Equal(1, exitCode);
            Assert.StartsWith("error: DecryptionException", output);
            // A failed attempt must leave no partial decrypted folder behind.
            Assert.False(Directory.Exists(Path.Combine(_dir, "case", "encrypted_decrypted")));
        }

        [Fact]
        public void TypeWithoutDecryptorIsNotSupported()
        {
            using (var container = HostContainer.Build())
            {
                var manager = container.Resolve<ISourceDecryptionManager>();
                var definition = new SearchDefinition(SearchDefType.Image)
                {
                    DecryptionContext = new DecryptionContext(PasswordContainerEncryptionType.Instance, new PasswordAttack("pw"))
                };
                // No decryptor handles an image definition with this encryption type.
                // Record.Exception returns null when nothing is thrown, so the type check then
                // fails.
                Assert.IsType<NotSupportedException>(Record.Exception(() => { manager.Decrypt(definition, CancellationToken.None, null, _dir, _dir, null); }));
            }
        }

        [Fact]
        public void FileBasedEncryptionDecryptsWithRecoveryKeyIntoAnImage()
        {
            Write("plain/notes.txt", "the plain secret text");
            HostRunner.Run("encrypt-container", Path.Combine(_dir, "plain"), Path.Combine(_dir, "enc"), "key-pw");
            // The key file holds the container password followed by a newline.
            var key = Write("recovery.txt", "key-pw\n");

            var (exitCode, output) = HostRunner.Run("decrypt-fbe", Path.Combine(_dir, "enc"), key, Path.Combine(_dir, "case"));

            Assert.Equal(0, exitCode);
            // The output image is named <input folder>_decrypted.dd.
            var image = Path.Combine(_dir, "case", "enc_decrypted.dd");
            Assert.Contains("output: " + image, output);
            // The reported passwords list the key file path first and then the password read from
            // it.
            Assert.Contains("passwords: " + key + ", key-pw", output);
            Assert.Contains("the plain secret text", Encoding.ASCII.GetString(File.ReadAllBytes(image)));
        }

        [Fact]
        public async Task ControllerStopsOnceWithTheOutcome()
        {
            Write("plain/notes.txt", "text");
            HostRunner.Run("encrypt-container", Path.Combine(_dir, "plain"), Path.Combine(_dir, "enc"), "right");
            var controller = new FbeDecryptController(new[] { new PasswordContainerFbePlugin() });
            var events = new List<string>();
            // Events may be raised on other threads, so every access to the list is locked.
            controller.Stopped += (s, e) => { lock (events) events.Add(e.DecryptionStatus.ToString()); };
            // The plugin reports at most 90 % before a failure, so a 100 % comes only from the controller.
            controller.ProgressChanged += (s, e) => { if (e.Percentage == 100) lock (events) events.Add("100"); };

            await Assert.ThrowsAsync<DecryptionException>(() => controller.DecryptDevice(FbeDefinition("wrong"), Path.Combine(_dir, "out1"), CancellationToken.None));
            // A failed attempt raises Stopped exactly once, with Failed, and never a 100 %
            // progress.
            lock (events) Assert.Equal(new[] { "Failed" }, events);

            lock (events) events.Clear();
            await controller.DecryptDevice(FbeDefinition("right"), Path.Combine(_dir, "out2"), CancellationToken.None);
            // On success, 100 % progress lines are filtered out, and exactly one Stopped with
            // Passed must remain.
            lock (events) Assert.Equal(new[] { "Passed" }, events.Where(e => e != "100"));
        }

        private ISearchDefinition FbeDefinition(string password)
        {
            // The key file is empty, so only the attack's password can open the container.
            var context = new DellDataProtectionDecryptionContext(PasswordContainerEncryptionType.FileBased, new PasswordAttack(password), Write("empty-key.txt", ""));
            return new SearchDefinition(SearchDefType.FilesAndFolders)
            {
                LocationInfo = new LocationInfo { FriendlyName = "enc", Path = new List<string> { Path.Combine(_dir, "enc") } },
                DecryptionContext = context
            };
        }

        [Fact]
        public async Task EmptyDecryptionIsReturnedAsAFailedResult()
        {
            var decryptor = new FbeSourceDecryptor(null, new EmptyResultController());
            var definition = FbeDefinition("pw");

            // The controller returns an empty output path, and the decryptor must turn that into a
            // result instead of throwing.
            var result = await decryptor.Decrypt(definition, CancellationToken.None, null, _dir, _dir, null);

            Assert.Equal(string.Empty, result.Summary.OutputPath);
            // The input is described as "Folder - " followed by the location's friendly name.
            Assert.Equal("Folder - enc", result.Summary.Input);
        }

        /// <summary>A controller whose decrypter ended without an unprotected file.</summary>
        private sealed class EmptyResultController : IDecryptDeviceController
        {
            /// <summary>
            /// Handlers are accepted and dropped, so no event is ever raised.
            /// </summary>
            public event EventHandler<EventArgs> Started { add { } remove { } }
            public event EventHandler<DecryptDeviceStoppedEventArgs> Stopped { add { } remove { } }
            public event EventHandler<DecryptDeviceProgressChangedEventArgs> ProgressChanged { add { } remove { } }
            public IReadOnlyCollection<IEncryptionTypeInfo> SupportedEncryptionTypes => new IEncryptionTypeInfo[0];
            public ISearchDefinition EncryptedSearchDefinition => null;
            public double Percentage => 0;

            public Task<IAttackResults> DecryptDevice(ISearchDefinition encryptedSearchDefinition, string decryptedImagePath, CancellationToken cancellationToken)
            {
                // An empty output path stands for a decrypter that ended without an unprotected
                // file.
                return Task.FromResult<IAttackResults>(new AttackResults("enc", string.Empty, TimeSpan.Zero, new string[0]));
            }
        }

        [Fact]
        public void EncryptedImageDecryptsWithTheRightPasswordOnly()
        {
            var plain = Path.Combine(_dir, "disk.raw");
            // This gives 64 KiB in which the byte cast wraps, repeating 0..255: index 256 becomes
            // 0 and 257 becomes 1.
            File.WriteAllBytes(plain, Enumerable.Range(0, 64 * 1024).Select(i => (byte)i).ToArray());
            var image = Path.Combine(_dir, "disk.enc");
            HostRunner.Run("encrypt-container", plain, image, "right");

            // With only the wrong password, decryption stops as Failed and exits with 1.
            var wrong = HostRunner.Run("decrypt-image", image, Path.Combine(_dir, "wrong.raw"), "wrong");
            Assert.Equal(1, wrong.ExitCode);
            Assert.Contains("stopped Failed", wrong.Output);
            Assert.Contains("error: DecryptionException", wrong.Output);

            // Wrong then right: the run passes and reports the password that worked.
            var (exitCode, output) = HostRunner.Run("decrypt-image", image, Path.Combine(_dir, "dec.raw"), "wrong", "right");
            Assert.Equal(0, exitCode);
            Assert.Contains("stopped Passed", output);
            Assert.Contains("password used: right", output);
            // The decrypted file must match the plain input byte for byte.
            Assert.Equal(File.ReadAllBytes(plain), File.ReadAllBytes(Path.Combine(_dir, "dec.raw")));
        }

        [Fact]
        public void DecryptionJobReportsTheCasesEncryptedSourcesThroughTheStatusUpdater()
        {
            // Only sources/locked.bin is encrypted; the plain notes.txt next to it must not be
            // reported.
            HostRunner.Run("encrypt-container", Write("plain.txt", "text"), Path.Combine(_dir, "case", "sources", "locked.bin"), "pw");
            Write("case/notes.txt", "not encrypted");
            var (exitCode, output) = HostRunner.Run("decryption-job", Path.Combine(_dir, "case"), "a", "b");
            Assert.Equal(0, exitCode);
            Assert.Contains("passwords: 2 (a, b)", output);
            // The status names the source by its path relative to the case folder.
            Assert.Contains("status: Encrypted source: " + Path.Combine("sources", "locked.bin"), output);
            Assert.DoesNotContain("notes.txt", output);
            Assert.Contains("result: Completed", output);
            // A case folder that does not exist ends as Failed; the exit code of that run is not
            // checked.
            Assert.Contains("result: Failed", HostRunner.Run("decryption-job", Path.Combine(_dir, "no case")).Output);
        }

        [Fact]
        public void PasswordsOfEachKindOfAttack()
        {
            Assert.Equal(new[] { "x" }, new DecryptionContext(PasswordContainerEncryptionType.Instance, new PasswordAttack("x")).GetPasswords());
            Assert.Equal(new[] { "x", "y" }, new DecryptionContext(PasswordContainerEncryptionType.Instance, new PasswordListAttack(new[] { "x", "y" })).GetPasswords());
            Assert.Empty(new DecryptionContext(PasswordContainerEncryptionType.Instance, null).GetPasswords());
            // Calling this on a null reference does not throw, so GetPasswords is an extension
            // method; a null context and a null attack both give an empty list.
            Assert.Empty(((IDecryptionContext)null).GetPasswords());
        }
    }
}
