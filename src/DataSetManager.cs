/*
 * Reads one XML entry from an open zip archive into a DataSet and reshapes it for the grids and
 * the SQLite working file. LoadDataset runs a fixed sequence of steps: read the generated_by
 * instruction, parse the XML, renumber every inferred row so that ids are unique across tables,
 * add Parent_Id and Jump_Id links, and index rows by id and by unique identifier. It then builds
 * the derived tables from those indexes and adds search tokens and a PackageInfo row. The private
 * dictionaries and the Package properties are state that these steps share for the package being
 * loaded. ResetPackage clears that state at the start of a load and after any failure, so a failed
 * load leaves an empty DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

using ICSharpCode.SharpZipLib.Zip;
using NLog;

namespace PDXplorerDB
{
    /// <summary>
    /// Loads a package's pdx.xml into the DataSet that the grids, trees, detail tabs and the
    /// SQLite working file read: the element tables that DataSet.ReadXml infers, renumbered so
    /// that every row id is unique in the whole DataSet, plus the derived tables PackageInfo,
    /// ItemMaster, ItemRelation, BomRefDes and AddAttrIndex.
    /// </summary>
    class DataSetManager
    {
        static private readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Used when the package has no generated_by instruction; callers read parts 0 to 2.
        /// </summary>
        private const string GeneratorNotSpecified = "Not specified/Not specified/0";

        /// <summary>
        /// Keys are vendor parts in the form ClassifyGenerator produces: lower case, with
        /// everything except letters and digits removed. A vendor name written with spaces, dots or
        /// commas therefore still matches its joined key.
        /// </summary>
        private static readonly Dictionary<string, GeneratorClass> GeneratorVendors = new()
        {
            { "agile", GeneratorClass.AgileOracle },
            { "agilesoftware", GeneratorClass.AgileOracle },
            { "oracle", GeneratorClass.AgileOracle },
            { "aras", GeneratorClass.ArasMinerva },
            { "conceptlogix", GeneratorClass.ArasMinerva },
            { "minerva", GeneratorClass.ArasMinerva },
            { "minervagroup", GeneratorClass.ArasMinerva },
            { "minervagroupas", GeneratorClass.ArasMinerva },
            { "arena", GeneratorClass.ArenaSolutions },
            { "arenasolutions", GeneratorClass.ArenaSolutions },
            { "eosdefencesystems", GeneratorClass.EOSDefenceSystems },
            { "mastercontrol", GeneratorClass.MasterControl },
            { "openvisionsoftware", GeneratorClass.OpenVision },
            { "philipselectronics", GeneratorClass.PhilipsElectronics },
            { "philipselectronicsnetherlands", GeneratorClass.PhilipsElectronics },
            { "philipsmedizinsysteme", GeneratorClass.PhilipsMedizinSysteme },
            { "sap", GeneratorClass.SAP },
            { "sapag", GeneratorClass.SAP },
            { "siemens", GeneratorClass.Siemens },
            { "siemensag", GeneratorClass.Siemens },
        };

        /// <summary>
        /// Element tables that the views read without a check; a package that lacks one gets it empty.
        /// </summary>
        private static readonly string[] ViewedTables =
        {
            nameof(PDXElement.Attachment), nameof(PDXElement.AdditionalAttribute), nameof(PDXElement.AffectedItem), nameof(PDXElement.BillOfMaterialItem),
            nameof(PDXElement.Change), nameof(PDXElement.Contact), nameof(PDXElement.Item), nameof(PDXElement.ManufacturerPart),
        };

        // Row lookups of the package being loaded, by global row id.
        private Dictionary<int, DataRow> rowById = new();
        /// <summary>
        /// The 1-based order of each element row among the rows of its own table that share its
        /// Parent_Id. IndexRows fills it and Position reads it.
        /// </summary>
        private Dictionary<DataRow, int> positionOf = new();
        /// <summary>
        /// Item, ManufacturerPart and Contact rows keyed by their unique identifier text. For a
        /// repeated identifier the first row in table order is kept, and rows with an empty
        /// identifier are left out, so an empty lookup key never matches.
        /// </summary>
        private Dictionary<string, DataRow> itemByUniqueId = new();
        private Dictionary<string, DataRow> partByUniqueId = new();
        /// <summary>
        /// Resolves owner and originator contacts to their global row id and their names.
        /// </summary>
        private Dictionary<string, DataRow> contactByUniqueId = new();

        /// <summary>
        /// Replaced only when a load succeeds. ResetPackage puts an empty DataSet here before every
        /// load and after a failure.
        /// </summary>
        public DataSet PackageDataSet { get; private set; } = new DataSet();

        /// <summary>
        /// After a successful load this holds at least two slashes, so splitting it on '/' gives at
        /// least three parts even for a bare vendor name.
        /// </summary>
        public string PackageGeneratedBy { get; private set; } = GeneratorNotSpecified;

        public GeneratorClass PDXGeneratorClass { get; private set; } = GeneratorClass.NotSpecified;

        /// <summary>
        /// The global row id of the single ProductDataeXchangePackage row, not a number read from
        /// the XML.
        /// </summary>
        public int PackageSequenceId { get; private set; }

        public string PackageDocumentIdentifier { get; private set; } = string.Empty;

        public string PackageContactName { get; private set; } = string.Empty;

        public string PackageContactId { get; private set; } = string.Empty;

        public string PackageType { get; private set; } = string.Empty;

        public string PackageDataSource { get; private set; } = string.Empty;

        public string PackageCopyright { get; private set; } = string.Empty;

        public string PDXpertPackageOwner { get; private set; } = string.Empty;

        /// <summary>
        /// PackageFileBytes, PackageFileMD5Digest and SourceDirectoryFile are set by the caller and
        /// left alone by ResetPackage. They must be set before LoadDataset to appear in the
        /// PackageInfo row, which stores only the file name of SourceDirectoryFile.
        /// </summary>
        public long PackageFileBytes { get; set; }

        public string PackageFileMD5Digest { get; set; } = string.Empty;

        public string SourceDirectoryFile { get; set; } = string.Empty;

        public string InnerDirectoryFile { get; set; } = string.Empty;

        /// <summary>
        /// Build a new DataSet from the package XML entry; the zip stays open for the caller.
        /// </summary>
        /// <returns>False when the entry is missing, is not XML or is not a PDX package</returns>
        public bool LoadDataset(DateTime dtBegin, ZipFile zip, ZipEntry xmlEntry)
        {
            // Clears the previous package first, so even the early false returns leave no rows or
            // lookups from an earlier load behind.
            ResetPackage();
            if (zip == null || xmlEntry == null)
            {
                return false;
            }

            try
            {
                byte[] xml;
                // The entry is copied to a byte array because it is parsed twice, once for the
                // generated_by instruction and once by ReadXml, and each pass needs its own stream
                // that starts at the first byte.
                using (var ms = new MemoryStream())
                {
                    using (Stream input = zip.GetInputStream(xmlEntry))
                    {
                        input.CopyTo(ms);
                    }
                    xml = ms.ToArray();
                }

                string generatedBy = ReadGeneratedBy(xml);
                var ds = new DataSet();
                using (XmlReader reader = CreateReader(xml))
                {
                    // InferSchema makes a table for each repeated or nested element and links
                    // parent and child tables with generated id columns and relations.
                    // RenumberRows rewrites those columns afterwards.
                    ds.ReadXml(reader, XmlReadMode.InferSchema);
                }
                // A PDX package has exactly one root element row. Any other XML that parses is
                // rejected here, before any package property is set.
                if (!ds.Tables.Contains(nameof(PDXElement.ProductDataeXchangePackage))
                    || ds.Tables[nameof(PDXElement.ProductDataeXchangePackage)].Rows.Count != 1)
                {
                    return false;
                }

                // The stored text is trimmed and padded with slashes, e.g. 'Vendor' becomes
                // 'Vendor//'. Classification below uses the raw instruction text instead, so the
                // padding does not affect it.
                PackageGeneratedBy = string.IsNullOrWhiteSpace(generatedBy) ? GeneratorNotSpecified : generatedBy.Trim();
                while (PackageGeneratedBy.Count(c => c == '/') < 2)
                {
                    PackageGeneratedBy += "/";
                }
                PDXGeneratorClass = ClassifyGenerator(generatedBy);

                // The added tables have no columns yet. RenumberRows gives them an id column and
                // AddParentColumns gives them the link columns, so the views can query them as
                // empty tables.
                foreach (string tableName in ViewedTables.Where(t => !ds.Tables.Contains(t)))
                {
                    ds.Tables.Add(tableName);
                }
                // The element tables are captured before any derived table is added. Only these
                // tables get Parent_Id and Jump_Id, and only they, with ItemMaster and
                // ItemRelation, get search tokens.
                List<DataTable> elementTables = ds.Tables.Cast<DataTable>().ToList();
                // The order of these steps matters. Ids must be final before parent links are
                // taken, and IndexRows needs Parent_Id on every table present.
                // SetPackageProperties and AddItemMaster need the unique-id indexes. AddBomRefDes
                // writes the RefDes column that AddItemRelation copies, and AddItemRelation needs
                // ItemMaster. Tokens are built only once all text values are in place.
                RenumberRows(ds);
                AddParentColumns(elementTables);
                EnsureColumns(ds);
                IndexRows(ds);
                SetPackageProperties(ds);
                AddBomRefDes(ds);
                AddItemMaster(ds);
                AddItemRelation(ds);
                AddAttrIndex(ds);
                foreach (DataTable table in elementTables.Append(ds.Tables[Const.TItemMaster]).Append(ds.Tables[Const.TItemRelation]))
                {
                    AddTokens(table);
                }
                // Added last so that its elapsed time covers the whole build. PackageInfo gets no
                // token column.
                AddPackageInfo(ds, dtBegin);
                // Marks every added and changed row as unchanged, so the finished DataSet carries
                // no pending changes.
                ds.AcceptChanges();

                PackageDataSet = ds;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from reading, parsing or building ends here, including a
                // dictionary lookup that finds no id. The package state is cleared and false is
                // returned.
                Log.Error(ex);
                ResetPackage();
            }
            return false;
        }

        /// <summary>
        /// The id of the row at the offset in the table, or -1 when there is no such row.
        /// </summary>
        public int GetElementRowId(string tableName, int offset)
        {
            // Offset is the zero-based row position in the table, not an id. The method also
            // returns -1 when no package is loaded, because the empty DataSet has no tables and
            // the lookup gives null.
            DataTable table = PackageDataSet.Tables[tableName];
            string idColumn = tableName + Const.NameSuffixId;
            if (table == null || !table.Columns.Contains(idColumn) || offset < 0 || offset >= table.Rows.Count)
            {
                return -1;
            }
            return table.Rows[offset].Field<int>(idColumn);
        }

        /// <summary>
        /// Returns every property and lookup that LoadDataset derives to its empty state. The file
        /// properties set by the caller are kept.
        /// </summary>
        private void ResetPackage()
        {
            PackageDataSet = new DataSet();
            PackageGeneratedBy = GeneratorNotSpecified;
            PDXGeneratorClass = GeneratorClass.NotSpecified;
            PackageSequenceId = 0;
            PackageDocumentIdentifier = PackageContactName = PackageContactId = string.Empty;
            PackageType = PackageDataSource = PackageCopyright = PDXpertPackageOwner = string.Empty;
            rowById = new();
            positionOf = new();
            itemByUniqueId = new();
            partByUniqueId = new();
            contactByUniqueId = new();
        }

        /// <summary>
        /// The encrypted wrapper that this program writes carries an inline DTD, so DTDs are
        /// parsed; nothing outside the document is resolved.
        /// </summary>
        private static XmlReader CreateReader(byte[] xml)
        {
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Parse,
                XmlResolver = null
            };
            // Each call wraps the same bytes in a new stream, so every reader starts at the first
            // byte.
            return XmlReader.Create(new MemoryStream(xml), settings);
        }

        /// <summary>
        /// The text of the generated_by processing instruction before the root element.
        /// </summary>
        private static string ReadGeneratedBy(byte[] xml)
        {
            using XmlReader reader = CreateReader(xml);
            // Only nodes before the root element are examined, and the loop stops at the first
            // element, so an instruction of that name inside the document is ignored. The first
            // matching instruction wins.
            while (reader.Read() && reader.NodeType != XmlNodeType.Element)
            {
                if (reader.NodeType == XmlNodeType.ProcessingInstruction && reader.Name == "generated_by")
                {
                    return reader.Value;
                }
            }
            return string.Empty;
        }

        private static GeneratorClass ClassifyGenerator(string generatedBy)
        {
            if (string.IsNullOrWhiteSpace(generatedBy))
            {
                return GeneratorClass.NotSpecified;
            }

            // Each slash-separated part is lower-cased and reduced to letters and digits. For
            // example, 'Some Vendor, Inc./Tool-X/1.0' gives 'somevendorinc', 'toolx' and '10'.
            string[] parts = generatedBy.Split('/')
                .Select(p => new string(p.ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray()))
                .ToArray();
            string product = parts.Length > 1 ? parts[1] : string.Empty;
            // The longer editor prefix is tested before the shorter prefix it begins with.
            // Otherwise every editor package would match the second test.
            if (product.StartsWith("pdxplorereditor"))
            {
                return GeneratorClass.PDXplorerEditor;
            }
            if (product.StartsWith("pdxplorer"))
            {
                return GeneratorClass.PDXplorerDB;
            }
            // This product name must match exactly, while the two tests above match on a prefix.
            if (product == "pdxpert")
            {
                return GeneratorClass.PDXpert;
            }
            // Split always gives at least one part, so parts[0] exists. A vendor part that is not
            // in GeneratorVendors gives NotClassified.
            return GeneratorVendors.TryGetValue(parts[0], out GeneratorClass vendor) ? vendor : GeneratorClass.NotClassified;
        }

        /// <summary>
        /// Gives every table a key column "Table_Id" numbered (int)PDXElement.Table *
        /// MaxTableObjects + n, and renumbers the key columns that ReadXml inferred, and the
        /// foreign keys that refer to them, the same way. Tables without a PDXElement member get
        /// the blocks after the last member.
        /// </summary>
        private void RenumberRows(DataSet ds)
        {
            // The parent table name, child table and first child column of each inferred relation
            // are saved before the relations are dropped. They are needed to rewrite the foreign
            // keys once the ids change.
            var relations = ds.Relations.Cast<DataRelation>()
                .Select(r => (Parent: r.ParentTable.TableName, Child: r.ChildTable, Column: r.ChildColumns[0].ColumnName))
                .ToList();
            // The id rewrites below run with no relations or constraints left on any table.
            // Foreign keys are removed before the rest because a unique constraint cannot be
            // removed while a foreign key still refers to it.
            ds.EnforceConstraints = false;
            ds.Relations.Clear();
            foreach (DataTable table in ds.Tables)
            {
                foreach (Constraint fk in table.Constraints.OfType<ForeignKeyConstraint>().ToList())
                {
                    table.Constraints.Remove(fk);
                }
            }
            foreach (DataTable table in ds.Tables)
            {
                table.Constraints.Clear();
            }

            // Tables that are not PDXElement members get element numbers after the largest member
            // value, one each in table order, so their id blocks follow all the known blocks.
            int nextUnknownElement = Enum.GetValues(typeof(PDXElement)).Cast<int>().Max() + 1;
            var newIdByOldId = new Dictionary<string, Dictionary<int, int>>();
            foreach (DataTable table in ds.Tables)
            {
                if (!Enum.TryParse(table.TableName, out PDXElement element) || element == PDXElement.ElementNotDefined)
                {
                    element = (PDXElement)nextUnknownElement++;
                }
                // Example: for element value 5 and MaxTableObjects M, rows 0, 1 and 2 get ids 5M,
                // 5M+1 and 5M+2. Ids stay unique across the DataSet only while each table has
                // fewer than M rows.
                int idBase = (int)element * Const.MaxTableObjects;

                string idColumn = table.TableName + Const.NameSuffixId;
                DataColumn column = table.Columns[idColumn];
                // A table with no inferred id column, such as the empty ones LoadDataset adds,
                // gets a new int column placed first.
                if (column == null)
                {
                    column = table.Columns.Add(idColumn, typeof(int));
                    column.SetOrdinal(0);
                }
                // Both flags are turned off so that the computed ids can be written over the
                // inferred values.
                column.AutoIncrement = false;
                column.ReadOnly = false;

                var map = new Dictionary<int, int>();
                for (int n = 0; n < table.Rows.Count; n++)
                {
                    DataRow row = table.Rows[n];
                    // Only old values that are ints go into the map. A row without one still gets
                    // a new id, but no foreign key can refer to it.
                    if (row[column] is int oldId)
                    {
                        map[oldId] = idBase + n;
                    }
                    row[column] = idBase + n;
                }
                // Every row now has an id, so nulls are refused from here on.
                column.AllowDBNull = false;
                newIdByOldId[table.TableName] = map;
            }

            foreach (var (parent, child, columnName) in relations)
            {
                // Each saved foreign key is rewritten through its parent table's map. A value with
                // no entry in the map throws, which fails the load.
                Dictionary<int, int> map = newIdByOldId[parent];
                DataColumn column = child.Columns[columnName];
                foreach (DataRow row in child.Rows)
                {
                    if (row[column] is int oldId)
                    {
                        row[column] = map[oldId];
                    }
                }
            }
        }

        /// <summary>
        /// Parent_Id is the id of the element that holds the row (0 for the root) and Jump_Id the
        /// id of that element's own holder, so a BOM line's Jump_Id is the Item owning its
        /// BillOfMaterial.
        /// </summary>
        private void AddParentColumns(List<DataTable> elementTables)
        {
            // Maps every element row id to its Parent_Id. The first pass fills it and the second
            // reads it. The second pass must wait until all tables are done, because a parent's
            // table may come later in the list.
            var parentOf = new Dictionary<int, int>();
            foreach (DataTable table in elementTables)
            {
                string idColumn = table.TableName + Const.NameSuffixId;
                // The inferred foreign keys are the int columns ending in the id suffix, other
                // than the table's own key. Parent_Id is added after this scan, so it is not
                // counted.
                DataColumn[] foreignKeys = table.Columns.Cast<DataColumn>()
                    .Where(c => c.ColumnName.EndsWith(Const.NameSuffixId) && c.ColumnName != idColumn && c.DataType == typeof(int))
                    .ToArray();
                DataColumn parentColumn = table.Columns.Add(Const.CParentId, typeof(int));
                foreach (DataRow row in table.Rows)
                {
                    // The first non-null foreign key names the holder. A row with none, such as
                    // the package root, gets 0, because FirstOrDefault over ints gives 0.
                    int parentId = foreignKeys.Select(c => row[c]).OfType<int>().FirstOrDefault();
                    row[parentColumn] = parentId;
                    parentOf[row.Field<int>(idColumn)] = parentId;
                }
            }
            foreach (DataTable table in elementTables)
            {
                DataColumn jumpColumn = table.Columns.Add(Const.CJumpId, typeof(int));
                foreach (DataRow row in table.Rows)
                {
                    // Jump_Id is the holder's own Parent_Id. It is 0 when this row's Parent_Id is
                    // 0 or is not the id of an element row.
                    row[jumpColumn] = parentOf.TryGetValue(row.Field<int>(Const.CParentId), out int jumpId) ? jumpId : 0;
                }
            }
        }

        /// <summary>
        /// Columns that the views read whether or not the package has the attribute.
        /// </summary>
        private static void EnsureColumns(DataSet ds)
        {
            // Missing columns are added as string columns holding null, which Text reads as empty.
            // A table absent from the package is not created; of these four, only
            // AdditionalAttributes can be absent, since LoadDataset adds the others.
            var required = new Dictionary<string, string[]>
            {
                { nameof(PDXElement.Item), new[] { Const.CXItemIdentifier, Const.CXItemUniqueIdentifier, Const.CXGlobalProductTypeCode, Const.CXRevisionIdentifier, Const.CXDescription, Const.CXIsTopLevel } },
                { nameof(PDXElement.BillOfMaterialItem), new[] { Const.CXBillOfMaterialItemUniqueIdentifier, Const.CXProprietarySequenceIdentifier, Const.CXItemQuantity, Const.CRowRefDes } },
                { nameof(PDXElement.Attachment), new[] { Const.CXIsFileIn, Const.CXFileSize, Const.CXUniversalResourceIdentifier, Const.CXFileIdentifier, Const.CXReferenceName } },
                { nameof(PDXElement.AdditionalAttributes), new[] { Const.CXGroupLabel } },
            };
            foreach (var (tableName, columns) in required)
            {
                DataTable table = ds.Tables[tableName];
                foreach (string column in columns)
                {
                    if (table != null && !table.Columns.Contains(column))
                    {
                        table.Columns.Add(column, typeof(string));
                    }
                }
            }
        }

        /// <summary>
        /// Must run while the DataSet holds only element tables, because it reads Parent_Id from
        /// every table present. Derived tables added later are not indexed, so Ancestor and
        /// Position see only element rows.
        /// </summary>
        private void IndexRows(DataSet ds)
        {
            foreach (DataTable table in ds.Tables)
            {
                var countByParent = new Dictionary<int, int>();
                foreach (DataRow row in table.Rows)
                {
                    rowById[Id(row)] = row;
                    int parentId = row.Field<int>(Const.CParentId);
                    // Positions are counted per table and per holder. Three BOM lines under one
                    // BillOfMaterial get 1, 2 and 3, and the first line under the next
                    // BillOfMaterial starts again at 1.
                    countByParent[parentId] = positionOf[row] = countByParent.GetValueOrDefault(parentId) + 1;
                }
            }
            itemByUniqueId = UniqueIdIndex(ds, nameof(PDXElement.Item), Const.CXItemUniqueIdentifier);
            partByUniqueId = UniqueIdIndex(ds, nameof(PDXElement.ManufacturerPart), Const.CXManufacturerPartUniqueIdentifier);
            contactByUniqueId = UniqueIdIndex(ds, nameof(PDXElement.Contact), Const.CXContactUniqueIdentifier);
        }

        /// <summary>
        /// Returns an empty index when the table or the column is missing.
        /// </summary>
        private static Dictionary<string, DataRow> UniqueIdIndex(DataSet ds, string tableName, string columnName)
        {
            var index = new Dictionary<string, DataRow>();
            DataTable table = ds.Tables[tableName];
            if (table != null && table.Columns.Contains(columnName))
            {
                foreach (DataRow row in table.Rows)
                {
                    // A null cell is not a string, so 'as' gives null and the row is skipped along
                    // with the empty ones.
                    string key = row[columnName] as string;
                    if (!string.IsNullOrEmpty(key))
                    {
                        // TryAdd keeps the first row for a repeated identifier.
                        index.TryAdd(key, row);
                    }
                }
            }
            return index;
        }

        private void SetPackageProperties(DataSet ds)
        {
            // LoadDataset has already checked that this table holds exactly one row.
            DataRow row = ds.Tables[nameof(PDXElement.ProductDataeXchangePackage)].Rows[0];
            PackageSequenceId = Id(row);
            PackageDocumentIdentifier = Text(row, Const.CXThisDocumentIdentifier).Trim();
            PackageContactName = Text(row, Const.CXOriginatedByContactName);
            PackageContactId = Text(row, Const.CXOriginatedByContactUniqueIdentifier);
            PackageType = Text(row, Const.CXPackageType);
            PackageDataSource = Text(row, Const.CXDataSource);
            PackageCopyright = Text(row, Const.CXThisDocumentCopyright);

            // The organisation of the originating contact, else its name as the package states it.
            PDXpertPackageOwner = PackageContactName;
            // The empty identifier is never in the index, so a package with no originator id keeps
            // the contact name as owner. A matching contact that has neither a business name nor a
            // contact name gives an empty owner.
            if (contactByUniqueId.TryGetValue(PackageContactId, out DataRow contact))
            {
                PDXpertPackageOwner = FirstText(contact, Const.CXBusinessName, Const.CXContactName);
            }
        }

        /// <summary>
        /// The reference designators of each BOM line, comma-separated, in BomRefDes and in the
        /// line's RefDes column.
        /// </summary>
        private void AddBomRefDes(DataSet ds)
        {
            // The table is added even when the package has no designators, so readers always find
            // it.
            DataTable bomRefDes = ds.Tables.Add(Const.TBomRefDes);
            bomRefDes.Columns.Add(Const.CBomRefDesItemId, typeof(int));
            bomRefDes.Columns.Add(Const.CBomRefDesRowSet, typeof(string));

            DataTable designators = ds.Tables[nameof(PDXElement.ReferenceDesignator)];
            if (designators == null || !designators.Columns.Contains(Const.CXReferenceDesignatorName))
            {
                return;
            }
            // Each designator is grouped under the nearest BOM line found by climbing from its
            // holder. Designators with no BOM line above them are dropped. Groups are keyed by the
            // line's row object itself.
            var lines = designators.AsEnumerable()
                .Select(r => (Line: Ancestor(r.Field<int>(Const.CParentId), nameof(PDXElement.BillOfMaterialItem)), Name: r.Field<string>(Const.CXReferenceDesignatorName)))
                .Where(r => r.Line != null)
                .GroupBy(r => r.Line, r => r.Name);
            foreach (var line in lines)
            {
                // Blank names are dropped and the rest trimmed, so 'R1', ' R2 ' and '' give
                // 'R1,R2'. A line whose names are all blank gets an empty string. A line with no
                // designators keeps a null RefDes and gets no BomRefDes row.
                string refDes = string.Join(",", line.Where(n => !string.IsNullOrWhiteSpace(n)).Select(n => n.Trim()));
                line.Key[Const.CRowRefDes] = refDes;
                bomRefDes.Rows.Add(line.Key.Field<int>(Const.CDBillOfMaterialItemId), refDes);
            }
        }

        /// <summary>
        /// One row for each Item, Change and ManufacturerPart, keyed by that element's own id.
        /// </summary>
        private void AddItemMaster(DataSet ds)
        {
            // Ids are the elements' global ids. Items, Changes and parts therefore share this
            // table without clashing, and a relation can find its ItemMaster row from an element
            // id.
            DataTable master = ds.Tables.Add(Const.TItemMaster);
            master.Columns.Add(Const.CItemMasterId, typeof(int));
            master.Columns.Add(Const.CElementName, typeof(string));
            master.Columns.Add(Const.CPackageId, typeof(string));
            master.Columns.Add(Const.COwnerId, typeof(int));
            foreach (string column in new[] { Const.CClass, Const.COwner, Const.CType, Const.CNumber, Const.CRevision, Const.CLifecycle,
                Const.CStatus, Const.CStatusDate, Const.CDescription, Const.CSummary, Const.CUnit, Const.CIsTopLevel })
            {
                master.Columns.Add(column, typeof(string));
            }

            foreach (DataRow item in Rows(ds, nameof(PDXElement.Item)))
            {
                string lifecycle = Text(item, Const.CXGlobalLifeCyclePhaseCode);
                // An Item with no classification is classed as a part. Its lifecycle phase fills
                // both the lifecycle and the status columns.
                AddMasterRow(master, item, Text(item, Const.CXItemUniqueIdentifier), Text(item, Const.CXItemClassification) is { Length: > 0 } itemClass ? itemClass : Const.EnumClassPart,
                    Text(item, Const.CXOwnerName), Text(item, Const.CXOwnerContactUniqueIdentifier), Text(item, Const.CXGlobalProductTypeCode), Text(item, Const.CXItemIdentifier),
                    Text(item, Const.CXRevisionIdentifier), lifecycle, lifecycle, Text(item, Const.CXRevisionReleasedDate), Text(item, Const.CXGlobalProductUnitOfMeasureCode));
            }
            foreach (DataRow change in Rows(ds, nameof(PDXElement.Change)))
            {
                // A change uses its number as both its package id and its number, and has no
                // lifecycle or unit.
                AddMasterRow(master, change, Text(change, Const.CXChangeNumber), Const.EnumClassChange,
                    Text(change, Const.CXChangeOwnerName), Text(change, Const.CXChangeOwnerContactUniqueIdentifier), Text(change, Const.CXChangeType), Text(change, Const.CXChangeNumber),
                    Text(change, Const.CXRevisionIdentifier), string.Empty, Text(change, Const.CXGlobalEngineeringChangeStatusCode), Text(change, Const.CXChangeStatusDate), string.Empty);
            }
            foreach (DataRow part in Rows(ds, nameof(PDXElement.ManufacturerPart)))
            {
                // A part's owner and owner id come from the owner columns, and from the
                // manufacturer columns when those are empty. A part has no revision, lifecycle,
                // status date or unit.
                AddMasterRow(master, part, Text(part, Const.CXManufacturerPartUniqueIdentifier), Const.EnumClassPart,
                    FirstText(part, Const.CXOwner, Const.CXManufacturerName), FirstText(part, Const.CXOwnerContactUniqueIdentifier, Const.CXManufacturerContactUniqueIdentifier),
                    Text(part, Const.CXManufacturerPartType), Text(part, Const.CXManufacturerPartIdentifier),
                    string.Empty, string.Empty, Text(part, Const.CXGlobalManufacturerPartStatusCode), string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// The values passed to Rows.Add must follow the column order set in AddItemMaster: id,
        /// element name, package id, owner id, then class through is-top-level.
        /// </summary>
        private void AddMasterRow(DataTable master, DataRow element, string packageId, string elementClass, string owner, string ownerUniqueId,
            string type, string number, string revision, string lifecycle, string status, string statusDate, string unit)
        {
            string description = Text(element, Const.CXDescription);
            string isTopLevel = Text(element, Const.CXIsTopLevel);
            // The owner is linked by global contact row id, or 0 when the contact is unknown or
            // the identifier is empty.
            int ownerId = contactByUniqueId.TryGetValue(ownerUniqueId, out DataRow contact) ? Id(contact) : 0;
            // Summary is the description on one line: 'A\r\nB' becomes 'A  B' with two spaces, and
            // is then trimmed. A blank IsTopLevel is stored as the no value.
            master.Rows.Add(Id(element), element.Table.TableName, packageId, ownerId, elementClass, owner, type, number, revision, lifecycle, status, statusDate,
                description, description.Replace("\r", " ").Replace("\n", " ").Trim(), unit, isTopLevel.Length > 0 ? isTopLevel : Const.EnumNo);
        }

        /// <summary>
        /// One row for each relation between ItemMaster elements and their lines: BOM lines,
        /// files, sources and references, and the BOM, file and source markups of a change.
        /// </summary>
        private void AddItemRelation(DataSet ds)
        {
            DataTable relation = ds.Tables.Add(Const.TItemRelation);
            foreach (string column in new[] { Const.TItemRelation + Const.NameSuffixId, Const.CRelationId, Const.CMarkupId, Const.CChangeId,
                Const.CChangeType, Const.CChangeSubType, Const.CChangeNumber, Const.CChangeStatus, Const.CChangeStatusDate, Const.CChangeDescription,
                Const.CParentId, Const.CParentClass, Const.CParentOwner, Const.CParentType, Const.CParentNumber, Const.CParentIteration, Const.CParentDescription,
                Const.CRelationRowSort, Const.CRelationLabel,
                Const.CChildId, Const.CChildClass, Const.CChildOwner, Const.CChildType, Const.CChildNumber, Const.CChildIteration, Const.CChildDescription,
                Const.CRowSequence, Const.CRowQuantity, Const.CRowNote, Const.CRowRefDes, Const.CIsFileIn, Const.CMarkupCode, Const.CMarkupRowSort })
            {
                // Id-suffixed columns, including ParentId and ChildId, and the three sort and
                // sequence columns are ints defaulting to 0. All other columns are strings
                // defaulting to empty, so any column a branch never sets holds 0 or empty rather
                // than null.
                bool isNumber = column.EndsWith(Const.NameSuffixId) || column == Const.CRelationRowSort || column == Const.CRowSequence || column == Const.CMarkupRowSort;
                DataColumn added = relation.Columns.Add(column, isNumber ? typeof(int) : typeof(string));
                added.DefaultValue = isNumber ? 0 : string.Empty;
            }

            DataTable master = ds.Tables[Const.TItemMaster];
            // Keyed by ItemMaster id, which is the element's own global id.
            var masterById = master.AsEnumerable().ToDictionary(r => r.Field<int>(Const.CItemMasterId));

            foreach (DataRow line in Rows(ds, nameof(PDXElement.BillOfMaterialItem)))
            {
                // A BOM line's child is the Item with the line's unique identifier, when the
                // package contains that Item.
                DataRow child = ItemFor(Text(line, Const.CXBillOfMaterialItemUniqueIdentifier));
                DataRow row = AddRelationRow(relation, line, masterById, child, Const.RelationBOM, Const.RelationMarkupBOM, nameof(PDXElement.BillOfMaterialMarkup));
                if (row == null)
                {
                    continue;
                }
                // When the package has no such Item, the number and revision come from the line
                // itself.
                if (child == null)
                {
                    row[Const.CChildNumber] = Text(line, Const.CXBillOfMaterialItemIdentifier);
                    row[Const.CChildIteration] = Text(line, Const.CXRevisionIdentifier);
                }
                // A non-empty line description replaces the child's master description.
                if (Text(line, Const.CXDescription) is { Length: > 0 } lineDescription)
                {
                    row[Const.CChildDescription] = lineDescription;
                }
                row[Const.CRowQuantity] = Text(line, Const.CXItemQuantity);
                row[Const.CRowNote] = Text(line, Const.CXNotes);
                row[Const.CRowRefDes] = Text(line, Const.CRowRefDes);
                // A sequence that parses as an integer replaces the position set earlier, e.g.
                // '010' gives 10. Any other text leaves the position in place.
                if (int.TryParse(Text(line, Const.CXProprietarySequenceIdentifier), NumberStyles.Integer, CultureInfo.InvariantCulture, out int sequence))
                {
                    row[Const.CRowSequence] = sequence;
                }
            }

            foreach (DataRow file in Rows(ds, nameof(PDXElement.Attachment)))
            {
                // Files have no ItemMaster row. The child columns are filled from the attachment
                // itself, and ChildId is the attachment's own id.
                DataRow row = AddRelationRow(relation, file, masterById, null, Const.RelationFile, Const.RelationMarkupFile, nameof(PDXElement.AttachmentMarkup));
                if (row == null)
                {
                    continue;
                }
                string isFileIn = Text(file, Const.CXIsFileIn);
                string uri = Text(file, Const.CXUniversalResourceIdentifier);
                row[Const.CChildId] = Id(file);
                row[Const.CChildClass] = Const.EnumClassFile;
                // The type is included when IsFileIn equals the yes value. Otherwise it is a web
                // link when the URI starts with http in any case, which also covers https, and a
                // file name in all other cases.
                row[Const.CChildType] = isFileIn == Const.EnumYes ? Const.EnumFileIncluded
                    : uri.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? Const.EnumFileWeblink : Const.EnumFileFilename;
                // Number and description both take the first non-empty value of reference name,
                // file identifier and URI.
                row[Const.CChildNumber] = row[Const.CChildDescription] = FirstText(file, Const.CXReferenceName, Const.CXFileIdentifier, Const.CXUniversalResourceIdentifier);
                row[Const.CChildIteration] = Text(file, Const.CXVersionIdentifer);
                row[Const.CIsFileIn] = isFileIn;
            }

            foreach (DataRow source in Rows(ds, nameof(PDXElement.ApprovedManufacturerListItem)))
            {
                // A source whose manufacturer part is not in the package is still related. Its
                // child columns stay empty apart from those set below.
                partByUniqueId.TryGetValue(Text(source, Const.CXManufacturerPartUniqueIdentifier), out DataRow part);
                DataRow row = AddRelationRow(relation, source, masterById, part, Const.RelationSource, Const.RelationMarkupSource, nameof(PDXElement.ApprovedManufacturerListMarkup));
                if (row == null)
                {
                    continue;
                }
                // The source's own part identifier always overwrites the master number, even when
                // it is empty. Maker and description overwrite only when present.
                row[Const.CChildNumber] = Text(source, Const.CXManufacturerPartIdentifier);
                if (Text(source, Const.CXManufacturedBy) is { Length: > 0 } maker)
                {
                    row[Const.CChildOwner] = maker;
                }
                if (Text(source, Const.CXDescription) is { Length: > 0 } sourceDescription)
                {
                    row[Const.CChildDescription] = sourceDescription;
                }
            }

            // References are additional attributes in a group whose label marks references and
            // whose group is held directly by an ItemMaster element. rowById is indexed directly,
            // so an attribute whose holder id is not an element row throws and fails the load.
            foreach (DataRow reference in Rows(ds, nameof(PDXElement.AdditionalAttribute)))
            {
                DataRow group = rowById[reference.Field<int>(Const.CParentId)];
                if (Text(group, Const.CXGroupLabel) != Const.CAGroupReferences
                    || !masterById.TryGetValue(group.Field<int>(Const.CParentId), out DataRow parent))
                {
                    continue;
                }
                // The attribute's dimension names the referenced Item by unique identifier.
                // Without such an Item, the attribute's value is shown as the child number.
                DataRow child = ItemFor(Text(reference, Const.CXDimension));
                // References are never read from markups, so they go straight to NewRelationRow.
                DataRow row = NewRelationRow(relation, reference, Const.RelationReference, parent, child != null ? masterById[Id(child)] : null);
                if (child == null)
                {
                    row[Const.CChildNumber] = Text(reference, Const.CXValue);
                }
                row[Const.CRowNote] = Text(reference, Const.CXDescription);
            }
        }

        /// <summary>
        /// Adds the relation row of a list line (a BOM line, file or source) to its list's owner,
        /// or of a markup row to the affected item of its change; null when the owner is no
        /// ItemMaster element.
        /// </summary>
        private DataRow AddRelationRow(DataTable relation, DataRow line, Dictionary<int, DataRow> masterById, DataRow child, string label, string markupLabel, string markupElement)
        {
            // A child found through the indexes always has an ItemMaster row, because every Item,
            // Change and ManufacturerPart gets one.
            DataRow childMaster = child != null ? masterById[Id(child)] : null;
            int parentId = line.Field<int>(Const.CParentId);
            // A line inside a markup sits under a RowNew or RowOld row of that markup, e.g.
            // BillOfMaterialMarkupRowNew. The new side is searched first.
            DataRow markupRow = Ancestor(parentId, markupElement + "RowNew") ?? Ancestor(parentId, markupElement + "RowOld");

            if (markupRow == null)
            {
                // An ordinary line belongs to the holder of its list, which is its Jump_Id. A BOM
                // line's holder is its BillOfMaterial, and that BillOfMaterial's holder is the
                // Item.
                if (!masterById.TryGetValue(Jump(line), out DataRow owner))
                {
                    return null;
                }
                return NewRelationRow(relation, line, label, owner, childMaster);
            }

            // The markup is the direct holder of the RowNew or RowOld row. The affected item and
            // the change are then found by climbing from the markup.
            DataRow markup = rowById[markupRow.Field<int>(Const.CParentId)];
            DataRow affected = Ancestor(markup.Field<int>(Const.CParentId), nameof(PDXElement.AffectedItem));
            DataRow change = affected != null ? Ancestor(affected.Field<int>(Const.CParentId), nameof(PDXElement.Change)) : null;
            if (affected == null || change == null)
            {
                return null;
            }
            DataRow affectedItem = ItemFor(Text(affected, Const.CXItemUniqueIdentifier));
            // The parent is the affected Item when the package has it. Otherwise the parent id
            // stays 0, and the number, new revision and description come from the affected-item
            // entry.
            DataRow row = NewRelationRow(relation, line, markupLabel, affectedItem != null ? masterById[Id(affectedItem)] : null, childMaster);
            if (affectedItem == null)
            {
                row[Const.CParentNumber] = Text(affected, Const.CXItemIdentifier);
                row[Const.CParentIteration] = Text(affected, Const.CXNewRevision);
                row[Const.CParentDescription] = Text(affected, Const.CXDescription);
            }
            row[Const.CMarkupId] = Id(markup);
            row[Const.CMarkupCode] = Text(markup, Const.CXGlobalMarkupTypeCode);
            // Old rows sort as 1 and new rows as 2, so within one markup the old side comes first.
            row[Const.CMarkupRowSort] = markupRow.Table.TableName.EndsWith("Old") ? 1 : 2;
            // Both sort columns take the markup's position, overwriting the line's own, so the old
            // and new rows of one markup sort together. A BOM caller may then replace the sequence
            // with the parsed value.
            row[Const.CRelationRowSort] = Position(markup);
            row[Const.CRowSequence] = Position(markup);
            // Every Change has an ItemMaster row, so this lookup finds one. Number, status, date
            // and description are taken from that row rather than from the element.
            DataRow changeMaster = masterById[Id(change)];
            row[Const.CChangeId] = Id(change);
            row[Const.CChangeType] = Text(change, Const.CXChangeType);
            row[Const.CChangeSubType] = Text(change, Const.CXChangeSubType);
            row[Const.CChangeNumber] = Text(changeMaster, Const.CNumber);
            row[Const.CChangeStatus] = Text(changeMaster, Const.CStatus);
            row[Const.CChangeStatusDate] = Text(changeMaster, Const.CStatusDate);
            row[Const.CChangeDescription] = Text(changeMaster, Const.CDescription);
            return row;
        }

        private DataRow NewRelationRow(DataTable relation, DataRow line, string label, DataRow parent, DataRow child)
        {
            DataRow row = relation.NewRow();
            // Ids run upward from the ItemRelation block base in order of addition. The count is
            // read before this row is added, so the first row gets the base itself.
            row[Const.TItemRelation + Const.NameSuffixId] = (int)PDXElement.ItemRelation * Const.MaxTableObjects + relation.Rows.Count;
            row[Const.CRelationId] = Id(line);
            row[Const.CRelationLabel] = label;
            // Sort and sequence both start as the line's 1-based position among its siblings.
            // Callers may overwrite either.
            row[Const.CRelationRowSort] = Position(line);
            row[Const.CRowSequence] = Position(line);
            CopyMaster(row, parent, Const.CParentId, Const.CParentClass, Const.CParentOwner, Const.CParentType, Const.CParentNumber, Const.CParentIteration, Const.CParentDescription);
            CopyMaster(row, child, Const.CChildId, Const.CChildClass, Const.CChildOwner, Const.CChildType, Const.CChildNumber, Const.CChildIteration, Const.CChildDescription);
            relation.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Copies an ItemMaster row into the parent or child columns of a relation row.
        /// </summary>
        private static void CopyMaster(DataRow row, DataRow master, params string[] columns)
        {
            if (master == null)
            {
                return;
            }
            // The columns are expected as the id column followed by class, owner, type, number,
            // iteration and description. These take the master's class, owner, type, number,
            // revision and description, in that order.
            row[columns[0]] = master.Field<int>(Const.CItemMasterId);
            string[] values = { Const.CClass, Const.COwner, Const.CType, Const.CNumber, Const.CRevision, Const.CDescription };
            for (int i = 0; i < values.Length; i++)
            {
                row[columns[i + 1]] = Text(master, values[i]);
            }
        }

        /// <summary>
        /// One row for each additional attribute of an Item or a BOM line, pointing at the
        /// attribute, its group and its owner.
        /// </summary>
        private void AddAttrIndex(DataSet ds)
        {
            DataTable index = ds.Tables.Add(Const.TAddAttrIndex);
            index.Columns.Add(Const.CDAdditionalAttributeId, typeof(int));
            index.Columns.Add(Const.CBomRefDesItemId, typeof(int));
            index.Columns.Add(Const.CParentId, typeof(int));
            index.Columns.Add(Const.CJumpId, typeof(int));
            index.Columns.Add(Const.CValue, typeof(string));

            foreach (DataRow attribute in Rows(ds, nameof(PDXElement.AdditionalAttribute)))
            {
                // The attribute's Jump_Id is the holder of its group, such as an Item or a BOM
                // line. Attributes held by anything else are skipped.
                int ownerId = Jump(attribute);
                if (rowById.TryGetValue(ownerId, out DataRow owner)
                    && (owner.Table.TableName == nameof(PDXElement.Item) || owner.Table.TableName == nameof(PDXElement.BillOfMaterialItem)))
                {
                    // The owner id fills both the BomRefDes item id column and Jump_Id. Parent_Id
                    // is the group that holds the attribute.
                    index.Rows.Add(Id(attribute), ownerId, attribute.Field<int>(Const.CParentId), ownerId, Text(attribute, Const.CXValue));
                }
            }
        }

        private void AddPackageInfo(DataSet ds, DateTime dtBegin)
        {
            DataTable info = ds.Tables.Add(Const.TPackageInfo);
            info.Columns.Add(Const.CPackageInfoId, typeof(int));
            foreach (string column in new[] { Const.CAppRelease, Const.CGeneratedBy, Const.CDocumentIdentifier, Const.CPackageOwner, Const.CImportFileName,
                Const.CImportFileBytes, Const.CImportFileMD5, Const.CDatasetBeginDateTime, Const.CDatasetEndElapsed, Const.CSchemaVersion,
                Const.CDatabaseEndElapsed, Const.CImportStatus, Const.CSignatureStatus })
            {
                info.Columns.Add(column, typeof(string));
            }
            // Values follow the column order. The single row has id 0, the file size is written in
            // invariant digits, and the elapsed time has three decimals, e.g. 2.5 seconds gives
            // '2.500'. The last four columns, schema version through signature status, are left
            // empty here.
            info.Rows.Add(0, GlobalVar.ApplicationRelease, PackageGeneratedBy, PackageDocumentIdentifier, PDXpertPackageOwner,
                Path.GetFileName(SourceDirectoryFile), PackageFileBytes.ToString(CultureInfo.InvariantCulture), PackageFileMD5Digest,
                dtBegin.ToString(Const.ISODateTimeLong, CultureInfo.InvariantCulture),
                DateTime.Now.Subtract(dtBegin).TotalSeconds.ToString("F3", CultureInfo.InvariantCulture),
                string.Empty, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// The row's text values in lower case, which every grid filter searches.
        /// </summary>
        private static void AddTokens(DataTable table)
        {
            // Only string columns without the id suffix are tokenised. The list is taken before
            // the Tokens column is added, so that column does not read itself.
            DataColumn[] values = table.Columns.Cast<DataColumn>()
                .Where(c => c.DataType == typeof(string) && !c.ColumnName.EndsWith(Const.NameSuffixId))
                .ToArray();
            DataColumn tokens = table.Columns.Add(Const.CTokens, typeof(string));
            var sb = new StringBuilder();
            foreach (DataRow row in table.Rows)
            {
                sb.Clear();
                foreach (DataColumn column in values)
                {
                    if (row[column] is string value && value.Length > 0)
                    {
                        // Values are lower-cased and joined by single spaces, so 'ABC-1' and
                        // 'Resistor' give 'abc-1 resistor'. Empty and null cells add nothing.
                        sb.Append(value.ToLowerInvariant()).Append(' ');
                    }
                }
                row[tokens] = sb.ToString().TrimEnd();
            }
        }

        /// <summary>
        /// The nearest row of the table at or above the row with that id.
        /// </summary>
        private DataRow Ancestor(int id, string tableName)
        {
            // The search starts at the row with the given id itself and climbs through Parent_Id.
            // It returns null when it reaches an id that is not an indexed row, such as 0, the
            // root's parent.
            while (rowById.TryGetValue(id, out DataRow row))
            {
                if (row.Table.TableName == tableName)
                {
                    return row;
                }
                id = row.Field<int>(Const.CParentId);
            }
            return null;
        }

        /// <summary>
        /// Null for an unknown or empty identifier, since empty identifiers are never indexed.
        /// </summary>
        private DataRow ItemFor(string uniqueIdentifier) =>
            itemByUniqueId.TryGetValue(uniqueIdentifier, out DataRow item) ? item : null;

        /// <summary>
        /// A missing table gives no rows rather than an error.
        /// </summary>
        private static IEnumerable<DataRow> Rows(DataSet ds, string tableName) =>
            ds.Tables[tableName]?.Rows.Cast<DataRow>() ?? Enumerable.Empty<DataRow>();

        /// <summary>
        /// Throws when the row's table has no int column named after the table with the id suffix.
        /// </summary>
        private static int Id(DataRow row) => row.Field<int>(row.Table.TableName + Const.NameSuffixId);

        /// <summary>
        /// The holder of the row's holder, as set by AddParentColumns.
        /// </summary>
        private static int Jump(DataRow row) => row.Field<int>(Const.CJumpId);

        /// <summary>
        /// 1 for the first row among the rows of the same holder.
        /// </summary>
        private int Position(DataRow row) => positionOf[row];

        /// <summary>
        /// Empty when the column is missing or the cell is null or not a string, so callers never
        /// see DBNull.
        /// </summary>
        private static string Text(DataRow row, string column) =>
            row.Table.Columns.Contains(column) && row[column] is string value ? value : string.Empty;

        /// <summary>
        /// The first non-empty value in the given column order, or empty when all of them are
        /// empty.
        /// </summary>
        private static string FirstText(DataRow row, params string[] columns) =>
            columns.Select(c => Text(row, c)).FirstOrDefault(v => v.Length > 0) ?? string.Empty;
    }
}
