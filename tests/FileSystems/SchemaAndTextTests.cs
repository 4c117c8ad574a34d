using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.FileSystems
{
    public class SchemaAndTextTests
    {
        [Fact]
        public void SqliteFileIsListedAndItsSchemaLogged()
        {
            using (var folder = new TestFolder())
            {
                string database = folder.Combine("evidence.db");
                // The path is quoted so that spaces or ';' in a temp path stay part of one value.
                using (var connection = new SQLiteConnection("Data Source=\"" + database + "\""))
                {
                    connection.Open();
                    // user_version 7 is what must come back as "ver: 7".
                    using (var command = new SQLiteCommand("create table messages(id integer primary key, body text); pragma user_version = 7;", connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
                string output = folder.Combine("out");
                Directory.CreateDirectory(output);

                var (exitCode, printed) = HostRunner.Run("schema", database, output);

                Assert.Equal(0, exitCode);
                // The list holds the file name only, not the full path.
                Assert.Equal("evidence.db", File.ReadAllText(Path.Combine(output, "FilesList.txt")).Trim());
                string schema = File.ReadAllText(Path.Combine(output, "SchemaInfo.txt"));
                Assert.Contains("\"evidence.db - ver: 7\"", schema);
                // The column type is logged upper case, although it is declared as "text".
                Assert.Contains("\"body\": \"TEXT\"", schema);
                Assert.Contains("SchemaInfo.txt:", printed);
            }
        }

        [Fact]
        public void OtherFilesAreOnlyListed()
        {
            using (var folder = new TestFolder())
            {
                string output = folder.Combine("out");
                Directory.CreateDirectory(output);

                // The content starts like a SQLite header, but the file is only listed and no
                // schema is written.
                var (exitCode, printed) = HostRunner.Run("schema", folder.File("notes.txt", "SQLite format"), output);

                Assert.Equal(0, exitCode);
                Assert.Contains("SchemaInfo.txt: not written", printed);
                Assert.Equal("notes.txt", File.ReadAllText(Path.Combine(output, "FilesList.txt")).Trim());
            }
        }

        [Theory]
        [InlineData("doc.rtf", "{\\rtf1\\ansi{\\fonttbl\\f0 Arial;}\\f0 Quarterly \\b report\\b0  draft\\par}", "DocumentTextExtractor", null)]
        [InlineData("page.html", "<p>Hello html</p>", "EncodingTextExtractor", "<p>Hello html</p>")]
        [InlineData("cal.ics", "BEGIN:VCALENDAR\r\nBEGIN:VEVENT\r\nSUMMARY:Budget meeting with\r\n  the team\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n", "IcsFileTextExtractor", "Budget meeting withthe team")]
        public void TextIsExtractedByMimeType(string name, string content, string extractor, string text)
        {
            using (var folder = new TestFolder())
            {
                var (exitCode, output) = HostRunner.Run("extract", folder.File(name, content));

                Assert.Equal(0, exitCode);
                Assert.Contains("extractor: " + extractor, output);
                // A null text means only the choice of extractor is checked, as for the RTF case.
                if (text != null)
                    Assert.Contains(text, output);
            }
        }

        [Fact]
        public void ZipEntriesGoToTheOtherExtractors()
        {
            using (var folder = new TestFolder())
            {
                string zip = folder.Combine("bundle.zip");
                using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
                {
                    Write(archive, "notes.txt", "inner text");
                    // A null text makes this entry a nested docx whose body is "Memo body".
                    Write(archive, "memo.docx", null);
                    // No extractor takes .bin, so its text must not reach the output.
                    Write(archive, "data.bin", "skipped");
                }

                var (exitCode, output) = HostRunner.Run("extract", zip);

                Assert.Equal(0, exitCode);
                Assert.Contains("extractor: ZipFileTextExtractor", output);
                Assert.Contains("inner text", output);
                Assert.Contains("Memo body", output);
                Assert.DoesNotContain("skipped", output);
            }
        }

        [Fact]
        public void UnknownTypeHasNoExtractor()
        {
            using (var folder = new TestFolder())
            {
                var (exitCode, output) = HostRunner.Run("extract", folder.File("data.bin", "x"));

                // Having no extractor for the type gives exit code 1.
                Assert.Equal(1, exitCode);
                Assert.Contains("no text extractor for this type", output);
            }
        }

        private static void Write(ZipArchive archive, string name, string text)
        {
            using (var stream = archive.CreateEntry(name).Open())
            {
                if (text != null)
                {
                    var bytes = System.Text.Encoding.UTF8.GetBytes(text);
                    stream.Write(bytes, 0, bytes.Length);
                    // Returning here keeps a plain entry from also getting a nested archive.
                    return;
                }

                // The inner archive has to be disposed before the entry stream, so that its whole
                // content lands inside the entry.
                using (var docx = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    using (var writer = new StreamWriter(docx.CreateEntry("word/document.xml").Open()))
                    {
                        writer.Write("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>Memo body</w:t></w:r></w:p></w:body></w:document>");
                    }
                }
            }
        }
    }
}
