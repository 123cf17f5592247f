/*
 * Builds the titled, filterable WPF DataGrid panels that each show one data table, plus a plain
 * result grid whose columns WPF generates itself. ElementGridBuilder drives the flow. It creates
 * the grid with AddElementGrid and picks a per-table list of GridColumnSetting entries, adding
 * button columns from AddElementGridMultiBindButtonColumn for attachments. It then stacks a title
 * from GetTitleTextBlock, an optional filter strip from AddElementGridFilter and the grid from
 * AddElementGridColumns into a new StackPanel, which it appends to the caller's panel. The column
 * settings decide which table columns are visible, what their titles are and in what left-to-right
 * order they appear. The attachment handlers at the end depend on this layout: the save-all button
 * finds its grid by walking up to that StackPanel, and each button cell reads its row from its
 * DataContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using PDXplorerDB.Properties;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using DataGrid = System.Windows.Controls.DataGrid;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace PDXplorerDB {
    public partial class MainWindow : Window {
        /// <summary>
        ///   Automated Element Grid Builder
        /// </summary>
        /// <param name="isDetailGrid">Element Grid on Detail Panel?</param>
        /// <param name="tableName">Data source table name</param>
        /// <param name="parentPanel">Element Grid host Panel</param>
        /// <param name="dataTable">Element Grid data source</param>
        /// <param name="maxGridRows">Element Grid display max rows</param>
        /// <param name="showGridFilter">Element Grid filter enabled</param>
        /// <param name="gridStyle">Element Grid display summary or detail</param>
        /// <returns>True if a new grid was successfully added</returns>
        public bool ElementGridBuilder(bool isDetailGrid, string tableName, Panel parentPanel, DataTable dataTable,
            int maxGridRows = 16, bool showGridFilter = true, GridStyle gridStyle = GridStyle.Summary) {
            try {
                // The property pattern is false both for a null table and for a table with zero
                // rows. In either case the method returns false before any UI element is created,
                // and nothing is added to parentPanel.
                if (dataTable is not { Rows.Count: > 0 }) {
                    return false;
                }

                // Both names come from tableName, so "Attachment" gives "Attachment_DataGrid" and
                // "Attachment_Panel". AddElementGrid tests this grid name with
                // StartsWith("Attachment") to decide which headers to show.
                var gridName = $"{tableName}_DataGrid";
                // WPF rejects an element Name that is not a valid identifier. A tableName
                // containing spaces therefore throws here, and the catch below turns that into a
                // false return.
                var newStackPanel = new StackPanel { Name = $"{tableName}_Panel" };
                // Only the switch below sets these flags: isFileAttached by the Attachment case,
                // needsAlphanumericSort by most cases. A table the switch does not name leaves
                // both false.
                var isFileAttached = false;
                var needsAlphanumericSort = false;

                // Create a new grid instance to the code file's pre-defined grid interface
                var newDataGrid = AddElementGrid(gridName, dataTable, maxGridRows, isDetailGrid);

                // Create a List of Data Column settings specific to the data source table
                var selectedColumns = new List<GridColumnSetting>();

                // Select the grid settings to apply to the instanced grid for the designated data source table
                #region Select the grid settings to apply to the instanced grid for the designated data source table

                switch (tableName) {
                    // Case labels are matched exactly and case-sensitively against tableName. An
                    // unlisted table leaves selectedColumns empty, and AddElementGridColumns then
                    // shows every column whose name does not end in "_Id", with generated headers
                    // and in table order. Within a case, the order of the Add calls becomes the
                    // display order, and each Name must equal a DataColumn name exactly for that
                    // column to be shown.
                    case "AffectedItem":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "itemIdentifier"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "globalLifeCyclePhaseCode"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "newRevision"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "effectiveDate"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "obsoleteDate"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "oldRevision"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "description"
                        });

                        // This flag makes AddElementGridColumns attach DataGrid_Sorting to the
                        // grid, so header clicks on this table's grid raise that handler.
                        needsAlphanumericSort = true;
                        break;

                    case "AppearsOn":
                        // When a Header is given it becomes the visible column title in place of
                        // Name. The Header text, not the Name, is also what AddElementGridColumns
                        // later compares against grid column headers to set the display order.
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "RelationLabel",
                            Header = "On"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentClass",
                            Header = "Class"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentOwner",
                            Header = "Owner"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentType",
                            Header = "Type"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentNumber",
                            Header = "Number"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "RowSequence",
                            Header = "AtRow"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentDescription",
                            Header = "Description"
                        });

                        needsAlphanumericSort = true;
                        break;

                    case "ApprovedManufacturerListItem":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "manufacturedBy"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "manufacturerPartIdentifier"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "globalPreferredStatusCode"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "description"
                        });

                        needsAlphanumericSort = true;
                        break;

                    case "Approver":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "approverName"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "globalEngineeringChangeResponseCode"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "globalEngineeringChangeResponseCodeOther"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "approvedDate"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "globalApproverTypeCode"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "comments"
                        });

                        // Approver, AsBuiltProduct, Contact, Query and References leave
                        // needsAlphanumericSort false, so their grids get no DataGrid_Sorting
                        // handler.
                        break;

                    case "AsBuiltProduct":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "globalProductIdentifier"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "asBuiltProductQuantity"
                        });

                        break;

                    case "AttachedTo":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentClass",
                            Header = "Class"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentOwner",
                            Header = "Owner"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentType",
                            Header = "Type"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentNumber",
                            Header = "Number"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentDescription",
                            Header = "Description"
                        });

                        needsAlphanumericSort = true;
                        break;

                    case "Attachment":
                        // Is an attachment included in the record set?
                        foreach (DataRow item in dataTable.Rows) {
                            // DataRowCellValue yields an empty string when the table has no
                            // isFileIn column, so such a table never counts as having a file. The
                            // scan stops at the first row whose value is exactly "Yes".
                            if (DataRowCellValue(item, dataTable.Columns, "isFileIn") != "Yes") {
                                continue;
                            }

                            isFileAttached = true;
                            break;
                        }

                        // No file view for encrypted packages unless decrypted
                        if (!pkgMgr.HasEncryptedPdx || pkgMgr.IsDecrypted) {
                            // These button columns go onto the grid before AddElementGridColumns
                            // runs, so they take the first display slots: view then save, or save
                            // alone when the package is encrypted and not decrypted. The data
                            // columns are numbered after them, and because the buttons are not in
                            // selectedColumns the reordering never moves them.
                            newDataGrid.Columns.Add(AddElementGridMultiBindButtonColumn("FileView"));
                        }

                        // Everybody gets a save button
                        newDataGrid.Columns.Add(AddElementGridMultiBindButtonColumn("FileSave"));

                        // Add Data Grid Columns to match Data Grid Column Multi-Binding Button pseudonyms
                        if (IsGeneratedByPDXpert) {
                            // With IsGeneratedByPDXpert, the three settings carry short headers
                            // that serve as both titles and ordering keys. Otherwise five raw
                            // column names are listed, and each name becomes its own header.
                            selectedColumns.Add(new GridColumnSetting {
                                Name = "isFileIn",
                                Header = "Included"
                            });

                            selectedColumns.Add(new GridColumnSetting {
                                Name = "referenceName",
                                Header = "Name"
                            });

                            selectedColumns.Add(new GridColumnSetting {
                                Name = "attachmentModificationDate",
                                Header = "Date"
                            });
                        } else {
                            selectedColumns.Add(new GridColumnSetting {
                                Name = "isFileIn"
                            });

                            selectedColumns.Add(new GridColumnSetting {
                                Name = "universalResourceIdentifier"
                            });

                            selectedColumns.Add(new GridColumnSetting {
                                Name = "fileIdentifier"
                            });

                            selectedColumns.Add(new GridColumnSetting {
                                Name = "referenceName"
                            });

                            selectedColumns.Add(new GridColumnSetting {
                                Name = "attachmentModificationDate"
                            });
                        }

                        // Add detail panel Data Grid Columns
                        if (gridStyle == GridStyle.Detail) {
                            // Detail style appends these settings after the summary ones. Columns
                            // that appear only here, such as fileSize, are therefore shown and
                            // placed after the summary columns.
                            selectedColumns.Add(new GridColumnSetting {
                                Name = "globalMimeTypeQualifierCode"
                            });

                            selectedColumns.Add(new GridColumnSetting {
                                Name = "fileSize"
                            });

                            selectedColumns.Add(new GridColumnSetting {
                                Name = "attachmentModificationDate"
                            });

                            selectedColumns.Add(new GridColumnSetting {
                                Name = "description"
                            });
                        }


                        needsAlphanumericSort = true;
                        break;

                    // These settings give no Header, so each column appears under its raw name,
                    // passed through TransformAttributeName during ordering.
                    case "BillOfMaterialItem":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "proprietarySequenceIdentifier"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "billOfMaterialItemIdentifier"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "revisionIdentifier"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "itemQuantity"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "globalProductQuantityTypeCode"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "description"
                        });

                        // isSerializationRequired is listed only for IsGeneratedByPDXpert
                        // packages. Otherwise that column stays hidden even if the table has it,
                        // because every unlisted column is hidden once the list is non-empty.
                        if (IsGeneratedByPDXpert) {
                            selectedColumns.Add(new GridColumnSetting {
                                Name = "isSerializationRequired"
                            });
                        }

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "notes"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "RefDes"
                        });

                        needsAlphanumericSort = true;
                        break;

                    case "Change":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "changeType"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "changeSubType"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "changeNumber"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "globalEngineeringChangeStatusCode"
                        });

                        needsAlphanumericSort = true;
                        break;

                    case "ChangeHistoryItem":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "revisionIdentifier"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "globalLifeCyclePhaseCode"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "releasedDate"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "effectiveDate"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "changeType"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "changeNumber"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "globalEngineeringChangeStatusCode"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "description"
                        });

                        needsAlphanumericSort = true;
                        break;

                    case "Contact":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "contactName"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "businessName"
                        });

                        break;

                    case "ContactFor":
                        // No Header is given here. AddElementGridColumns replaces an empty Header
                        // with the Name, which then serves as both title and ordering key.
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Class"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Type"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Number"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Description"
                        });

                        needsAlphanumericSort = true;
                        break;

                    case "Item":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "itemClassification"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "globalProductTypeCode"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "itemIdentifier"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "description"
                        });

                        needsAlphanumericSort = true;
                        break;

                    case "ItemMaster":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Class"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Owner"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Type"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Number"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Status"
                        });

                        // The Summary column is shown under the title Description, and ordering
                        // matches on that title.
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Summary",
                            Header = "Description"
                        });


                        needsAlphanumericSort = true;
                        break;

                    case "ManufacturerPart":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "manufacturerName"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "manufacturerPartType"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "manufacturerPartIdentifier"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "description"
                        });

                        needsAlphanumericSort = true;
                        break;

                    // The Markup cases reuse generic parent and child columns under different
                    // titles. RowSequence, for example, appears as Find here, as AtRow for
                    // AppearsOn and as Rank for MarkupSource.
                    case "MarkupBOM":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentNumber",
                            Header = "Assembly"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "MarkupCode",
                            Header = "Action"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "RowSequence",
                            Header = "Find"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ChildNumber",
                            Header = "Number"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Quantity",
                            Header = "Quantity"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ChildDescription",
                            Header = "Description"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "RowNote",
                            Header = "Note"
                        });

                        needsAlphanumericSort = true;
                        break;

                    case "MarkupFile":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentClass",
                            Header = "Class"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentOwner",
                            Header = "Owner"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentType",
                            Header = "Type"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentNumber",
                            Header = "Number"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "MarkupCode",
                            Header = "Action"
                        });

                        // Names are compared with == against DataColumn names, so the match is
                        // case-sensitive and this entry needs a column spelled exactly IsFileIn.
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "IsFileIn",
                            Header = "Included"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ChildDescription",
                            Header = "Name"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "RowNote",
                            Header = "Note"
                        });

                        needsAlphanumericSort = true;
                        break;

                    case "MarkupSource":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ParentNumber",
                            Header = "Number"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "MarkupCode",
                            Header = "Action"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "RowSequence",
                            Header = "Rank"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ChildOwner",
                            Header = "Manufacturer"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ChildNumber",
                            Header = "MfrNumber"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ChildDescription",
                            Header = "Description"
                        });

                        needsAlphanumericSort = true;
                        break;

                    case "Query":
                        // The double-click handler for this grid is not chosen in this switch.
                        // AddElementGridColumns picks it later from the DataTable's own TableName.
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Name",
                            Header = "Name"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Generator",
                            Header = "Generator"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "Notes",
                            Header = "Notes"
                        });

                        break;

                    case "References":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ChildClass",
                            Header = "Class"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ChildOwner",
                            Header = "Owner"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ChildType",
                            Header = "Type"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ChildNumber",
                            Header = "Number"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "ChildDescription",
                            Header = "Description"
                        });

                        break;

                    case "SupplierPart":
                        selectedColumns.Add(new GridColumnSetting {
                            Name = "supplierName",
                            Header = "Supplier"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "supplierPartIdentifier",
                            Header = "Number"
                        });

                        selectedColumns.Add(new GridColumnSetting {
                            Name = "description",
                            Header = "Description"
                        });

                        needsAlphanumericSort = true;
                        break;
                }

                #endregion

                // Append the data source table name UI element
                AddUIElementChild(newStackPanel, GetTitleTextBlock(tableName));

                // Append the Search Items UI element, unless suppressed
                if (showGridFilter) {
                    // The filter strip receives "Tokens" as the column to filter on and is enabled
                    // only when there are at least two rows. isFileAttached, which is true only
                    // for an Attachment table with at least one "Yes" row, reserves the save-all
                    // slot. The strip must sit in the same StackPanel as the grid, because
                    // AttachmentSaveAll_Click walks from its button up to this StackPanel to find
                    // the DataGrid.
                    AddUIElementChild(newStackPanel, AddElementGridFilter(
                        isDetailGrid,
                        gridName,
                        "Tokens",
                        dataTable.Rows.Count > 1,
                        isFileAttached));
                }

                // Add the new grid to the grid order determined in the code interface
                AddUIElementChild(newStackPanel,
                    AddElementGridColumns(dataTable, selectedColumns, newDataGrid, needsAlphanumericSort));

                // Add the new data grid to the returned StackPanel
                AddUIElementChild(parentPanel, newStackPanel);

                return true;
            } catch (Exception ex) {
                // Any failure, such as a missing resource key or an invalid element Name, is
                // logged and reported as false. parentPanel only receives the new panel in the
                // final step, so an earlier exception leaves it unchanged.
                Log.Error(ex);
            }

            return false;
        }

        /// <summary>
        ///   Element Grid Title TextBlock
        /// </summary>
        /// <returns>
        ///   TextBlock UI element showing the text
        /// </returns>
        public UIElement GetTitleTextBlock(string text) {
            // The title is the given text split at camel-case boundaries in title case, drawn bold
            // in the BrushHeaderText brush. FindResource throws when that key is missing, and
            // ElementGridBuilder catches the exception.
            return new TextBlock {
                FontWeight = FontWeights.Bold,
                Foreground = (Brush)Application.Current.FindResource("BrushHeaderText"),
                Margin = new Thickness(0, 0, 0, 5),
                Text = TextUtilities.SplitCamelCase(text, CaseStyle.TitleCase),
                TextWrapping = TextWrapping.NoWrap
            };
        }

        /// <summary>
        ///   Produce an element grid specific filter panel
        /// </summary>
        /// <param name="isOnDetailPanel"></param>
        /// <param name="gridName"></param>
        /// <param name="filteredColumn"></param>
        /// <param name="hasMultipleRows"></param>
        /// <returns>UIElement: Grid with a configured search panel</returns>
        internal UIElement AddElementGridFilter(bool isOnDetailPanel, string gridName, string filteredColumn,
            bool hasMultipleRows, bool isAttachment = false) {
            // Builds a one-row Grid laid out left to right: optional save-all button, label, text
            // box, then clear button. Every index shifts by one when isAttachment is true, which
            // is why each later SetColumn call picks its index from that flag.
            var searchGrid = new Grid();
            if (isAttachment) {
                // The 42-pixel column is reserved whenever isAttachment is true, even when the
                // encryption check below leaves the button out, so the label always starts at
                // column 1 in attachment mode.
                var fileSaveAllCol = new ColumnDefinition { Width = new GridLength(42) };
                searchGrid.ColumnDefinitions.Add(fileSaveAllCol);
            }

            // The star widths split the space left over after the fixed columns in a 1:5 ratio.
            // For example, with 600 pixels free the label gets 100 and the text box 500.
            var searchLabelCol = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
            var searchTextBoxCol = new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) };
            var searchButtonCol = new ColumnDefinition { Width = new GridLength(32) };

            searchGrid.ColumnDefinitions.Add(searchLabelCol);
            searchGrid.ColumnDefinitions.Add(searchTextBoxCol);
            searchGrid.ColumnDefinitions.Add(searchButtonCol);

            // A single row holds every control, so each SetRow call below uses row 0.
            var searchRowDefinition = new RowDefinition();
            searchGrid.RowDefinitions.Add(searchRowDefinition);

            // Save-all follows the same encryption rule as the file view column: the package must
            // be unencrypted or already decrypted. isOnDetailPanel picks between the detail and
            // summary icon resources.
            if (isAttachment && (!pkgMgr.HasEncryptedPdx || pkgMgr.IsDecrypted)) {
                // Save all attachments button added to columns 1 and spans 1 row
                var buttonSaveAll = new Button {
                    Content = Application.Current.FindResource(isOnDetailPanel
                        ? "CanvasDetailFileSaveAll"
                        : "CanvasSummaryFileSaveAll") as Canvas,
                    Height = 20,
                    IsEnabled = true,
                    Margin = new Thickness(0, 0, 4, 0),
                    Name = $"{gridName}_SaveAllButton",
                    ToolTip = TextUtilities.GetStringResource("SaveAll", CaseStyle.SentenceCase),
                    VerticalAlignment = VerticalAlignment.Center,
                    Width = 36
                };
                // AttachmentSaveAll_Click relies on this button being a direct child of
                // searchGrid, whose parent must be the StackPanel that holds the DataGrid.
                buttonSaveAll.Click += AttachmentSaveAll_Click;
                Grid.SetColumn(buttonSaveAll, 0);
                Grid.SetRow(buttonSaveAll, 0);
                searchGrid.Children.Add(buttonSaveAll);
            }


            // Make a label for the data grid's filter
            // Add them all in the same row since there is only one row in the filtering grid
            var searchLabel = new TextBlock {
                FontStyle = FontStyles.Italic,
                HorizontalAlignment = HorizontalAlignment.Right,
                IsEnabled = hasMultipleRows,
                Name = $"{gridName}_FilterLabel",
                Padding = new Thickness(0, 2, 4, 2),
                Text = TextUtilities.GetStringResource("Filter", CaseStyle.SentenceCase),
                VerticalAlignment = VerticalAlignment.Center
            };

            // The label goes in column 1 next to the save-all slot, otherwise column 0. Like the
            // text box, it is created disabled when hasMultipleRows is false, since a single row
            // has nothing to filter.
            Grid.SetColumn(searchLabel, isAttachment ? 1 : 0);
            Grid.SetRow(searchLabel, 0);
            searchGrid.Children.Add(searchLabel);


            // The Tag packs three colon-separated parts: the grid-specific name, the column to
            // filter, and Detail or Main. A summary Item grid, for example, gets
            // "Item_DataGrid_FilterTextBox:Tokens:Main". The text box itself has no Name.
            var searchBox = new TextBox {
                Height = 20,
                IsEnabled = hasMultipleRows,
                MinWidth = 100,
                Tag = $"{gridName}_FilterTextBox:{filteredColumn}:{(isOnDetailPanel ? "Detail" : "Main")}",
                VerticalAlignment = VerticalAlignment.Center
            };
            searchBox.TextChanged += DataGridFilter_TextChanged;
            Grid.SetColumn(searchBox, isAttachment ? 2 : 1);
            Grid.SetRow(searchBox, 0);
            searchGrid.Children.Add(searchBox);

            // ✖ Button Hex(Alt+10006)
            var searchButton = new Button {
                Content = '\u2716',
                Foreground = Application.Current.FindResource("BrushIconDisabled") as SolidColorBrush,
                FontFamily = new FontFamily("Segoe UI Symbol"),
                FontSize = 12,
                Height = 20,
                IsEnabled = false,
                Margin = new Thickness(4, 2, 0, 2),
                Name = $"{gridName}_FilterButton",
                ToolTip = TextUtilities.GetStringResource("ClearFilter", CaseStyle.SentenceCase),
                VerticalAlignment = VerticalAlignment.Center,
                Width = 20
            };
            // The clear button starts disabled and painted with the disabled icon brush. Its Name
            // is gridName with a _FilterButton suffix.
            searchButton.Click += ClearDataGridFilter_Click;
            Grid.SetColumn(searchButton, isAttachment ? 3 : 2);
            Grid.SetRow(searchButton, 0);
            searchGrid.Children.Add(searchButton);


            return searchGrid;
        }

        /// <summary>
        ///   Create an instance of an element grid in the map of interface grids
        /// </summary>
        /// <param name="gridName">Grid Name: Table Name + "_DataGrid"</param>
        /// <param name="dataTable">Data rows for the grid's asset table</param>
        /// <param name="maxRows">Maximum displayed rows</param>
        /// <param name="isDetailGrid">Is the element or attribute grid located on the detail panel?</param>
        /// <returns>New grid object with attributes applied per element name</returns>
        public DataGrid AddElementGrid(string gridName, DataTable dataTable, int maxRows, bool isDetailGrid) {
            // The grid never generates columns itself; AddElementGridColumns adds one text column
            // per DataColumn afterwards. ItemsSource is a DataView, so each row item is a
            // DataRowView, which is what the attachment handlers cast to. Grids whose name starts
            // with Attachment show column headers only, without row headers. MaxHeight allows 17
            // pixels per row plus 42: the default 16 rows give 17 * 16 + 42 = 314 pixels, beyond
            // which the vertical scroll bar takes over.
            var newGrid = new DataGrid {
                AlternatingRowBackground = (SolidColorBrush)Application.Current.FindResource("BrushGridBackgroundAlt"),
                AutoGenerateColumns = false,
                CanUserAddRows = false,
                CanUserReorderColumns = true,
                CanUserSortColumns = true,
                CellStyle = (Style)Application.Current.FindResource("StyleGridSelectionUnitFullRow"),
                ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader,
                HeadersVisibility = gridName.StartsWith("Attachment")
                    ? DataGridHeadersVisibility.Column
                    : DataGridHeadersVisibility.All,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Visible,
                IsReadOnly = true,
                ItemsSource = dataTable.AsDataView(),
                Margin = new Thickness(0, 0, 0, 10),
                MaxHeight = Convert.ToDouble(17 * maxRows + 42),
                Name = gridName,
                RowHeaderWidth = 16,
                SelectionMode = DataGridSelectionMode.Extended,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                VerticalAlignment = VerticalAlignment.Stretch,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };
            newGrid.LoadingRow += DataGrid_LoadingRow;
            newGrid.SelectionChanged += DataGrid_SelectionChanged;
            // The SelectAll command binding sits on this grid instance, so SelectAll_Executed runs
            // for this grid's select-all command.
            newGrid.CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll, SelectAll_Executed));

            return newGrid;
        }

        /// <summary>
        ///   Create an instance of a results grid with generated columns
        /// </summary>
        /// <param name="dataTable">Query data source</param>
        /// <returns>New results grid</returns>
        public DataGrid AddResultGrid(DataTable dataTable) {
            // Unlike element grids, result grids let WPF generate one column per DataColumn and
            // select by cell or row header. They use a fixed cap of 32 rows, which gives 17 * 32 +
            // 42 = 586 pixels. Every result grid is named Result.
            var newResultGrid = new DataGrid {
                AlternatingRowBackground = (SolidColorBrush)Application.Current.FindResource("BrushGridBackgroundAlt"),
                AutoGenerateColumns = true,
                CanUserAddRows = false,
                CanUserReorderColumns = true,
                CanUserResizeRows = false,
                CanUserSortColumns = true,
                ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader,
                HeadersVisibility = DataGridHeadersVisibility.All,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                IsReadOnly = true,
                ItemsSource = dataTable.AsDataView(),
                Margin = new Thickness(0, 0, 0, 10),
                MaxHeight = Convert.ToDouble(17 * 32 + 42),
                Name = "Result",
                RowHeaderWidth = 18,
                SelectionMode = DataGridSelectionMode.Extended,
                SelectionUnit = DataGridSelectionUnit.CellOrRowHeader,
                VerticalAlignment = VerticalAlignment.Stretch,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };

            // Result grids use their own row-loading and selection handlers, and this method
            // attaches no double-click or sorting handler.
            newResultGrid.LoadingRow += DataGrid_ResultLoadingRow;
            newResultGrid.SelectionChanged += DataGrid_ResultSelectionChanged;

            return newResultGrid;
        }

        /// <summary>
        ///   Add columns to a Data Grid
        /// </summary>
        /// <param name="table"></param>
        /// <param name="selectedColumns"></param>
        /// <param name="dataGrid"></param>
        /// <param name="needsAlphanumericSort"></param>
        /// <returns></returns>
        public UIElement AddElementGridColumns(DataTable table, List<GridColumnSetting> selectedColumns,
            DataGrid dataGrid, bool needsAlphanumericSort) {
            // nextIndex counts the columns already on the grid, such as the one or two attachment
            // button columns. Data columns are ordered starting after them, so with both buttons
            // present the first listed setting gets display index 2.
            var nextIndex = dataGrid.Columns.Count;
            // isInitialized is false for a null or empty list. That switches the method to its
            // fallback: show all non-_Id columns in table order.
            var isInitialized = selectedColumns is { Count: > 0 };

            // Applies alphanumeric sorting algorithm to column elements
            if (isInitialized && needsAlphanumericSort) {
                // Sorting is hooked only when there is a column list and the caller asked for it.
                // In the fallback layout the flag is ignored.
                dataGrid.Sorting += DataGrid_Sorting;
            }

            // Attach custom double left-click event handlers to detail panel grids 
            if (table.TableName.Contains("Query")) {
                // The handler is chosen by substring from the DataTable's TableName, not from the
                // tableName given to ElementGridBuilder. Names containing Query are tested first,
                // then names containing Attachment, and all other tables get the general handler.
                dataGrid.MouseDoubleClick += QueryDataGrid_MouseDoubleClick;
            } else if (table.TableName.Contains("Attachment")) {
                dataGrid.MouseDoubleClick += AttachmentDataGrid_MouseDoubleClick;
            } else {
                dataGrid.MouseDoubleClick += DataGrid_MouseDoubleClick;
            }

            // Iterate the elements in the column list to add Grid columns to the dataGrid.Columns collection
            foreach (DataColumn column in table.Columns) {
                // Every DataColumn becomes a bound text column, listed or not, so unlisted columns
                // exist on the grid but are hidden. The binding path is the column name, which
                // resolves against each row's DataRowView.
                var bindingOptions = new DataGridTextColumn { Binding = new Binding { Path = new PropertyPath(column.ColumnName) } };

                // Complete the datagrid column attributes, where applicable
                if (isInitialized) {
                    // Search for a column match in the grid column settings collection
                    var metaColumn = selectedColumns.Find(x => x.Name == column.ColumnName);

                    // Column found in the collection of known columns needing a grid
                    if (metaColumn == null) {
                        // Find returns the first setting whose Name equals the column name
                        // exactly. When there is none, the column is hidden and gets no header.
                        bindingOptions.Visibility = Visibility.Hidden;
                    } else {
                        bindingOptions.Visibility = Visibility.Visible;
                        // An empty Header is filled from the Name on the setting object itself, so
                        // the reorder loop below compares against the same text the column now
                        // shows.
                        if (metaColumn.Header.Length == 0) {
                            metaColumn.Header = metaColumn.Name;
                        }

                        bindingOptions.Header = metaColumn.Header;
                    }
                }
                // Optimize ease of access to column headers
                else if (column.ColumnName.EndsWith("_Id")) {
                    // Without settings, columns ending in _Id are hidden. Each remaining column
                    // gets a sentence-case header split from its name after UniqueIdentifier is
                    // shortened to Id, so ownerUniqueIdentifier is split from ownerId.
                    bindingOptions.Visibility = Visibility.Hidden;
                } else {
                    bindingOptions.Visibility = Visibility.Visible;
                    bindingOptions.Header =
                        TextUtilities.SplitCamelCase(column.ColumnName.Replace("UniqueIdentifier", "Id"), CaseStyle.SentenceCase);
                }

                // Columns are appended in DataTable order, so before reordering each display index
                // equals nextIndex plus the column's table position.
                dataGrid.Columns.Add(bindingOptions);
            }


            // Re-order grid showing known columns to the order from which they are declared, else go to end of column order
            if (isInitialized) {
                // For each setting in list order, the first grid column whose header equals that
                // setting's Header moves to the next display slot, and TransformAttributeName
                // rewrites its header. Slots are filled left to right from nextIndex, and each
                // move only shifts columns at or after the current slot. Earlier placements
                // therefore stay put, and the matched columns end up ahead of the hidden ones.
                var attributeColumnStart = nextIndex;
                for (var index = 0; index < selectedColumns.Count; index++) {
                    foreach (var t in dataGrid.Columns) {
                        var gridColumnSettings = t;
                        if (!selectedColumns[index].Header.Equals(gridColumnSettings.Header)) {
                            continue;
                        }

                        gridColumnSettings.Header = TransformAttributeName(selectedColumns[index].Header);

                        gridColumnSettings.DisplayIndex = attributeColumnStart++;

                        break;
                    }
                }
            }
            // The last element column? Expand data grid columns with cell data to available width
            for (var gridIndex = dataGrid.Columns.Count - 1; (gridIndex >= 0); gridIndex--) {
                // This loop walks display positions from the right and gives the rightmost visible
                // column Auto width, skipping hidden columns. If no column is visible, the loop
                // ends without changing any width.
                if (dataGrid.ColumnFromDisplayIndex(gridIndex).Visibility != Visibility.Visible) {
                    continue;
                }

                dataGrid.ColumnFromDisplayIndex(gridIndex).Width = DataGridLength.Auto;
                break;
            }

            // The grid itself is returned as a UIElement, so ElementGridBuilder can add it
            // directly to its StackPanel.
            return dataGrid;
        }

        /// <summary>
        ///   Create a multi-value datagrid template column
        ///   For all cells in the column bound to same isFileIn and UniversalResourceIdentifier
        ///   Conditional value is Visibility
        ///   Converters:
        ///   Visibilitiy=Visible; Text="Yes"(Symbol="Attachment") for isFileIn=Yes and URI=Data
        ///   Visibilitiy=Visible; Text="URI"(Symbol="Attachment") for isFileIn=Yes and URI=URI
        ///   Visibility=Visible;  Text="+"(Symbol="Add") for isFileIn=No
        ///   Visibility=Hidden;   Text="">
        /// </summary>
        /// <param name="buttonColumnHeader">Button column kind: FileView or FileSave</param>
        /// <returns></returns>
        public DataGridColumn AddElementGridMultiBindButtonColumn(string buttonColumnHeader) {
            // Both bindings read from the cell's row item, so the converter receives the row's
            // isFileIn and universalResourceIdentifier values together and turns them into the
            // button's Visibility.
            var multiBinding = new MultiBinding();
            multiBinding.Bindings.Add(new Binding { Path = new PropertyPath("isFileIn") });
            multiBinding.Bindings.Add(new Binding { Path = new PropertyPath("universalResourceIdentifier") });

            // The factories describe a Button holding one TextBlock. WPF builds a fresh pair for
            // each cell from the DataTemplate, and each button's DataContext is that cell's
            // DataRowView, which the click handlers read.
            var resource = new FrameworkElementFactory(typeof(TextBlock));
            resource.SetValue(TextBlock.FontFamilyProperty, new FontFamily("Segoe UI Symbol"));

            var button = new FrameworkElementFactory(typeof(Button));
            // The view and save columns differ only in glyph, converter and click handler. Any
            // other header value returns null without building a column.
            switch (buttonColumnHeader) {
                case "FileView":
                    resource.SetValue(TextBlock.TextProperty,
                        char.ConvertFromUtf32(0xE052)); // Segoe UI Symbol private use glyph
                    // AttachmentVisibilityConverterView decides for each row whether the view
                    // button shows, and a click goes to AttachmentOpen_Click.
                    multiBinding.Converter = new AttachmentVisibilityConverterView();
                    button.SetBinding(VisibilityProperty, multiBinding);
                    button.AppendChild(resource);
                    button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(AttachmentOpen_Click));
                    break;

                case "FileSave":
                    resource.SetValue(TextBlock.TextProperty,
                        char.ConvertFromUtf32(0x25BC)); // ▼ Black Down-Pointing Triangle
                    // The save button uses a separate converter,
                    // AttachmentVisibilityConverterSave, with the same two inputs, and a click
                    // goes to AttachmentSaveSelected_Click.
                    multiBinding.Converter = new AttachmentVisibilityConverterSave();
                    button.SetBinding(VisibilityProperty, multiBinding);
                    button.AppendChild(resource);
                    button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(AttachmentSaveSelected_Click));
                    break;

                default:
                    return null;
            }

            // The user cannot drag this column. Its header text is the string resource named by
            // buttonColumnHeader, in sentence case.
            return new DataGridTemplateColumn {
                CanUserReorder = false,
                CellTemplate = new DataTemplate { VisualTree = button },
                Header = TextUtilities.GetStringResource(buttonColumnHeader, CaseStyle.SentenceCase)
            };
        }

        /// <summary>
        ///   Examine a row for a given SQL source table column value in item array
        /// </summary>
        /// <param name="item">Row</param>
        /// <param name="columns">Columns row item</param>
        /// <param name="columnName">Columns row item</param>
        /// <returns>ItemArray cell string value or empty string</returns>
        private string DataRowCellValue(DataRow item, DataColumnCollection columns, string columnName) {
            // IndexOf returns -1 when the table has no column of that name, which yields an empty
            // string instead of an exception. A DBNull cell also converts to an empty string.
            // Callers compare the result against exact text such as "Yes".
            return columns.IndexOf(columnName) < 0 ? string.Empty : item.ItemArray[columns.IndexOf(columnName)].ToString();
        }

        /// <summary>
        ///   Safely add a child element to a host element
        /// </summary>
        /// <param name="hostPanel">Host UI host panel element</param>
        /// <param name="child">Child UI element to add to host panel collection</param>
        private void AddUIElementChild(Panel hostPanel, UIElement child) {
            // A null child is skipped, so a builder step that returns null leaves the panel
            // without that element instead of making Children.Add throw.
            if (child is not null) {
                hostPanel.Children.Add(child);
            }
        }

        /// <summary>
        ///   Open the attachment of the row holding the clicked grid button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AttachmentOpen_Click(object sender, RoutedEventArgs e) {
            // The clicked Button comes from the cell template, so its DataContext is the row's
            // DataRowView. If the sender is not a Button or the context has another type, dr is
            // null and is passed on unchanged.
            var dr = (sender as Button)?.DataContext as DataRowView;

            AttachmentOpen(dr);
        }

        /// <summary>
        ///   Left double-click a grid row to open file on data row click only
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AttachmentDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            try {
                // DataGrid source is null for non-record rows
                if (sender is not DataGrid grid || ItemsControl.ContainerFromElement(grid, e.OriginalSource as DependencyObject) is not DataGridRow) {
                    return;
                }

                // The selected row supplies the data, not the clicked element. When several rows
                // are selected, SelectedItem is the first of them.
                if (grid.SelectedItem is not DataRowView dr) {
                    return;
                }

                // Only rows whose isFileIn is exactly "Yes" are opened, and holding Shift
                // suppresses the open.
                if (dr["isFileIn"].ToString() != "Yes" || (Keyboard.Modifiers & ModifierKeys.Shift) > 0) {
                    return;
                }

                AttachmentOpen(dr);
            } catch (Exception ex) {
                Log.Error(ex);
            } finally {
                // The event is marked handled on every path, including the early returns, so the
                // double-click does not keep routing past this grid.
                e.Handled = true;
            }
        }

        /// <summary>
        ///   Save all Attachments in StackPanel grid formation
        /// </summary>
        private void AttachmentSaveAll_Click(object sender, RoutedEventArgs e) {
            try {
                // The pattern requires the layout that AddElementGridFilter and ElementGridBuilder
                // build: the button inside the filter Grid, and that Grid inside the grid's
                // StackPanel. A button placed anywhere else does nothing.
                if (sender is not Button
                {
                    Parent: Grid
                    {
                        Parent: StackPanel stackPanel
                    }
                }) {
                    return;
                }

                // Every DataGrid child backed by a DataView is passed to SaveAllAttachments.
                // ElementGridBuilder puts one DataGrid in each such panel, so normally a single
                // call results.
                foreach (var child in stackPanel.Children) {
                    if (child is DataGrid {
                        ItemsSource: DataView dv
                    }) {
                        SaveAllAttachments(dv);
                    }
                }
            } catch (Exception ex) {
                Log.Error(ex);
                // Failures are logged and also shown to the user in a message box titled with the
                // SaveAllFilesErrorTC string resource.
                MessageBox.Show(ex.Message, TextUtilities.GetStringResource("SaveAllFilesErrorTC", CaseStyle.TitleCase));
            } finally {
                // Handled is set on every path, so the click does not route further up the tree.
                e.Handled = true;
            }
        }
    }
}
