/*
 * Loads the test package, writes it to a SQLite database, and runs every query in the shipped
 * query database against it. Each query's {0} placeholder is filled with the id of the first row
 * of the query's element. A second test ties the query database's user_version to the program
 * version.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace PDXplorerDB.Tests
{
    public class QueryDatabaseTests : TempFolderTest
    {
        /// <summary>
        /// The query database is looked up beside the assembly that holds DataSetManager, so it has
        /// to be copied into the build output.
        /// </summary>
        private readonly string shippedQueries = Path.Combine(Path.GetDirectoryName(typeof(DataSetManager).Assembly.Location), Const.FileSQLiteQueryDb);

        /// <summary>
        /// Runs the SQL and returns all of its rows in a new table.
        /// </summary>
        private static DataTable Fill(SQLiteConnection connection, string sql)
        {
            using var adapter = new SQLiteDataAdapter(new SQLiteCommand(sql, connection));
            var table = new DataTable();
            adapter.Fill(table);
            return table;
        }

        [Fact]
        public void EveryShippedQuery_RunsAgainstThePackageDatabase_WithTheIdOfItsElement()
        {
            var manager = new DataSetManager();
            // A second BOM line, find number 2, after the line with find number 10.
            string pdx = TestPackage.Write(folder, null, TestPackage.Xml(TestPackage.PDXpertGenerator).Replace("</BillOfMaterial>",
                @"<BillOfMaterialItem proprietarySequenceIdentifier=""2"" billOfMaterialItemIdentifier=""100-009"" itemQuantity=""1""/></BillOfMaterial>"));
            Assert.True(DataSetManagerTests.Load(manager, pdx));
            DataSet ds = manager.PackageDataSet;
            var database = new DatabaseManager(folder);
            Assert.True(database.DatasetToDatabase(ds, pdx, DateTime.Now, false, "Not signed [0]", string.Empty));

            // Opened read-only so the tests cannot change the shipped file.
            using var queries = new SQLiteConnection($"Data Source={shippedQueries};Read Only=True");
            queries.Open();
            DataTable shipped = Fill(queries, "SELECT * FROM Query");
            using var package = new SQLiteConnection($"Data Source={Path.Combine(folder, database.SQLiteFilename)}");
            package.Open();

            int rowsReturned = 0;
            foreach (DataRow query in shipped.Rows)
            {
                string element = query.Field<string>("Element");
                string name = query.Field<string>("Name");
                // Queries for the item-master element take their row id from the Item table; every
                // other element uses its own name as the table.
                string idTable = element != Const.TItemMaster ? element : "Item";
                // The id of row 0 must be positive; on failure the message names the element and
                // the query.
                int id = manager.GetElementRowId(idTable, 0);
                Assert.True(id > 0, $"{element}: {name}");
                string sql = query.Field<string>("SQL");
                Assert.Contains("SELECT", sql);
                // Only SQL that contains {0} goes through string.Format. Row counts are summed, so
                // a single query that returns nothing still passes.
                rowsReturned += Fill(package, sql.Contains("{0}") ? string.Format(sql, id) : sql).Rows.Count;
            }
            Assert.True(rowsReturned > 0);
            // Single() requires exactly one bill-of-materials query for Item.
            string bom = shipped.Select("Element = 'Item' AND Name = 'Bill of materials'").Single().Field<string>("SQL");
            // Find 10 comes first in the XML and the added line with find 2 comes second. The
            // expected order 2, 10 matches neither insertion order nor text order, where "10"
            // sorts before "2", so the query has to sort find numbers as numbers.
            Assert.Equal(new[] { "2", "10" }, Fill(package, string.Format(bom, manager.GetElementRowId("Item", 0))).AsEnumerable().Select(r => r.Field<string>("Find")));
        }

        [Fact]
        public void ShippedUserVersion_IsTheFourthPartOfTheProgramVersion()
        {
            string release = FileVersionInfo.GetVersionInfo(typeof(DataSetManager).Assembly.Location).ProductVersion;
            using var queries = new SQLiteConnection($"Data Source={shippedQueries};Read Only=True");
            queries.Open();
            using var command = new SQLiteCommand("PRAGMA user_version;", queries);
            // The product version must have exactly four dot-separated parts.
            Assert.Equal(4, release.Split('.').Length);
            Assert.Equal(release.Split('.')[3], command.ExecuteScalar().ToString());
        }
    }
}
