using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;

using DiscUtils;
using Zaldaro.Logging;
using Zaldaro.Manager.Attachments;
using Zaldaro.Utilities.Disk;
using Zaldaro.Utilities.Helpers;
using Newtonsoft.Json;

namespace Zaldaro.Engine.Common.Search
{
	/// <summary>
	///	A quick little class to allow for databases to be 
	///	profiled for adding to the sqlite parsers.
	/// </summary>
	public sealed class DatabaseSchemaLogger : IDatabaseSchemaLogger
	{


		public void LogFile(IFile file, IFileSystem fileSystem, ICaseAttachmentManagerConfiguration attachmentsConfiguration)
		{
			// The case folder must be present under the "CaseFolder" key. Without it nothing is
			// written and an InvalidOperationException is thrown.
			if (!attachmentsConfiguration.Values.TryGetValue("CaseFolder", out string outputDir))
			{
				throw new InvalidOperationException("No Case folder defined in AttachmentsConfiguration");
			}


			// The writer opens in append mode, so repeated calls add one name per line. It is
			// disposed before the database check, so the name is flushed even if schema logging
			// later throws.
			using (var writer = new StreamWriter(Path.Combine(outputDir, "FilesList.txt"), true))
				WriteFileInfo(file, writer);

			if (IsDatabaseFile(file))
				PrintDatabaseInformation(file, fileSystem, outputDir);
		}

		private static void WriteFileInfo(in IFile file, StreamWriter writer)
		{
			var name = file.FriendlyName;

			writer.WriteLine(name);
		}

		private static bool IsDatabaseFile(IFile file)
		{

			using (var stream = file.Content.GetStream())
			{

				// Reads at most 15 bytes, which is the length of "SQLite format 3". A shorter file
				// leaves trailing zero bytes in the buffer, so the decoded string cannot match and
				// the file is treated as not a database.
				var bytes = new byte[15];

				int bytesRead = stream.Read(bytes, 0, 15);
				var header = Encoding.Default.GetString(bytes);

				return header.Equals("SQLite format 3", StringComparison.Ordinal);

			}
		}

		private static void PrintDatabaseInformation(IFile file, IFileSystem fileSystem, string outputDir)
		{
			using (var tempDirectory = new TempDirectory())
			{

				using (SQLiteConnection sqliteConnection = InitializeSqliteConnection(tempDirectory, file, fileSystem))
				{
					// The outer key is the file name plus a version suffix, for example "app.db -
					// ver: 4". It maps each table name to a dictionary of column name to declared
					// type.
					var importantTableColumns = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

					const string selectStatement = "select * from sqlite_master where type = 'table' order by name";
					using (var commandForAllTables = new SQLiteCommand(selectStatement, sqliteConnection))
					{
						try
						{
							using (var allTables = commandForAllTables.ExecuteReader())
							{
								Dictionary<string, Dictionary<string, string>> colInfoDict = new Dictionary<string, Dictionary<string, string>>();
								while (allTables.Read())
								{
									// Column 2 of sqlite_master is tbl_name. Each table's columns
									// are fetched on the same connection while this reader is
									// still open.
									colInfoDict.Add(
										allTables.GetString(2),
										GetColumnsForTable(sqliteConnection, allTables.GetString(2)));
								}
								string sqliteDBName = Path.GetFileName(file.Path);

								importantTableColumns.Add(
									sqliteDBName + GetDbVersion(sqliteConnection, file),
									colInfoDict);
							}
						}
						catch (Exception ex)
						{
							// If listing tables fails, the error is logged at debug level and
							// importantTableColumns stays empty. An empty JSON object is still
							// written below.
							Logger.Debug("AndroidMapper Error error while parsing " + file, ex);
						}
					}

					//write to TXT
					using (var writer = new StreamWriter(Path.Combine(outputDir, "SchemaInfo.txt"), true))
					{
						using (var jsonWriter = new JsonTextWriter(writer))
						{
							jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;

							var serializer = new JsonSerializer();
							serializer.Serialize(jsonWriter, importantTableColumns);
							// A comma follows each serialized object, so repeated calls build a
							// comma-separated run of JSON objects in SchemaInfo.txt.
							writer.WriteLine(",");
						}
					}


				}
			}
		}

