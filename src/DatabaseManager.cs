using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Text;

using NLog;
using System.Collections.Generic;
using System.Linq;

namespace PDXplorerDB
{
    /// <summary>
    /// Provides DataSet storage in SQLite
    /// </summary>
    class DatabaseManager
    {
        static private readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes an instance of DatabaseManager, setting the working directory
        /// </summary>
        /// <param name="workDirectory"></param>
        public DatabaseManager(string workDirectory)
        {
            WorkingDirectory = workDirectory;
        }

        /// <summary>
        /// Gets the database connection used for creating and filling tables
        /// </summary>
        public SQLiteConnection? DBConnection { get; internal set; }

        /// <summary>
        /// Gets the filename used for the SQLite database
        /// </summary>
        public string SQLiteFilename { get; internal set; }

        /// <summary>
        /// Gets the version number of the SQLite database
        /// </summary>
        public string SQLiteServerVersion { get; internal set; }

        /// <summary>
        /// Gets or sets the folder location for database processing
        /// </summary>
        public string WorkingDirectory { get; internal set; }

        /// <summary>
        /// Save the supplied dataset to a new SQLite database
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="pdxPathFile"></param>
        /// <param name="jobStart"></param>
        /// <param name="anotherInstanceOpen">Whether another instance runs; a data filename that is already taken gets the ProcessId appended either way</param>
        /// <param name="signatureStatus"></param>
        /// <param name="attachmentStatus"></param>
        /// <returns>True if successful, false on error or unsuccessful import</returns>
        public bool DatasetToDatabase(DataSet ds, string pdxPathFile, DateTime jobStart, bool anotherInstanceOpen, string signatureStatus, string attachmentStatus)
        {
            bool isSuccess = false;
            int UniqueId = -1;
            string dataPathFile = String.Empty;
            do
            {
                // The first pass runs with UniqueId at -1, so the name has no number, e.g.
                // "PDXplorer-abc-<timestamp>.sqlite" for "abc.pdx". Later passes insert ProcessId
                // plus UniqueId, e.g. 1234 + 0 = "PDXplorer1234-abc-…", then 1235.
                SQLiteFilename = $"PDXplorer{(UniqueId > -1 ? (Process.GetCurrentProcess().Id + UniqueId).ToString() : string.Empty)}-{Path.GetFileNameWithoutExtension(pdxPathFile)}-{jobStart.ToString("yyyyMMddTHHmmss")}.sqlite";

                dataPathFile = Path.Combine(WorkingDirectory, SQLiteFilename);

                // This is incremented after the name is built, so the second pass adds 0 to the
                // ProcessId and the third adds 1.
                UniqueId++;
            }
            while (File.Exists(dataPathFile));   // make file name unique if similar file is open

            SQLiteConnection.CreateFile(dataPathFile);

            // WAL with synchronous Off gives up durability on power loss in exchange for import
            // speed.
            SQLiteConnectionStringBuilder connectionString = new SQLiteConnectionStringBuilder
            {
                DataSource = dataPathFile,
                JournalMode = SQLiteJournalModeEnum.Wal,
                SyncMode = SynchronizationModes.Off
            };

            DBConnection = new SQLiteConnection(connectionString.ConnectionString);

            DBConnection.Open();

            // Read after Open, since ServerVersion needs an open connection.
            SQLiteServerVersion = DBConnection.ServerVersion;

            // All tables share one transaction, so a failure in any create or fill rolls back
            // every table. It also commits the many row inserts in a single batch.
            using (SQLiteTransaction transaction = DBConnection.BeginTransaction())
            {
                SQLiteCommand dbCmd = new SQLiteCommand();
                dbCmd.Connection = DBConnection;
                dbCmd.CommandType = CommandType.Text;

                // The one command is shared by every helper, and each helper overwrites its
                // CommandText and parameters before use.
                using (SQLiteCommand dbCommand = dbCmd)
                {
                    try
                    {
                        foreach (DataTable srcTable in ds.Tables)
                        {
                            CreateSQLiteTable(srcTable, dbCommand);
                            FillSQLiteTable(srcTable, dbCommand);
                            // Indexes are built after the rows are in, so the inserts do not
                            // update them row by row.
                            CreateSQLiteIndex(srcTable, dbCommand);
                        }
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        Log.Error(ex);
                        DBConnection.Close();
                        return false;
                    }
                    // FinalizeImport runs inside the transaction. When it returns false, the
                    // transaction is still committed and the imported tables are kept.
                    isSuccess = FinalizeImport(dbCommand, Path.GetFileName(pdxPathFile), SQLiteFilename, ds, jobStart, signatureStatus, attachmentStatus);
                }
                transaction.Commit();
            }

            DBConnection.Close();

            return isSuccess;
        }

