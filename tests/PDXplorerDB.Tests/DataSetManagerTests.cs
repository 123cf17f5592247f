/*
 * Loads generated test packages through DataSetManager and checks the DataSet it builds. Load
 * opens the package as a zip archive and passes the XML entry to LoadDataset, setting the source
 * path and byte size first. The first test checks the package properties, block-numbered Int32
 * keys, parent links, tokens and derived tables, then writes the DataSet with DatabaseManager and
 * compares the SQLite tables. The other tests check generator classification, that a second load
 * on the same manager keeps no earlier tables, and refusal of bad input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace PDXplorerDB.Tests
{
    public class DataSetManagerTests : TempFolderTest
    {
        /// <summary>
        /// Loads the package as PackageManager.ConvertPackageData does.
        /// </summary>
        internal static bool Load(DataSetManager manager, string pdxPath)
        {
            // The source path and package size are set before LoadDataset, matching the order the
            // loader is expected to follow.
            manager.SourceDirectoryFile = pdxPath;
            manager.PackageFileBytes = new FileInfo(pdxPath).Length;
            using var fs = File.OpenRead(pdxPath);
            using var zip = new ZipFile(fs);
            bool loaded = manager.LoadDataset(DateTime.Now, zip, zip.GetEntry(Const.FilePdxXml));
            // Checked after loading, while the archive is still open, to confirm the package
            // really had entries.
            Assert.True(zip.Count > 0);
            return loaded;
        }

        /// <summary>
        /// Single throws when no row or more than one row matches, so each lookup also asserts
        /// uniqueness.
        /// </summary>
        private static DataRow Row(DataSet ds, string table, string column, string value) =>
            ds.Tables[table].AsEnumerable().Single(r => r.Field<string>(column) == value);

        [Fact]
        public void LoadDataset_GivesGlobalIdsParentsTokensAndDerivedTables_ThatTheDatabaseKeeps()
        {
            var manager = new DataSetManager();
            string pdx = TestPackage.Write(folder, TestPackage.GenericGenerator);
            Assert.True(Load(manager, pdx));
            DataSet ds = manager.PackageDataSet;

            Assert.Equal(GeneratorClass.NotClassified, manager.PDXGeneratorClass);
            Assert.Equal(TestPackage.GenericGenerator, manager.PackageGeneratedBy);
            Assert.Equal("PKG-42", manager.PackageDocumentIdentifier);
            Assert.Equal("Acme & Co", manager.PackageCopyright);
            Assert.Equal("Acme Corp", manager.PDXpertPackageOwner);
            // The package's own id is the first number in its element's block: enum value times
            // MaxTableObjects.
            Assert.Equal((int)PDXElement.ProductDataeXchangePackage * Const.MaxTableObjects, manager.PackageSequenceId);

            // Every element table has its Int32 key, numbered in its element's block and unique
            // across the DataSet.
            var ids = new List<int>();
            // These tables are built from others rather than read from elements, so their keys are
            // not checked against element blocks.
            string[] derived = { Const.TPackageInfo, Const.TItemMaster, Const.TBomRefDes, Const.TAddAttrIndex };
            foreach (DataTable table in ds.Tables.Cast<DataTable>().Where(t => Enum.IsDefined(typeof(PDXElement), t.TableName) && !derived.Contains(t.TableName)))
            {
                DataColumn key = table.Columns[table.TableName + Const.NameSuffixId];
                Assert.Equal(typeof(int), key.DataType);
                foreach (DataRow row in table.Rows)
                {
                    ids.Add(row.Field<int>(key));
                    // Keys are element * MaxTableObjects + n, so integer division returns the
                    // element number as long as n stays below MaxTableObjects.
                    Assert.Equal((int)Enum.Parse<PDXElement>(table.TableName), row.Field<int>(key) / Const.MaxTableObjects);
                }
            }
            // Keys are also unique across all element tables, not just within one table.
            Assert.Equal(ids.Count, ids.Distinct().Count());

            DataRow top = Row(ds, "Item", "itemIdentifier", "100-001");
            DataRow screw = Row(ds, "Item", "itemIdentifier", "100-002");
            int topId = top.Field<int>("Item_Id");
            Assert.Equal(topId, ds.Tables["Item"].Select("IsTopLevel = 'Yes'").Single().Field<int>("Item_Id"));
            // The index is zero-based within the Item table: 1 gives the second item, and 2 is
            // past the end of its two rows, giving -1.
            Assert.Equal(screw.Field<int>("Item_Id"), manager.GetElementRowId("Item", 1));
            Assert.Equal(-1, manager.GetElementRowId("Item", 2));

            // Selected by Jump_Id, which holds the top item's id in this package; the line's
            // parent is the single BillOfMaterial row.
            DataRow line = ds.Tables["BillOfMaterialItem"].Select("Jump_Id = " + topId).Single();
            Assert.Equal(ds.Tables["BillOfMaterial"].Rows[0].Field<int>("BillOfMaterial_Id"), line.Field<int>(Const.CParentId));
            Assert.Equal("R1,R2", line.Field<string>("RefDes"));
            // Tokens are stored in lower case, so "R1,R2" appears as "r1,r2".
            Assert.Contains("r1,r2", line.Field<string>(Const.CTokens));
            Assert.Single(ds.Tables["BillOfMaterialItem"].Select("[Tokens] LIKE '%torque%'"));
            // Attribute groups take the id of the item they belong to as their parent.
            Assert.Equal(topId, Row(ds, "AdditionalAttributes", "groupLabel", "PDXpert.Attributes").Field<int>(Const.CParentId));
            Assert.Equal("R1,R2", ds.Tables[Const.TBomRefDes].Rows.Cast<DataRow>().Single().Field<string>(Const.CBomRefDesRowSet));

            DataTable master = ds.Tables[Const.TItemMaster];
            // The generated package gives four ItemMaster rows, and the Change row appears among
            // them under its element name.
            Assert.Equal(4, master.Rows.Count);
            DataRow topMaster = master.Select("ItemMaster_Id = " + topId).Single();
            Assert.Equal(ds.Tables["Contact"].Rows[0].Field<int>("Contact_Id"), topMaster.Field<int>(Const.COwnerId));
            Assert.Equal("Yes", topMaster.Field<string>(Const.CIsTopLevel));
            int changeId = ds.Tables["Change"].Rows[0].Field<int>("Change_Id");
            Assert.Equal("Change", master.Select("ItemMaster_Id = " + changeId).Single().Field<string>(Const.CElementName));

            DataTable relation = ds.Tables[Const.TItemRelation];
            // RowSequence 10, quantity "2" and "R1,R2" come from the BOM line of the top item.
            DataRow bom = relation.Select($"RelationLabel = 'BOM' AND Parent_Id = {topId}", "RowSequence").Single();
            Assert.Equal(screw.Field<int>("Item_Id"), bom.Field<int>(Const.CChildId));
            Assert.Equal(("2", "R1,R2", 10), (bom.Field<string>(Const.CRowQuantity), bom.Field<string>(Const.CRowRefDes), bom.Field<int>(Const.CRowSequence)));
            Assert.Equal(changeId, relation.Select("RelationLabel = 'MarkupBOM'").Single().Field<int>(Const.CChangeId));
            DataRow file = relation.Select("RelationLabel = 'File'").Single();
            Assert.Equal((ds.Tables["Attachment"].Rows[0].Field<int>("Attachment_Id"), "spec.pdf"), (file.Field<int>(Const.CChildId), file.Field<string>(Const.CChildDescription)));
            Assert.Equal(screw.Field<int>("Item_Id"), relation.Select("RelationLabel = 'Reference'").Single().Field<int>(Const.CChildId));
            Assert.Equal(ds.Tables["ManufacturerPart"].Rows[0].Field<int>("ManufacturerPart_Id"), relation.Select("RelationLabel = 'Source'").Single().Field<int>(Const.CChildId));
            // None of the key or sort columns may be null in any relation row.
            Assert.All(new[] { Const.CParentId, Const.CChildId, Const.CChangeId, Const.CRelationRowSort, Const.CMarkupRowSort },
                c => Assert.DoesNotContain(relation.AsEnumerable(), r => r.IsNull(c)));

            DataRow info = ds.Tables[Const.TPackageInfo].Rows.Cast<DataRow>().Single();
            // The single PackageInfo row always uses id 0, records the generator text and keeps
            // only the file name.
            Assert.Equal((0, TestPackage.GenericGenerator, "package.pdx"), (info.Field<int>(Const.CPackageInfoId), info.Field<string>(Const.CGeneratedBy), info.Field<string>(Const.CImportFileName)));

            var database = new DatabaseManager(folder);
            DateTime jobStart = DateTime.Now;
            // Only the signature and count texts are passed here; DatasetToDatabase writes them
            // into PackageInfo.
            Assert.True(database.DatasetToDatabase(ds, pdx, jobStart, false, "Not signed [0]", "PAt1/PFi2"));
            using var connection = new SQLiteConnection($"Data Source={Path.Combine(folder, database.SQLiteFilename)}");
            connection.Open();
            using var command = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = 'table'", connection);
            var sqliteTables = new List<string>();
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    sqliteTables.Add(reader.GetString(0));
                }
            }
            // Every DataSet table, derived tables included, becomes a SQLite table with the same
            // name, and no others are created.
            Assert.Equal(ds.Tables.Cast<DataTable>().Select(t => t.TableName).OrderBy(n => n), sqliteTables.OrderBy(n => n));
            command.CommandText = "SELECT GeneratedBy || '|' || SignatureStatus || '|' || (SELECT COUNT(*) FROM ItemRelation) FROM PackageInfo WHERE PackageInfo_Id = 0";
            // The five relations checked above, BOM, MarkupBOM, File, Reference and Source, give
            // the count of 5.
            Assert.Equal(TestPackage.GenericGenerator + "|Not signed [0]|5", command.ExecuteScalar());
        }

        [Fact]
        public void LoadDataset_ClassifiesTheGenerator_AndKeepsNoTableOfThePreviousPackage()
        {
            var manager = new DataSetManager();
            Assert.True(Load(manager, TestPackage.Write(folder, TestPackage.PDXpertGenerator)));
            Assert.Equal(GeneratorClass.PDXpert, manager.PDXGeneratorClass);
            Assert.True(manager.PackageDataSet.Tables.Contains("Item"));

            string bare = @"<?xml version=""1.0""?><ProductDataeXchangePackage thisDocumentIdentifier=""P2"" thisDocumentGenerationDateTime=""x"" thisDocumentModificationDateTime=""x""/>";
            // The earlier package file is removed so that the bare package can be written under
            // the same name.
            File.Delete(Path.Combine(folder, "package.pdx"));
            Assert.True(Load(manager, TestPackage.Write(folder, null, bare)));
            Assert.Equal(GeneratorClass.NotSpecified, manager.PDXGeneratorClass);
            // Without a generator attribute the loader still fills in a generator text with at
            // least three '/'-separated parts.
            Assert.True(manager.PackageGeneratedBy.Split('/').Length >= 3);
            Assert.Equal("P2", manager.PackageDocumentIdentifier);
            // The tables that the package tab's metrics and the BOM tree read exist, empty and keyed.
            DataSet ds = manager.PackageDataSet;
            foreach (string table in new[] { "Attachment", "AdditionalAttribute", "AffectedItem", "BillOfMaterialItem", "Change", "Contact", "Item", "ManufacturerPart" })
            {
                Assert.Empty(ds.Tables[table].Rows);
                Assert.True(ds.Tables[table].Columns.Contains(table + Const.NameSuffixId));
            }
            // DataTable.Select throws if a named column is missing, so these queries also prove
            // the columns exist.
            Assert.Empty(ds.Tables["Attachment"].Select("isFileIn = 'Yes'"));
            Assert.Empty(ds.Tables["BillOfMaterialItem"].Select("Jump_Id = 0"));
            // Tables present in the first package but not in the bare one must be gone, so the
            // manager keeps nothing from the earlier load.
            Assert.False(ds.Tables.Contains("SupplierPart"));
            Assert.False(ds.Tables.Contains("BillOfMaterial"));
        }

        [Fact]
        public void LoadDataset_RefusesAMissingEntryAndTextThatIsNotXml()
        {
            var manager = new DataSetManager();
            // Text that is not XML makes LoadDataset return false rather than throw.
            Assert.False(Load(manager, TestPackage.Write(folder, null, "this is not a package")));
            using var fs = File.OpenRead(Path.Combine(folder, "package.pdx"));
            using var zip = new ZipFile(fs);
            // A null entry, as GetEntry returns for a missing file, is also refused.
            Assert.False(manager.LoadDataset(DateTime.Now, zip, null));
        }
    }
}