		private static SQLiteConnection InitializeSqliteConnection(ITempDirectory tempDirectory, IFile databaseFile, IFileSystem fileSystem)
		{
			// Each companion file keeps its own file name in the same temp directory as the main
			// copy, so SQLite can find the log or journal when it opens the database. A companion
			// is copied only if the file system has it.
			CopyFileToNativeFilesystem(databaseFile, databaseFile, tempDirectory);

			if (fileSystem.TryGetFile(databaseFile.Path + "-wal", out var walFile))
				CopyFileToNativeFilesystem(walFile, walFile, tempDirectory);

			if (fileSystem.TryGetFile(databaseFile.Path + "-shm", out var shmFile))
				CopyFileToNativeFilesystem(shmFile, shmFile, tempDirectory);

			if (fileSystem.TryGetFile(databaseFile.Path + "-journal", out var journalFile))
				CopyFileToNativeFilesystem(journalFile, journalFile, tempDirectory);

			string nativeDbPath = Path.Combine(tempDirectory.DirectoryPath, Path.GetFileName(databaseFile.Path));
			// The path is quoted inside the connection string, and DefaultTimeout is set only
			// after Open succeeds.
			SQLiteConnection sqliteConnection = new SQLiteConnection("Data Source=\"" + nativeDbPath + "\"");
			sqliteConnection.Open();
			sqliteConnection.DefaultTimeout = 3000;
			return sqliteConnection;
		}
		private static void CopyFileToNativeFilesystem(IFile fileToCopy, IFile destinationFile, ITempDirectory destinationDirectory)
		{
			if (!fileToCopy.Exists())
				return;

			var path = destinationFile.GetParent().Path;
			// The parent path is created under the temp directory, but the file itself is written
			// at the temp root by file name. That root location is where
			// InitializeSqliteConnection looks for it.
			var parentPath = Path.Combine(destinationDirectory.DirectoryPath, path);

			Directory.CreateDirectory(parentPath);

			var fileName = Path.GetFileName(destinationFile.Path);
			var filePath = Path.Combine(destinationDirectory.DirectoryPath, fileName);

			using (var outputStream = File.Create(filePath))
			using (var inputStream = fileToCopy.Content.GetStream())
				StreamHelper.PumpStreams(inputStream, outputStream);
		}

		private static Dictionary<string, string> GetColumnsForTable(SQLiteConnection connection, string tableName)
		{
			// Single quotes in the table name are doubled so the name stays one SQL string
			// literal, e.g. o'k becomes 'o''k'.
			string getColumnInfo = "pragma table_info('" + tableName?.Replace("'", "''") + "')";
			Dictionary<string, string> colInfoDict = new Dictionary<string, string>();

			using (var commandGetColumnInfo = new SQLiteCommand(getColumnInfo, connection))
			{
				try
				{
					using (var colInfoTables = commandGetColumnInfo.ExecuteReader())
					{
						while (colInfoTables.Read())
							colInfoDict.Add(colInfoTables.GetString(1), colInfoTables.GetString(2));
					}
				}
				catch (Exception ex)
				{
					Logger.Debug("Error accessing Column Info in Android Mapper", ex);
				}
			}
			return colInfoDict;
		}

		private static string GetDbVersion(SQLiteConnection connection, IFile parseFile)
		{

			const string query = "pragma USER_VERSION";
			string dbVersion = string.Empty;

			using (var commandDbVersion = new SQLiteCommand(query, connection))
			{
				try
				{
					using (var dbVersionCol = commandDbVersion.ExecuteReader())
					{
						if (dbVersionCol.Read())
							dbVersion = " - ver: " + dbVersionCol.GetInt16(0);
					}
				}
				catch (Exception ex)
				{
					Logger.Debug($"Unable to get DB version for {parseFile.Path}", ex);
					return string.Empty;
				}
			}
			return dbVersion;
		}
	}







}