        /// <summary>
        /// Quote a table, column or index name for use in a SQLite statement
        /// </summary>
        /// <param name="name">Identifier to quote</param>
        private static string QuoteIdentifier(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        /// <summary>
        /// Create a SQLite table via CREATE TABLE statement on dbConnection
        /// </summary>
        /// <param name="srcTbl">Table to use for copy table definition</param>
        ///  <param name="sCmd">Sqlite Command to use for executing statements</param>
        private void CreateSQLiteTable(DataTable srcTbl, SQLiteCommand sCmd)
        {
            try
            {
                StringBuilder sqlCreateTblSB = new StringBuilder();
                _ = sqlCreateTblSB.AppendFormat("CREATE TABLE {0} (", QuoteIdentifier(srcTbl.TableName));

                foreach (DataColumn srcCol in srcTbl.Columns)
                {
                    _ = sqlCreateTblSB.Append(QuoteIdentifier(srcCol.ColumnName));

                    // Only columns ending in "_Id" become INTEGER. Every other column is TEXT,
                    // whatever its DataType.
                    if (srcCol.ColumnName.EndsWith("_Id"))
                    {
                        _ = sqlCreateTblSB.Append(" INTEGER");
                    }
                    else
                    {
                        _ = sqlCreateTblSB.Append(" TEXT");
                    }

                    // Only "<Table>_Id" becomes the key, e.g. "Item_Id" in table Item. In SQLite
                    // an INTEGER PRIMARY KEY is the rowid, so a duplicate or non-integer value
                    // fails the insert and rolls back the import.
                    if (srcCol.ColumnName == srcTbl.TableName + "_Id")
                    {
                        _ = sqlCreateTblSB.Append(" PRIMARY KEY");
                    }
                    _ = sqlCreateTblSB.Append(",");
                }
                // Drops the trailing comma. With zero columns it removes the opening parenthesis
                // instead, and the statement fails.
                _ = sqlCreateTblSB.Remove(sqlCreateTblSB.Length - 1, 1).Append(");");
                sCmd.CommandText = sqlCreateTblSB.ToString();
                _ = sCmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Fill SQLite table via INSERT INTO statement on dbConnection
        /// </summary>
        /// <param name="srcTbl">Table to use for copy table data</param>
        /// <param name="sCmd">Sqlite Command to use for executing statements</param>
        private void FillSQLiteTable(DataTable srcTbl, SQLiteCommand sCmd)
        {
            try
            {
                StringBuilder sqlInsertSB = new StringBuilder();
                _ = sqlInsertSB.AppendFormat("INSERT INTO {0} (", QuoteIdentifier(srcTbl.TableName));
                foreach (DataColumn srcCol in srcTbl.Columns)
                {
                    _ = sqlInsertSB.Append(QuoteIdentifier(srcCol.ColumnName)).Append(',');
                }
                // One placeholder per column, e.g. three columns give "VALUES (?,?,?);".
                _ = sqlInsertSB.Remove(sqlInsertSB.Length - 1, 1).Append(") VALUES (")
                    .Append(string.Join(",", Enumerable.Repeat('?', srcTbl.Columns.Count)))
                    .Append(");");

                sCmd.CommandText = sqlInsertSB.ToString();

                foreach (DataRow srcRow in srcTbl.Rows)
                {
                    // The shared command still holds the previous row's parameters, so they are
                    // cleared for each row.
                    sCmd.Parameters.Clear();
                    int i = 0;
                    foreach (object value in srcRow.ItemArray)
                    {
                        // ItemArray follows the order of Columns, so the values are added in the
                        // same order as the placeholders.
                        _ = sCmd.Parameters.AddWithValue("@" + srcTbl.Columns[i].ColumnName, value);
                        ++i;
                    }
                    _ = sCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Create indexes, if needed, for table columns on dbConnection
        /// </summary>
        /// <param name="sCmd">Sqlite Command to use for executing statements</param>
        /// <param name="srcTbl">Table with columns to use</param>
        private void CreateSQLiteIndex(DataTable srcTbl, SQLiteCommand sCmd)
        {
            switch (srcTbl.TableName)
            {
                case "AdditionalAttribute":
                    CreateSQLiteColumnIndex(sCmd, srcTbl, "name");
                    break;
                case "Attachment":
                    CreateSQLiteColumnIndex(sCmd, srcTbl, "isFileIn");
                    break;
                case "BillOfMaterialItem":
                    CreateSQLiteColumnIndex(sCmd, srcTbl, "billOfMaterialItemUniqueIdentifier");
                    CreateSQLiteColumnIndex(sCmd, srcTbl, "proprietarySequenceIdentifier");
                    break;
                case "BomRefDes":
                    CreateSQLiteColumnIndex(sCmd, srcTbl, "BillOfMaterialItem_Id");
                    break;
                case "Item":
                    CreateSQLiteColumnIndex(sCmd, srcTbl, "itemIdentifier");
                    CreateSQLiteColumnIndex(sCmd, srcTbl, "itemUniqueIdentifier");
                    break;
                case "ItemMaster":
                    CreateSQLiteColumnIndex(sCmd, srcTbl, "Package_Id");
                    break;
                case "ManufacturerPart":
                    CreateSQLiteColumnIndex(sCmd, srcTbl, "manufacturerPartUniqueIdentifier");
                    break;
                default:
                    break;
            }

            // Every table that has these columns gets these indexes, whatever its name.
            CreateSQLiteColumnIndex(sCmd, srcTbl, "Parent_Id");
            CreateSQLiteColumnIndex(sCmd, srcTbl, "Jump_Id");
        }

        /// <summary>
        /// Create index if it meets criteria for ID and Unique Identifier columns on dbConnection
        /// </summary>
        /// <param name="sCmd">Sqlite Command to use for executing CREATE INDEX statement</param>
        /// <param name="srcTbl">Table to check columnName</param>
        /// <param name="columnName">Column name to possible use for indexing</param>
        private void CreateSQLiteColumnIndex(SQLiteCommand sCmd, DataTable srcTbl, string columnName)
        {
            try
            {
                // A column that is absent is skipped. Errors are logged and not rethrown, so a
                // failed index does not roll back the import. Example index name:
                // "Item_itemIdentifier".
                if (srcTbl.Columns.Contains(columnName))
                {
                    sCmd.CommandText = $"CREATE INDEX {QuoteIdentifier(srcTbl.TableName + "_" + columnName)} ON {QuoteIdentifier(srcTbl.TableName)}({QuoteIdentifier(columnName)});";
                    _ = sCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Finalize a successful import by writing result fields to SQLite and status information to
        /// the log
        /// </summary>
        /// <param name="dbCmd"></param>
        /// <param name="srcFilename"></param>
        /// <param name="dbFilename"></param>
        /// <param name="ds"></param>
        /// <param name="jobStart"></param>
        /// <param name="signatureStatus"></param>
        /// <param name="attachmentStatus"></param>
        /// <returns></returns>
        private bool FinalizeImport(SQLiteCommand dbCmd, string srcFilename, string dbFilename, DataSet ds, DateTime jobStart
                                   , string signatureStatus, string attachmentStatus)
        {
            try
            {
                // Clears the last row's insert parameters, which are still on the shared command.
                dbCmd.Parameters.Clear();
                string schemaVersion = GetDatasetSchemaHash(ds);
                _ = dbCmd.Parameters.AddWithValue("@SchemaVersion", schemaVersion);
                // Measured from jobStart, so it covers the whole job and not only the database
                // step. It is formatted in the current culture with three decimals, e.g. "12.345".
                string elapsed = DateTime.Now.Subtract(jobStart).TotalSeconds.ToString("F3");
                _ = dbCmd.Parameters.AddWithValue("@DatabaseEndElapsed", elapsed);
                string importStatus = $"'{srcFilename}' to '{dbFilename}' in {elapsed}s.";
                _ = dbCmd.Parameters.AddWithValue("@ImportStatus", importStatus);
                _ = dbCmd.Parameters.AddWithValue("@SignatureStatus", signatureStatus);

                // There is no WHERE clause, so every PackageInfo row is updated. A missing table
                // or column throws, and the method returns false.
                dbCmd.CommandText = $"UPDATE {nameof(PDXElement.PackageInfo)} SET {nameof(PDXElement.SchemaVersion)} = @{nameof(PDXElement.SchemaVersion)}, {nameof(PDXElement.DatabaseEndElapsed)} = @{nameof(PDXElement.DatabaseEndElapsed)}, {nameof(PDXElement.ImportStatus)} = @{nameof(PDXElement.ImportStatus)}, SignatureStatus = @SignatureStatus;";
                _ = dbCmd.ExecuteNonQuery();

                // Throws when PackageInfo has no rows. The in-memory row keeps only the first
                // group of the hash, e.g. "1a2b", while the database gets the full value.
                DataRow dr = ds.Tables[nameof(PDXElement.PackageInfo)].Rows[0];
                dr[nameof(PDXElement.SchemaVersion)] = schemaVersion.Substring(0, 4);
                dr[nameof(PDXElement.DatabaseEndElapsed)] = elapsed;
                dr[nameof(PDXElement.ImportStatus)] = importStatus;
                dr["SignatureStatus"] = signatureStatus;

                string appRelease = ds.Tables[nameof(PDXElement.PackageInfo)].Rows[0].Field<string>(nameof(PDXElement.AppRelease)); // PDXplorer version
                string generatedBy = ds.Tables[nameof(PDXElement.PackageInfo)].Rows[0].Field<string>(nameof(PDXElement.GeneratedBy)); // .NET 4.0.30319; e.g.
                // signatureStatus must contain '['. Otherwise Substring(-1) throws and the method
                // returns false, after the UPDATE has already run.
                string signatureInfo = signatureStatus.Substring(signatureStatus.IndexOf('['));
                UserLog($"{appRelease}:{schemaVersion}  {elapsed}s  {generatedBy} {signatureInfo} {attachmentStatus}");

                string datasetInfo = GetDatasetInfo(ds);
                UserLog(datasetInfo);

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Send info to log file if quiet mode is not being used
        /// </summary>
        /// <param name="info"></param>
        private void UserLog(string info)
        {
            if (!GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.QuietModeLog))
            {
                Log.Info(info);
            }
        }

        /// <summary>
        /// Return MD5 hash of the sorted table names, column names and data types found in the key tables of the dataset.
        /// This is only used for indentifying different schema versions quickly, not for security.
        /// </summary>
        /// <param name="ds"></param>
        /// <returns>string of hexidecimal characters 0 to 9 and a to f</returns>
        private string GetDatasetSchemaHash(DataSet ds)
        {
            List<string> keyTables = new()
            {
                nameof(PDXElement.AddAttrIndex),
                nameof(PDXElement.BomRefDes),
                nameof(PDXElement.ItemMaster),
                nameof(PDXElement.ItemRelation),
                nameof(PDXElement.PackageInfo)
            };

            List<string> schemaList = new();
            foreach (DataTable table in ds.Tables)
            {
                // Only the key tables count. Sorting makes the hash independent of the order of
                // tables and columns.
                if (keyTables.Any(t => t == table.TableName))
                    foreach (DataColumn column in table.Columns)
                    {
                        schemaList.Add($"{table.TableName}.{column.ColumnName}:{column.DataType}");
                    }
            }
            schemaList.Sort();
            string schemaText = string.Join(";", schemaList);

            // https://docs.microsoft.com/en-us/dotnet/api/system.security.cryptography.md5?view=net-6.0
            using var md5 = System.Security.Cryptography.MD5.Create();
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(schemaText));

            var sb = new StringBuilder();
            // A hyphen follows every odd index, so the 16 MD5 bytes give eight groups of four hex
            // digits, e.g. "0123-4567-…". TrimEnd removes the final hyphen, leaving 39 characters.
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append($"{hash[i]:x2}");
                if (i % 2 == 1) sb.Append("-");
            }
            return sb.ToString().TrimEnd('-');
        }

        /// <summary>
        /// Return string of counts of each PDX object found in dataset e.g. "25:2356 180:151 330:57 350:3554 500:158 530:47 610:13 920:206"
        /// </summary>
        /// <param name="ds"></param>
        /// <returns>Integer object type and space delimited object count, prefixed by the object name when verbose.</returns>
        private string GetDatasetInfo(DataSet ds, bool verbose = false)
        {
            List<string> factTables = new()
            {
                nameof(PDXElement.AdditionalAttribute),
                nameof(PDXElement.AffectedItem),
                nameof(PDXElement.AsBuiltProduct),
                nameof(PDXElement.Attachment),
                nameof(PDXElement.BillOfMaterialItem),
                nameof(PDXElement.Change),
                nameof(PDXElement.Contact),
                nameof(PDXElement.Item),
                nameof(PDXElement.ManufacturerPart),
                nameof(PDXElement.SupplierPart),
            };

            var factsList = new StringBuilder();
            foreach (var tableName in factTables)
            {
                // Tables absent from the dataset are left out of the summary.
                if (ds.Tables.Contains(tableName))
                {
                    int typeId = 0;
                    // typeId stays 0 when the table name is not a PDXElement member.
                    if (Enum.TryParse(tableName, out PDXElement element))
                    {
                        typeId = (int)element;
                    }
                    if (verbose)
                    {
                        _ = factsList.AppendFormat($"{tableName}.");
                    }
                    // The type is padded to two digits, e.g. 5 gives "05:158".
                    _ = factsList.AppendFormat("{0:00}:{1} ", typeId, ds.Tables[tableName].Rows.Count);
                }
            }
            return factsList.ToString().Trim();
        }
    }
}
