/*
 * Builds the detail pages for a selected package element, each a two-column Grid of name labels
 * and value boxes, wrapped in a ScrollViewer and added as a TabItem to the TabControl the caller
 * passes in. The tab builders pass a DataTable to PlaceElementAttributes, which adds one grid row
 * for each displayable column of the matching row. They then pass matching groups from the
 * AdditionalAttributes and AdditionalAttribute tables through PlaceElementAdditionalAttributes and
 * PlaceAdditionalAttributeGroup, which keep adding rows below those already present.
 * TransformAttributeName turns raw names into labels and picks resource keys by whether PDXpert
 * generated the package. Package metrics are built into a one-row table so they can use the same
 * placement path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using NLog;

namespace PDXplorerDB
{
    public partial class MainWindow
    {
        #region Class:Window - Generate Detail Pages

        /// <summary>
        /// Builds the heading for the selected element from a few key columns chosen by table name.
        /// Unknown tables, and any table with no row for the id, get the table name split into
        /// words.
        /// </summary>
        private string GetDetailTitleText(DataTable dt, int selectedElementId)
        {
            // Putting the DataTable in the string writes its TableName, so for table Item and id
            // 42 the filter is Item_Id=42. DataTable.ToString returns the name when no display
            // expression is set.
            DataRow[] dr = dt.Select($"{dt}_Id={selectedElementId}");
            if (dr.Length > 0)
            {
                DataRow dataRow = dr[0];

                // Most tables prefix one or two identifying values with their own split name.
                // ItemMaster and the package table build their text differently.
                switch (dt.TableName)
                {
                    case "Change":
                        return $"{TextUtilities.SplitCamelCase(dt.TableName, CaseStyle.TitleCase)}: {GetCellValue(dt, "changeNumber", dataRow)}";
                    case "Contact":
                        return $"{TextUtilities.SplitCamelCase(dt.TableName, CaseStyle.TitleCase)}: {GetCellValue(dt, "contactName", dataRow)}";
                    case "Item":
                        return $"{TextUtilities.SplitCamelCase(dt.TableName, CaseStyle.TitleCase)}: {GetCellValue(dt, "itemIdentifier", dataRow)}";
                    case "ItemMaster":
                        // Any column this table lacks comes back empty from GetCellValue, which
                        // can leave doubled spaces or a bare "[]" in the title.
                        string detailTitle = $"{GetCellValue(dt, "Class", dataRow)} {GetCellValue(dt, "Number", dataRow)} [{GetCellValue(dt, "Type", dataRow)}] {GetCellValue(dt, "Owner", dataRow)}: {GetCellValue(dt, "Description", dataRow)}";
                        // Caps the title at 200 characters before trimming. A 250-character title
                        // keeps its first 200, and a shorter one only loses surrounding spaces,
                        // such as those left by empty trailing fields.
                        return detailTitle.Substring(0, Math.Min(200, detailTitle.Length)).Trim();
                    case "ManufacturerPart":
                        return $"{TextUtilities.SplitCamelCase(dt.TableName, CaseStyle.TitleCase)}: {GetCellValue(dt, "manufacturerName", dataRow)} {GetCellValue(dt, "manufacturerPartIdentifier", dataRow)}";
                    case "ProductDataeXchangePackage":
                        // The package title names the generator from pkgMgr rather than any value
                        // in the row.
                        return $"{TextUtilities.GetStringResource("PackageGeneratorTC", CaseStyle.SentenceCase)}: {pkgMgr.PackageGeneratorName}";
                    default:
                        break;
                }
            }

            return TextUtilities.SplitCamelCase(dt.TableName, CaseStyle.TitleCase);
        }

        /// <summary>
        /// Reads one cell by column name so titles can name columns a table may not have. A missing
        /// column gives an empty string instead of an exception, and a DBNull cell also renders as
        /// empty through ToString.
        /// </summary>
        private string GetCellValue(DataTable table, string columnName, DataRow row)
        {
            if (table.Columns.IndexOf(columnName) < 0)
            {
                return string.Empty;
            }
            else
            {
                // ItemArray copies every value in the row on each call, and only the one at the
                // column's ordinal is used.
                return row.ItemArray[table.Columns.IndexOf(columnName)].ToString();
            }
        }

        /// <summary>
        /// Fills the General tab in one grid: the element's own columns first, then its
        /// PDXpert.Attributes group, then the Digests group for PDXpert attachments. Each step adds
        /// rows after the previous one, and the value column is twice as wide as the name column.
        /// </summary>
        private void AddTabElementGeneral(TabControl tabControl, string tableName, int rowId, DataSet ds)
        {
            Grid grdPageDetails = this.NewLayoutGrid(2.0);

            // Handle element attributes
            PlaceElementAttributes(grdPageDetails, rowId, ds.Tables[tableName], 0, true);

            // Handle element additional attributes
            PlaceElementAdditionalAttributes(grdPageDetails, "PDXpert.Attributes", tableName, rowId, ds);
            // Digests are shown only for Attachment elements from PDXpert-generated packages.
            // Other generators' attachments show no digest rows here.
            if (tableName.Equals("Attachment") && this.IsGeneratedByPDXpert)
            {
                // For attachments, place the Checksum/SHA-256 digests group as Additional Attributes for display.
                PlaceElementAdditionalAttributes(grdPageDetails, "Digests", tableName, rowId, ds);
            }

            ScrollViewer scrlPanel = new ScrollViewer
            {
                Content = grdPageDetails,
            };
            TabItem newTab = new TabItem
            {
                Content = scrlPanel,
                Header = TextUtilities.GetStringResource("General", CaseStyle.SentenceCase),
                Name = "General",
            };;
            // The tab is added last, after its grid is fully populated.
            tabControl.Items.Add(newTab);
        }

        /// <summary>
        /// Adds one grid row for each displayable column of the row whose &lt;TableName&gt;_Id
        /// equals rowId, starting at startingRow. Column order in the table sets row order. It
        /// returns the next free row index so a second call can continue below, which
        /// AddTabPackageInfo uses to stack metrics under package information. Any exception, such
        /// as no row matching the id, is logged; the rows placed so far stay, and the return value
        /// counts only those.
        /// </summary>
        public int PlaceElementAttributes(Grid grd, int rowId, DataTable tableName, int startingRow = 0, bool showTooltip = true)
        {
            int rowNumber = startingRow;
            try
            {
                foreach (DataColumn column in tableName.Columns)
                {
                    DataType attrDataType = GetAttributeType(column.ColumnName);
                    // Columns classified as PUID or Housekeeping get no row at all, so they also
                    // leave no gap in the numbering.
                    if (attrDataType != DataType.PUID && attrDataType != DataType.Housekeeping)
                    {
                        // Each shown column gets its own RowDefinition before its name and value
                        // are placed at rowNumber.
                        RowDefinition rowDef = new RowDefinition();
                        grd.RowDefinitions.Add(rowDef);

                        string uiName = TransformAttributeName(column.ColumnName);
                        // With showTooltip set, the raw column name goes to both panels. Otherwise
                        // an empty string is passed, as the metrics rows do.
                        grd.Children.Add(AttributePanelName(rowNumber, attrDataType, uiName, showTooltip ? column.ColumnName : string.Empty));

                        // The row is looked up again for every column, and the first match wins.
                        // When no row matches, indexing the empty result throws and the catch
                        // below ends the loop.
                        string attrValue = column.Table.Select($"{tableName}_Id={rowId}")[0].ItemArray[column.Table.Columns.IndexOf(column.ColumnName)].ToString();

                        // Calculate local thousands separator for Metrics and file size attributes.
                        if (tableName.TableName.Equals("Metrics") ||
                            column.ColumnName.Equals("fileSize") ||
                            column.ColumnName.Equals("ImportFileBytes"))
                        {
                            // Only whole-number text is regrouped. For example, 1234567 becomes
                            // 1,234,567 under an English culture, while text such as 12 KB fails
                            // to parse and is shown unchanged.
                            if (long.TryParse(attrValue, out long attrLongValue))
                            {
                                attrValue = attrLongValue.ToString("N0", CultureInfo.CurrentCulture);
                            }
                        }

                        grd.Children.Add(AttributePanelValue(rowNumber, attrDataType, attrValue, showTooltip ? column.ColumnName : string.Empty));

                        // Advances only for placed columns, so the returned value minus
                        // startingRow is the number of rows this call added.
                        rowNumber++;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return rowNumber;
        }

        /// <summary>
        /// Builds a tab holding one additional-attribute group. The tab is added only if the group
        /// placed at least one child, so an element without that group gets no empty tab. tabHeader
        /// serves both as the header's resource key and as the tab's Name.
        /// </summary>
        private void AddTabAdditionalAttributes(TabControl tabControl, string groupName, string tabHeader, string parentTableName, int rowId, DataSet ds)
        {
            Grid grdPageDetails = this.NewLayoutGrid();
            this.PlaceElementAdditionalAttributes(grdPageDetails, groupName, parentTableName, rowId, ds);
            if (grdPageDetails.Children.Count > 0)
            {
                ScrollViewer scrlPanel = new ScrollViewer
                {
                    Content = grdPageDetails,
                };
                TabItem newTab = new TabItem
                {
                    Content = scrlPanel,
                    Header = TextUtilities.GetStringResource(tabHeader, CaseStyle.SentenceCase),
                    Name = tabHeader,
                };
                tabControl.Items.Add(newTab);
            }
        }

        /// <summary>
        /// Shows application facts through the generic attribute layout by putting them in a
        /// one-row in-memory table. Each column name then becomes a label through
        /// TransformAttributeName, which falls through to a resource lookup of the same name. Any
        /// failure is logged and no About tab is added.
        /// </summary>
        private void AddTabAboutApplication(TabControl tabControl)
        {
            try
            {
                // Create an Application Information item for display.
                DataTable infoTable = new DataTable("About");
                // Type.GetType with these full names resolves the core Int32 and String types, the
                // same as typeof.
                infoTable.Columns.Add("About_Id", Type.GetType("System.Int32"));
                infoTable.Columns.Add("Application", Type.GetType("System.String"));
                infoTable.Columns.Add("AppRelease", Type.GetType("System.String"));
                infoTable.Columns.Add("Copyright", Type.GetType("System.String"));
                infoTable.Columns.Add("BuildDate", Type.GetType("System.String"));
                infoTable.Columns.Add("SQLiteVersion", Type.GetType("System.String"));
                infoTable.Columns.Add("SoftwareLicenses", Type.GetType("System.String"));
                DataRow row = infoTable.NewRow();
                // Id 0 matches the rowId of 0 passed below, so the About_Id=0 filter in
                // PlaceElementAttributes finds this row.
                row["About_Id"] = 0;
                row["Application"] = TextUtilities.GetStringResource("ApplicationValue", CaseStyle.SentenceCase);
                row["AppRelease"] = GlobalVar.ApplicationRelease;
                row["Copyright"] = string.Format(TextUtilities.GetStringResource("CopyrightValue", CaseStyle.SentenceCase), AppBuildDate.BuildYear);
                // The "u" format is the universal sortable pattern, which ends in Z, so the build
                // time reads the same in every culture.
                row["BuildDate"] = AppBuildDate.BuildDateUTC.ToUniversalTime().ToString("u");
                row["SQLiteVersion"] = pkgMgr.SQLiteServerVersion;
                // The licenses folder next to the running executable is shown as plain text.
                row["SoftwareLicenses"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Licenses");
                infoTable.Rows.Add(row);

                Grid grdPageDetails = this.NewLayoutGrid(2.0);
                PlaceElementAttributes(grdPageDetails, 0, infoTable, 0, true);
                ScrollViewer scrlPanel = new ScrollViewer
                {
                    Content = grdPageDetails,
                };
                TabItem newTab = new TabItem
                {
                    Content = scrlPanel,
                    Header = TextUtilities.GetStringResource("AboutTabLabel", CaseStyle.SentenceCase),
                    Name = "About",
                };;
                tabControl.Items.Add(newTab);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Fills the package information tab: the PackageInfo row first, then the computed metrics
        /// directly below it in the same grid. If the metrics table can't be built, only the
        /// package information is shown.
        /// </summary>
        private void AddTabPackageInfo(TabControl tabControl, DataSet ds)
        {
            Grid grdPageDetails = this.NewLayoutGrid(2.0);

            // rowId 0 means the PackageInfo row must carry PackageInfo_Id 0 to be found.
            int lastRow = PlaceElementAttributes(grdPageDetails, 0, ds.Tables["PackageInfo"], 0, true);
            DataTable tableName = GetPackageMetricsTable(ds);
            if (tableName != null)
            {
                // Metrics continue at the row after the last package field and omit tooltips. The
                // table's name, Metrics, makes PlaceElementAttributes show every value with
                // thousands separators.
                PlaceElementAttributes(grdPageDetails, 0, tableName, lastRow, false);
            }

            ScrollViewer scrlPanel = new ScrollViewer
            {
                Content = grdPageDetails,
            };
            TabItem newTab = new TabItem
            {
                Content = scrlPanel,
                Header = TextUtilities.GetStringResource("PackageInfo", CaseStyle.SentenceCase),
                Name = "PackageInfo",
            };;
            tabControl.Items.Add(newTab);
        }

        /// <summary>
        /// Builds a one-row Metrics table of counts and byte totals drawn from the package's
        /// DataSet, in the same shape PlaceElementAttributes expects. Any failure is logged and
        /// null is returned. This includes a table missing from the DataSet, because the DataSet's
        /// name indexer returns null for an absent table.
        /// </summary>
        private DataTable GetPackageMetricsTable(DataSet ds)
        {
            try
            {
                // Create metrics table
                DataTable metricsTable = new DataTable("Metrics")
                {
                    Columns =
                    {
                        { "Metrics_Id", typeof(int) },
                        { "MetricsTotalCount", typeof(int) },
                        { "MetricsTotalBytes", typeof(long) },
                        { "MetricsFileInYesCount", typeof(int) },
                        { "MetricsFileInYesBytes", typeof(long) },
                        { "MetricsFileInNoCount", typeof(int) },
                        { "MetricsFileInNoBytes", typeof(long) },
                        { "MetricsAdditionalAttributeCount", typeof(int) },
                        { "MetricsAffectedItemCount", typeof(int) },
                        { "MetricsBillOfMaterialItemCount", typeof(int) },
                        { "MetricsChangeCount", typeof(int) },
                        { "MetricsContactCount", typeof(int) },
                        { "MetricsItemCount", typeof(int) },
                        { "MetricsManufacturerPartCount", typeof(int) },
                    }, // Columns
                }; // DataTable

                // Populate metrics table
                DataRow row = metricsTable.NewRow();
                // Id 0 matches the rowId that AddTabPackageInfo passes when placing these metrics.
                row["Metrics_Id"] = 0;
                row["MetricsTotalCount"] = ds.Tables["Attachment"].Rows.Count;
                // Whitespace is removed from each size so that "12 KB" becomes "12KB". The suffix
                // test and the number parse in SumAllFilesBytes then see a single token.
                List<string> allFileSizes = ds.Tables["Attachment"].AsEnumerable().Select(x => new string(x["fileSize"].ToString().Where(c => !char.IsWhiteSpace(c)).ToArray())).ToList();
                row["MetricsTotalBytes"] = SumAllFilesBytes(allFileSizes);
                // Only exact "Yes" and "No" values are counted. Rows with any other isFileIn value
                // count toward the total only, so the Yes and No counts can add up to less than
                // it.
                row["MetricsFileInYesCount"] = ds.Tables["Attachment"].Select("isFileIn = 'Yes'").Length;
                // The same filter as the count above, but done with LINQ so each matching row's
                // size string can be collected for summing.
                List<string> yesFileSizes = ds.Tables["Attachment"].AsEnumerable().Where(r => r.Field<string>("isFileIn") == "Yes").Select(x => new string(x["fileSize"].ToString().Where(c => !char.IsWhiteSpace(c)).ToArray())).ToList();
                row["MetricsFileInYesBytes"] = SumAllFilesBytes(yesFileSizes);
                row["MetricsFileInNoCount"] = ds.Tables["Attachment"].Select("isFileIn = 'No'").Length;
                List<string> noFileSizes = ds.Tables["Attachment"].AsEnumerable().Where(r => r.Field<string>("isFileIn") == "No").Select(x => new string(x["fileSize"].ToString().Where(c => !char.IsWhiteSpace(c)).ToArray())).ToList();
                row["MetricsFileInNoBytes"] = SumAllFilesBytes(noFileSizes);
                // Counts rows of AdditionalAttribute, the individual name/value pairs, not the
                // AdditionalAttributes groups.
                row["MetricsAdditionalAttributeCount"] = ds.Tables["AdditionalAttribute"].Rows.Count;
                row["MetricsAffectedItemCount"] = ds.Tables["AffectedItem"].Rows.Count;
                row["MetricsBillOfMaterialItemCount"] = ds.Tables["BillOfMaterialItem"].Rows.Count;
                row["MetricsChangeCount"] = ds.Tables["Change"].Rows.Count;
                row["MetricsContactCount"] = ds.Tables["Contact"].Rows.Count;
                row["MetricsItemCount"] = ds.Tables["Item"].Rows.Count;
                row["MetricsManufacturerPartCount"] = ds.Tables["ManufacturerPart"].Rows.Count;
                metricsTable.Rows.Add(row);

                // Return metrics table
                return metricsTable;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return null;
        }

        /// <summary>
        /// Converts each size string to bytes using an optional unit suffix and adds them up.
        /// Entries that don't parse add nothing, so an empty or fully unreadable list gives 0.
        /// </summary>
        private long SumAllFilesBytes(List<string> fileSizeList)
        {
            long fileSizeSum = 0;
            foreach (string fileSize in fileSizeList)
            {
                // These defaults handle the no-suffix case: the whole string is parsed as a byte
                // count and multiplied by 1.
                int sizeSubstringLength = 0;
                long sizeMultiplier = 1L;
                // Case is ignored, so "kb" also matches. The decimal-style and binary-style
                // suffixes use the same multiplier.
                if (fileSize.EndsWith("KB", StringComparison.InvariantCultureIgnoreCase))
                {
                    sizeSubstringLength = 2;
                    sizeMultiplier = 1024L;
                }
                else if (fileSize.EndsWith("KiB", StringComparison.InvariantCultureIgnoreCase))
                {
                    sizeSubstringLength = 3;
                    sizeMultiplier = 1024L;
                }
                else if (fileSize.EndsWith("MB", StringComparison.InvariantCultureIgnoreCase))
                {
                    sizeSubstringLength = 2;
                    // 1048576 is 1024 × 1024.
                    sizeMultiplier = 1048576L;
                }
                else if (fileSize.EndsWith("MiB", StringComparison.InvariantCultureIgnoreCase))
                {
                    sizeSubstringLength = 3;
                    sizeMultiplier = 1048576L;
                }
                else if (fileSize.EndsWith("GB", StringComparison.InvariantCultureIgnoreCase))
                {
                    sizeSubstringLength = 2;
                    // 1073741824 is 1024 × 1024 × 1024.
                    sizeMultiplier = 1073741824L;
                }
                else if (fileSize.EndsWith("GiB", StringComparison.InvariantCultureIgnoreCase))
                {
                    sizeSubstringLength = 3;
                    sizeMultiplier = 1073741824L;
                }

                // Removes the suffix and parses what is left. NumberStyles.Number with the
                // invariant culture accepts comma group separators, so 1,024KB gives 1024 × 1024 =
                // 1048576 bytes and 12KB gives 12288. A string like 500B matches no suffix, fails
                // to parse and is skipped.
                if (long.TryParse(fileSize.Substring(0, fileSize.Length - sizeSubstringLength),
                                  NumberStyles.Number, CultureInfo.InvariantCulture, out long fileBytes))
                {
                    fileSizeSum = fileSizeSum + (fileBytes * sizeMultiplier);
                }
            }

            return fileSizeSum;
        }

        /// <summary>
        /// Creates the two-column grid every detail page uses, with no rows; the placement methods
        /// add rows later. Names take one star on the left and values take starWidthRight stars on
        /// the right. The default 1.0 splits the width evenly, and 2.0 gives names one third and
        /// values two thirds.
        /// </summary>
        public Grid NewLayoutGrid(double starWidthRight = 1.0)
        {
            Grid newGridPanel = new Grid
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            };

            ColumnDefinition columnLeft = new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star) // Attribute names
            };
            newGridPanel.ColumnDefinitions.Add(columnLeft);

            ColumnDefinition columnRight = new ColumnDefinition
            {
                Width = new GridLength(starWidthRight, GridUnitType.Star) // Attribute values
            };
            newGridPanel.ColumnDefinitions.Add(columnRight);

            return newGridPanel;
        }

        /// <summary>
        /// Places each matching additional-attribute group of an element into the grid, reading its
        /// pairs from the AdditionalAttribute table. Group rows are matched by Parent_Id alone;
        /// parentTableName only has to exist in the DataSet. Nothing is placed if that table or
        /// AdditionalAttributes is missing.
        /// </summary>
        private void PlaceElementAdditionalAttributes(Grid grd, string groupName, string parentTableName, int rowId, DataSet ds)
        {
            if (ds.Tables.Contains(parentTableName) && ds.Tables.Contains("AdditionalAttributes"))
            {
                DataTable addAttr = ds.Tables["AdditionalAttributes"];
                // IndexOf gives -1 when the table has no groupLabel column, and then every group's
                // label is treated as empty.
                int groupLabelOrdinal = addAttr.Columns.IndexOf("groupLabel");
                DataRow[] addAttrs = addAttr.Select($"{"Parent_Id"}={rowId}");
                int addAttrIdOrdinal = addAttr.Columns.IndexOf("AdditionalAttributes_Id");
                // Numbers only the unlabeled groups that are actually placed, starting at 1.
                int grpNum = 1;
                foreach (DataRow dr in addAttrs)
                {
                    // A group is chosen when its label equals groupName exactly. For non-PDXpert
                    // packages, "*" chooses every group; for PDXpert packages, "*" matches only a
                    // label that is literally "*".
                    string attrGroupName = string.Empty;
                    if (groupLabelOrdinal >= 0)
                    {
                        attrGroupName = dr.ItemArray[groupLabelOrdinal].ToString();
                    }

                    // Write the all groups out for pdxp package generators, or just the group selected otherwise
                    if (groupName.Equals(attrGroupName) ||
                        (groupName.Equals("*") && pkgMgr.PdxPackageGenerator != GeneratorClass.PDXpert))
                    {
                        // Provide a dummy group name for attributes failing to specify a group name:
                        // 1) PDXP.Attributes - Standard specifies <groupLabel> as an optional attribute for additionalAttribute
                        if (string.IsNullOrWhiteSpace(attrGroupName))
                        {
                            // For example, two unlabeled groups shown under "*" become Group 1 and
                            // Group 2. A labeled group between them does not advance the count.
                            attrGroupName = string.Format("Group {0}", grpNum);
                            grpNum++;
                        }
                        // The unboxing cast needs this id column to hold Int32 values. The id
                        // links the group to its pairs through their AdditionalAttributes_Id.
                        int attrId = (int)dr.ItemArray[addAttrIdOrdinal];
                        PlaceAdditionalAttributeGroup(grd, attrGroupName, attrId, ds.Tables["AdditionalAttribute"]);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one group to the grid: an optional heading row, then one name/value row for each
        /// AdditionalAttribute row whose AdditionalAttributes_Id equals parentId. Column positions
        /// are read once, and an absent column gives -1. The reference-id branch reads value,
        /// description and dimension without checking for -1, so it needs all three columns.
        /// </summary>
        private void PlaceAdditionalAttributeGroup(Grid grd, string grpName, int parentId, DataTable addAttribute)
        {
            int nameOrdinal = addAttribute.Columns.IndexOf("name");
            int valueOrdinal = addAttribute.Columns.IndexOf("value");
            int dimensionOrdinal = addAttribute.Columns.IndexOf("dimension");
            int dataTypeOrdinal = addAttribute.Columns.IndexOf("dataType");
            int dataTypeOtherOrdinal = addAttribute.Columns.IndexOf("dataTypeOther");
            int descriptionOrdinal = addAttribute.Columns.IndexOf("description");

            // Place additional attribute group name, only for Unified Package format.
            // - Unified format does not dictate more than one group will be utilized.
            int rowNumber = grd.RowDefinitions.Count;
            // Starting from the grid's current row count adds this group after everything already
            // placed. When a heading is added, the pairs begin one row below it.
            if (this.pkgMgr.PdxPackageGenerator != GeneratorClass.PDXpert)
            {
                RowDefinition rowDef = new RowDefinition();
                grd.RowDefinitions.Add(rowDef);

                TextBlock uiName = AttributePanelName(rowNumber, DataType.GroupLabel, grpName, "");
                grd.Children.Add(uiName);
                rowNumber++;
            }

            // Place additionalAttribute name/value pairs
            DataRow[] addAttributeResults = addAttribute.Select($"{"AdditionalAttributes_Id"}={parentId}");
            foreach (DataRow dr in addAttributeResults)
            {
                RowDefinition rowDef = new RowDefinition();
                grd.RowDefinitions.Add(rowDef);
                // The type stays NotSpecified when there is no dataType column. It also stays
                // NotSpecified when dataType is "Other" but the dataTypeOther column is absent.
                DataType attrDataType = DataType.NotSpecified;
                if (dataTypeOrdinal >= 0)
                {
                    string aaDataType = dr.ItemArray[dataTypeOrdinal].ToString();
                    if (!aaDataType.Equals("Other"))
                    {
                        attrDataType = GetAttributeType(aaDataType);
                    }
                    else
                    {
                        if (dataTypeOtherOrdinal >= 0)
                        {
                            attrDataType = GetAttributeType(dr.ItemArray[dataTypeOtherOrdinal].ToString());
                        }
                    }
                }

                // These defaults apply when the name is empty or the column is missing: the
                // tooltip argument is the literal "name" and the label is the UnnamedValue
                // resource.
                string aaName = "name";
                string uiName = TextUtilities.GetStringResource("UnnamedValue", CaseStyle.SentenceCase);
                if (nameOrdinal >= 0 && dr.ItemArray[nameOrdinal].ToString().Length > 0)
                {
                    aaName = dr.ItemArray[nameOrdinal].ToString();
                    // The fileHash name overrides any declared data type. This makes the value
                    // lowercase and joins its dimension with " / " below.
                    if (aaName.Equals("fileHash"))
                    {
                        attrDataType = DataType.FileHexHash;
                        uiName = TextUtilities.GetStringResource("FileHash", CaseStyle.SentenceCase);
                    }
                    else
                    {
                        // PDXpert packages get the mapped labels of TransformAttributeName. Other
                        // generators' names are only split from camel case.
                        if (IsGeneratedByPDXpert)
                        {
                            uiName = this.TransformAttributeName(aaName);
                        }
                        else
                        {
                            uiName = TextUtilities.SplitCamelCase(aaName, CaseStyle.SentenceCase);
                        }
                    }
                }

                TextBlock newNameBlock = AttributePanelName(rowNumber, attrDataType, uiName, aaName);

                string aaValue = string.Empty;
                string toolTip = string.Empty;
                // A reference id shows its value plus its description through the
                // AttributeValueWithNote format string, and the dimension moves to the tooltip.
                if (attrDataType == DataType.PDXpertReferenceId)
                {
                    aaValue = dr.ItemArray[valueOrdinal].ToString();
                    if (!string.IsNullOrWhiteSpace(dr.ItemArray[descriptionOrdinal].ToString()))
                    {
                        aaValue = string.Format(TextUtilities.GetStringResource("AttributeValueWithNote", CaseStyle.SentenceCase), aaValue, dr.ItemArray[descriptionOrdinal].ToString());
                    }
                    toolTip = dr.ItemArray[dimensionOrdinal].ToString();
                }
                else
                {
                    if (valueOrdinal >= 0)
                    {
                        // Hash text is normalized to lower case through FormatAlphanumeric so
                        // digests read alike whatever case the package stored.
                        aaValue = attrDataType == DataType.FileHexHash
                            ? TextUtilities.FormatAlphanumeric(dr.ItemArray[valueOrdinal].ToString(), CaseStyle.LowerCase)
                            : dr.ItemArray[valueOrdinal].ToString();
                    }
                    if (dimensionOrdinal >= 0)
                    {
                        // For example, value 12 with dimension mm becomes "12 mm", while a hash's
                        // dimension follows " / ". An empty dimension leaves a trailing space,
                        // which is removed by the Trim when the value box is built.
                        aaValue += attrDataType == DataType.FileHexHash
                            ? " / " + dr.ItemArray[dimensionOrdinal].ToString()
                            : " " + dr.ItemArray[dimensionOrdinal].ToString();
                    }
                    if (descriptionOrdinal >= 0)
                    {
                        toolTip = dr.ItemArray[descriptionOrdinal].ToString();
                    }
                }

                // The value box is built before the duplicate check so its final text can be
                // compared with boxes already in the grid.
                TextBox newValueBlock = AttributePanelValue(rowNumber, attrDataType, aaValue.Trim(), toolTip);

                // Skip place of a name/value pair already present in the grid panel
                if (!grpName.Equals("PDXpert.Attributes") || IsUniqueNameValuePair(grd, newNameBlock, newValueBlock))
                {
                    // Duplicates are checked only in the PDXpert.Attributes group, and all other
                    // groups always place their pairs. When a pair is skipped, its RowDefinition
                    // stays and rowNumber does not advance, so the next pair uses the same row
                    // index.
                    grd.Children.Add(newNameBlock);
                    grd.Children.Add(newValueBlock);
                    rowNumber++;
                }
            }
        }

        /// <summary>
        /// Returns false when the grid already holds a TextBlock with the same label text and a
        /// TextBox with the same value text whose Tag is that block's Tag with "-Name" changed to
        /// "-Value"; otherwise it returns true. It rescans every child for each matching label, so
        /// the cost grows with the square of the grid's child count. Every TextBlock with a
        /// matching label and every TextBox needs a non-null Tag, because each Tag is converted
        /// with ToString.
        /// </summary>
        private bool IsUniqueNameValuePair(Grid gridPanel, TextBlock uiName, TextBox uiValue)
        {
            foreach (var row in gridPanel.Children)
            {
                if (row is TextBlock xBlock && xBlock.Text == uiName.Text)
                {
                    foreach (var col in gridPanel.Children)
                    {
                        if (col is TextBox yBox)
                        {
                            string nameTag = xBlock.Tag.ToString().Replace("-Name", "-Value");
                            if (yBox.Tag.ToString() == nameTag &&
                                yBox.Text == uiValue.Text)
                            {
                                // Name/Value row duplicates existing one
                                return false;
                            }
                        }
                    }
                }
            }

            return true; // Unique combination
        }

        /// <summary>
        /// Maps a raw column or attribute name to a display label. Most cases pick a resource key,
        /// often a PDXpert-specific key when IsGeneratedByPDXpert is set and a nearer-to-raw key
        /// otherwise. The unique-identifier group rewrites the name instead of looking it up, one
        /// case returns a fixed string, and unknown names go to a resource lookup on a rewritten
        /// name.
        /// </summary>
        public string TransformAttributeName(string attrName)
        {
            switch (attrName)
            {
                case "alternateApproverContactUniqueIdentifier":
                case "approverContactUniqueIdentifier":
                case "supplierContactUniqueIdentifier":
                    // A sequence number ProductDataeXchangePackage.Id reference to the PDXpert Contact.Id
                case "billOfMaterialItemUniqueIdentifier":
                    // A sequence number ProductDataeXchangePackage.Id reference within the PDXpert BomItem.Id
                case "changeOwnerContactUniqueIdentifier":
                case "changeOriginatedByContactUniqueIdentifier":
                case "contactUniqueIdentifier":
                case "itemUniqueIdentifier":
                case "manufacturerContactUniqueIdentifier":
                case "organizationContactUniqueIdentifier":
                case "originatedByContactUniqueIdentifier":
                case "supplierPartContactUniqueIdentifier":
                    // A sequence number ProductDataeXchangePackage.Id reference to the PDXpert Part.Id
                case "manufacturerPartUniqueIdentifier":
                case "ownerContactUniqueIdentifier":
                case "supplierPartUniqueIdentifier":
                case "packagingUniqueIdentifier":
                    // A sequence number ProductDataeXchangePackage.Id reference within the PDXpert Packaging.Id
                case "userContactUniqueIdentifier":
                    // For example, itemUniqueIdentifier becomes itemId and is then split into
                    // words in sentence case, with no resource lookup.
                    return TextUtilities.SplitCamelCase(attrName.Replace("UniqueIdentifier", "Id"), CaseStyle.SentenceCase);
                case "billOfMaterialItemIdentifier":
                case "alternateIdentifierNumber":
                case "itemIdentifier":
                case "manufacturerPartIdentifier":
                case "supplierPartIdentifier":
                    // All these identifier columns share a single Number or identifier label, so
                    // an element shows whichever of them it carries under the same heading.
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Number" : "identifier", CaseStyle.SentenceCase);
                case "approvalGroup":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "ReviewGroup" : "approvalGroup", CaseStyle.SentenceCase);
                case "ProductDataeXchangePackage_Id":
                    // Returned as-is, with no resource lookup or word splitting.
                    return "PackageSequenceId";
                case "approvedDate":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "ReviewedOn" : "approvedDate", CaseStyle.SentenceCase);
                case "asBuiltProductQuantity":
                case "itemQuantity":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Quantity" : "quantity", CaseStyle.SentenceCase);
                case "attachmentModificationDate":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "FileDate" : "modifyDate", CaseStyle.SentenceCase);
                case "globalBillOfMaterialTypeCode":
                case "bomTypeCode":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "BOMTypeCode" : "bomTypeCode", CaseStyle.SentenceCase);
                case "changeOwnerName":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Analyst" : "changeOwner", CaseStyle.SentenceCase);
                case "manufacturerPartType":
                case "contactClassificationCode":
                case "globalMimeTypeQualifierCode":
                case "changeSubType":
                case "globalProductTypeCode":
                    // Several unrelated type and classification codes share one Type label.
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Type" : "type", CaseStyle.SentenceCase);
                case "globalMarkupTypeCode":
                case "changeType":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Action" : "changeType", CaseStyle.SentenceCase);
                case "checkSum":
                    return TextUtilities.GetStringResource("CheckSum", CaseStyle.SentenceCase);
                case "fileIdentifier":
                    return TextUtilities.GetStringResource("fileId", CaseStyle.SentenceCase);
                case "fileSize":
                    return TextUtilities.GetStringResource("FileSize", CaseStyle.SentenceCase);
                case "FileSave":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "FileSave" : "save", CaseStyle.SentenceCase);
                case "FileView":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "FileView" : "view", CaseStyle.SentenceCase);
                case "globalApproverTypeCodeOther":
                case "globalApproverTypeCode":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Participation" : "approverType", CaseStyle.SentenceCase);
                case "globalBusinessIdentifier":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "BusinessNumber" : "busnessNumber", CaseStyle.SentenceCase);
                case "globalCountryCode":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Country" : "country", CaseStyle.SentenceCase);
                case "globalEngineeringChangeResponseCodeOther":
                case "globalEngineeringChangeResponseCode":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Response" : "response", CaseStyle.SentenceCase);
                case "globalManufacturerPartStatusCode":
                case "globalEngineeringChangeStatusCode":
                case "globalEngineeringChangeStatusCodeOther":
                case "globalManufacturerPartStatusCodeOther":
                    // The part status and change status codes, including their Other variants, all
                    // display as Lifecycle for PDXpert packages.
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Lifecycle" : "statusCode", CaseStyle.SentenceCase);
                case "globalLifeCyclePhaseCodeOther":
                case "globalLifeCyclePhaseCode":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Lifecycle" : "lifecycle", CaseStyle.SentenceCase);
                case "globalPartnerClassificationCode":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Classification" : "partnerClassification", CaseStyle.SentenceCase);
                case "globalPartnerSubClassificationCode":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Subclass" : "subclass", CaseStyle.SentenceCase);
                case "globalPreferredStatusCode":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Rank" : "preferredStatus", CaseStyle.SentenceCase);
                case "globalProductIdentifier":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Product" : "product", CaseStyle.SentenceCase);
                case "globalProductQuantityTypeCodeOther":
                case "globalProductQuantityTypeCode":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Per" : "quantityType", CaseStyle.SentenceCase);
                case "globalProductUnitOfMeasureCode":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Unit" : "unit", CaseStyle.SentenceCase);
                case "globalReturnProductInstructionCode":
                    return TextUtilities.GetStringResource("returnInstruction", CaseStyle.SentenceCase);
                case "globalTradeIdentificationNumber":
                    return TextUtilities.GetStringResource("GlobalNumber", CaseStyle.SentenceCase);
                case "isCertificationRequired":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Certify" : "certify", CaseStyle.SentenceCase);
                case "isFileIn":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Included" : "isFileIn", CaseStyle.SentenceCase);
                case "isSerializationRequired":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Serialize" : "serialize", CaseStyle.SentenceCase);
                case "itemClassification":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Class" : "itemClass", CaseStyle.SentenceCase);
                case "manufacturedBy":
                case "manufacturerName":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Owner" : "manufacturer", CaseStyle.SentenceCase);
                case "organization":
                case "supplierName":
                case "suppliedBy":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Owner" : "organization", CaseStyle.SentenceCase);
                case "ownerName":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Trustee" : "owner", CaseStyle.SentenceCase);
                case "partHandlingStorageCategory":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "HandlingStorageAdvisory" : "handlingStorageCategory", CaseStyle.SentenceCase);
                case "partRecoveryMethod":
                    return TextUtilities.GetStringResource("RecoveryMethod", CaseStyle.SentenceCase);
                case "proprietarySequenceIdentifier":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Find" : "sequenceNumber", CaseStyle.SentenceCase);
                case "releasingChangeNotice":
                    return TextUtilities.GetStringResource("ChangeNotice", CaseStyle.SentenceCase);
                case "revisionIdentifier":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Revision" : "revision", CaseStyle.SentenceCase);
                case "universalResourceIdentifier":
                    return TextUtilities.GetStringResource(IsGeneratedByPDXpert ? "Link" : "URI", CaseStyle.SentenceCase);
                default:
                    // The rewrites run in order before the lookup. For example,
                    // changeOwnerDateTime becomes analystDateTime and then analystOn, and
                    // partTypeCode becomes partCode. Identifer is removed, while Identifier
                    // becomes Number. The two spellings differ, so neither replacement affects the
                    // other.
                    return TextUtilities.GetStringResource(attrName
                        .Replace("Identifer", string.Empty)
                        .Replace("Identifier", "Number")
                        .Replace("TypeCode", "Code")
                        .Replace("changeOwner", "analyst")
                        .Replace("changeOriginatedBy", "originator")
                        .Replace("referenceDesignator", "refDes")
                        .Replace("thisDocument", "package")
                        .Replace("DateTime", "On"),
                        CaseStyle.SentenceCase);
            }
        }
        #endregion
    }
}
