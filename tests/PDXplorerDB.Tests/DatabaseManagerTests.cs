/*
 * Writes small DataSets through DatabaseManager and inspects the resulting SQLite file.
 * SmallDataSet supplies an Item table with block-numbered ids and a PackageInfo row, and Strings
 * joins the first three columns of each result row with '|'. The tests check column types, primary
 * key and index naming, the text written back to PackageInfo, that a failing row leaves no tables,
 * and that a clashing file name gets the process id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PDXplorerDB.Tests
{
    public class DatabaseManagerTests : TempFolderTest
    {
        private static DataSet SmallDataSet()
        {
            var ds = new DataSet();
            DataTable item = ds.Tables.Add("Item");
            item.Columns.Add("Item_Id", typeof(int));
            item.Columns.Add("itemIdentifier", typeof(string));
            item.Columns.Add("itemUniqueIdentifier", typeof(string));
            item.Columns.Add("Parent_Id", typeof(int));
            // Both ids fall in one element block, and Parent_Id points into another block.
            item.Rows.Add(45000000, "100-001", "I1", 46000000);
            item.Rows.Add(45000001, "100-002", "I2", 46000000);
            DataTable info = ds.Tables.Add("PackageInfo");
            info.Columns.Add("PackageInfo_Id", typeof(int));
            foreach (string column in new[] { "AppRelease", "GeneratedBy", "SchemaVersion", "DatabaseEndElapsed", "ImportStatus", "SignatureStatus" })
            {
                info.Columns.Add(column, typeof(string));
            }
            // Only the first three columns get values; the others stay DBNull until
            // DatasetToDatabase fills them.
            info.Rows.Add(0, "1.0.0.3", "Sample Labs Co/Bench/1/2");
            return ds;
        }

        private static List<string> Strings(SQLiteConnection connection, string sql)
        {
            var values = new List<string>();
            using var command = new SQLiteCommand(sql, connection);
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                // Each row must have at least three columns, since exactly the first three are
                // read.
                values.Add(string.Join("|", reader.GetValue(0), reader.GetValue(1), reader.GetValue(2)));
            }
            return values;
        }

        [Fact]
        public void DatasetToDatabase_WritesKeysIndexesAndTheImportResult()
        {
            DataSet ds = SmallDataSet();
            var database = new DatabaseManager(folder);
            // The file name is built from the package's base name and the job start, with any
            // folder dropped: 2026-03-04 05:06:07 becomes 20260304T050607.
            Assert.True(database.DatasetToDatabase(ds, Path.Combine("packages", "bracket.pdx"), new DateTime(2026, 3, 4, 5, 6, 7), false, "Signed [1]", "PAt0/PFi1"));
            Assert.Equal("PDXplorer-bracket-20260304T050607.sqlite", database.SQLiteFilename);

            using var connection = new SQLiteConnection($"Data Source={Path.Combine(folder, database.SQLiteFilename)}");
            connection.Open();
            // Int32 columns become INTEGER and string columns TEXT; only the element key column is
            // the primary key.
            Assert.Equal(new[] { "Item_Id|INTEGER|1", "itemIdentifier|TEXT|0", "itemUniqueIdentifier|TEXT|0", "Parent_Id|INTEGER|0" },
                Strings(connection, "SELECT name, type, pk FROM pragma_table_info('Item')"));
            // Indexes are named Table_Column and are created for Parent_Id and the identifier
            // columns, but not for the key.
            Assert.Equal(new[] { "Item_Parent_Id|Item|Parent_Id", "Item_itemIdentifier|Item|itemIdentifier", "Item_itemUniqueIdentifier|Item|itemUniqueIdentifier" },
                Strings(connection, "SELECT m.name, m.tbl_name, i.name FROM sqlite_master m, pragma_index_info(m.name) i WHERE m.type = 'index' ORDER BY m.name"));
            Assert.Equal(new[] { "45000000|100-001|I1", "45000001|100-002|I2" },
                Strings(connection, "SELECT Item_Id, itemIdentifier, itemUniqueIdentifier FROM Item ORDER BY Item_Id"));

            // The third expression is already joined with '|', so the split yields four parts:
            // schema version, elapsed seconds, import status and signature status.
            string[] written = Strings(connection, "SELECT SchemaVersion, DatabaseEndElapsed, ImportStatus || '|' || SignatureStatus FROM PackageInfo")[0].Split('|');
            // The schema version is eight groups of four lowercase hex digits.
            Assert.Matches("^[0-9a-f]{4}(-[0-9a-f]{4}){7}$", written[0]);
            Assert.True(double.TryParse(written[1], out _));
            Assert.Equal($"'bracket.pdx' to '{database.SQLiteFilename}' in {written[1]}s.", written[2]);
            Assert.Equal("Signed [1]", written[3]);

            DataRow info = ds.Tables["PackageInfo"].Rows[0];
            // The DataSet row is updated too, but holds only the first four characters of the
            // stored schema version.
            Assert.Equal(written[0].Substring(0, 4), info["SchemaVersion"]);
            Assert.Equal("Signed [1]", info["SignatureStatus"]);
        }

        [Fact]
        public void DatasetToDatabase_ReturnsFalseAndKeepsNoRows_WhenARowCannotBeWritten()
        {
            DataSet ds = SmallDataSet();
            // A second row with key 45000000 breaks the primary key when written.
            ds.Tables["Item"].Rows.Add(45000000, "100-003", "I3", 46000000);
            var database = new DatabaseManager(folder);
            Assert.False(database.DatasetToDatabase(ds, "bracket.pdx", new DateTime(2026, 3, 4, 5, 6, 7), false, "Signed [1]", string.Empty));

            using var connection = new SQLiteConnection($"Data Source={Path.Combine(folder, database.SQLiteFilename)}");
            connection.Open();
            using var count = new SQLiteCommand("SELECT count(*) FROM sqlite_master WHERE type = 'table'", connection);
            // After the failure the file holds no tables at all, so no part of the import is kept.
            Assert.Equal(0L, count.ExecuteScalar());
        }

        [Fact]
        public void DatasetToDatabase_MakesTheFileNameUnique_WhenAnotherInstanceHasTheSameFile()
        {
            var jobStart = new DateTime(2026, 3, 4, 5, 6, 7);
            // An empty file with the name the job would use already exists.
            File.WriteAllText(Path.Combine(folder, "PDXplorer-bracket-20260304T050607.sqlite"), string.Empty);
            var database = new DatabaseManager(folder);
            Assert.True(database.DatasetToDatabase(SmallDataSet(), "bracket.pdx", jobStart, true, "Signed [1]", string.Empty));
            // With the flag true and the name taken, the process id is added after "PDXplorer",
            // giving a distinct name.
            Assert.Equal($"PDXplorer{Process.GetCurrentProcess().Id}-bracket-20260304T050607.sqlite", database.SQLiteFilename);
            Assert.True(File.Exists(Path.Combine(folder, database.SQLiteFilename)));
        }
    }
}
