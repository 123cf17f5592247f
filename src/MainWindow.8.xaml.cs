/*
 * Prepares the application's work folders, opens a PDX package and builds the navigation pane from
 * the loaded data. TryResetWorkFolders clears temporary unzip files and recreates the work folder,
 * unless another PDXplorerDB process is running. OpenPDXPackage has pkgMgr turn the file into a
 * DataSet, records a per-release first-run marker, sets the selected row id (which also sets the
 * selected element), builds the package detail view, and then fills MainStackPanel with summary
 * grids and a tree of top-level items. Every builder reads pkgMgr.PdxPackageDataset. Each tree
 * node's Tag holds an item id, which the recursive child builders use to find that node's
 * bill-of-material rows.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NLog;

namespace PDXplorerDB
{
    public partial class MainWindow : Window
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private bool TryResetWorkFolders()
        {
            try
            {
                // Don't delete the work folder when another instance is running
                foreach (var p in Process.GetProcesses())
                {
                    // String.Equals here is ordinal and case-sensitive, so only a process whose
                    // name matches exactly makes the reset be skipped while the method still
                    // reports success.
                    if (p.ProcessName.Equals("PDXplorerDB") && p.Id != Process.GetCurrentProcess().Id)
                    {
                        return true;    // Not an error reason
                    }
                }

                // Always delete temporary unzipped files
                string tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PdxPkgTmp");
                // The result is ignored, so locked leftovers in the temporary folder never stop
                // the reset.
                this.TryDeleteFolderWithContent(tempPath);

                int t;

                // Delete the work folder
                t = 0;
                // The recursive delete can return before the folder is gone. The loop polls every
                // 100 ms and throws on the 51st wait, about five seconds. A locked file makes
                // Directory.Delete throw at once, which the catch at the end turns into false.
                if (this.DirectoryExists(this.AppWorkingPath, pathIncludesFile: false))
                {
                    System.IO.Directory.Delete(this.AppWorkingPath, true);
                    while (this.DirectoryExists(this.AppWorkingPath, pathIncludesFile: false))
                    {
                        System.Threading.Thread.Sleep(100);
                        t++;
                        if (t > 50)
                        {
                            throw new Exception(string.Format(
                                TextUtilities.GetStringResource("FolderDeleteFail", CaseStyle.SentenceCase),
                                this.AppWorkingPath));
                        }
                    }
                }

                // Create the work folder if not exist
                t = 0;
                // Normally true right after the delete above. It also covers a first start, when
                // the folder never existed.
                if (!this.DirectoryExists(this.AppWorkingPath, pathIncludesFile: false))
                {
                    System.IO.Directory.CreateDirectory(this.AppWorkingPath);
                    while (!this.DirectoryExists(this.AppWorkingPath, pathIncludesFile: false))
                    {
                        System.Threading.Thread.Sleep(100);
                        t++;
                        if (t > 50)
                        {
                            throw new Exception(string.Format(
                                TextUtilities.GetStringResource("FolderCreateFail", CaseStyle.SentenceCase),
                                this.AppWorkingPath));
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure, including both timeouts, is only logged, and the caller sees false.
                Log.Error(e);
            }
            return false;
        }

        /// <summary>
        /// Deletes every file it can open, recurses into each subfolder, and removes the folder
        /// itself only when nothing is left. A missing folder makes GetFiles throw, so the result
        /// is false.
        /// </summary>
        private bool TryDeleteFolderWithContent(string folderPath)
        {
            try
            {
                bool hasAccess = true;
                foreach (string file in System.IO.Directory.GetFiles(folderPath))
                {
                    // Locked files are left in place and only mark the result as false.
                    if (this.IsFileLocked(file))
                    {
                        hasAccess = false;
                    }
                    else
                    {
                        System.IO.File.Delete(file);
                    }
                }

                foreach (string folder in System.IO.Directory.GetDirectories(folderPath))
                {
                    hasAccess = this.TryDeleteFolderWithContent(folder);
                }

                // This final check settles the outcome. Any leftover entry, such as a locked file
                // or a subfolder that could not be removed, keeps the folder and returns false,
                // whatever the flags above held.
                if (System.IO.Directory.EnumerateFileSystemEntries(folderPath).Any())
                {
                    hasAccess = false;
                }
                else
                {
                    // The non-recursive delete throws if an entry appeared after the check, and
                    // the catch below then returns false.
                    System.IO.Directory.Delete(folderPath, false);
                }
                return hasAccess;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the file with FileMode.Open and default access. Any failure, whether sharing,
        /// permission, a read-only file or a missing file, counts as locked. Being virtual, a
        /// derived class can replace the test.
        /// </summary>
        protected virtual bool IsFileLocked(string file)
        {
            try
            {
                using (var f = new System.IO.FileStream(file, System.IO.FileMode.Open))
                {
                    return false;
                }
            }
            catch
            {
                return true;
            }
        }

        // The following references point to where an elements header will appear on the navigation pane
        public int NavPanelSelectedRowId
        {
            get => this.navPanelSelectedRowId; 
            // A row id carries its element kind in the millions. For example, 3000042 / 1000000
            // floors to 3, which selects the PDXElement whose numeric value is 3.
            private set
            {
                this.navPanelSelectedRowId = value;
                // Reset first, so an id whose quotient matches no enum value leaves
                // ElementNotDefined.
                this.NavPanelSelectedElement = PDXElement.ElementNotDefined;

                // The ProductDataeXchangePackage object assures unique navigation row id 
                int NavPanelSelection = Convert.ToInt32(Math.Floor(Convert.ToDouble(value) / Convert.ToDouble(1000000)));
                foreach (PDXElement e in Enum.GetValues(typeof(PDXElement)).Cast<PDXElement>())
                {
                    int EnumValue = 0;
                    // Parsing the member's own name gives back that member, so EnumValue is simply
                    // its numeric value.
                    if (Enum.TryParse(e.ToString(), out PDXElement x))
                    {
                        EnumValue = (int)x;
                    }

                    if (NavPanelSelection == EnumValue)
                    {
                        this.NavPanelSelectedElement = e;
                        return;
                    }
                }
            }
        }

        public PDXElement NavPanelSelectedElement { get; private set; }

        private void OpenPDXPackage(string pdxFilename)
        {
            try
            {
                // Cleared up front so that a failed open leaves no path from an earlier package.
                this.SourcePathFile = string.Empty;
                this.MainScrollViewer.ScrollToTop();
                this.SelectedElementScrollViewer.ScrollToTop();

                // On false, nothing else changes and the user gets the FileError message with the
                // file name.
                if (pkgMgr.PdxPackageToDataset(pdxFilename))
                {
                    // Runs only after a successful load, because the first-run summary reads the
                    // generator name and SQLite version from pkgMgr.
                    this.AppReleaseOnFirstPackage();
                    this.SourcePathFile = pdxFilename;

                    // At this point the first key is the productDataExchangePackage ... this will give us a natural place for a notes section on the nav panel
                    this.NavPanelSelectedRowId = pkgMgr.PackageSequenceId;

                    // Must follow the row id assignment above, since the detail view gets that id.
                    this.ElementDetailBuilder("ProductDataeXchangePackage", NavPanelSelectedRowId);

                    // Packages from PDXpert get the reduced panel of three grids. All others get
                    // the seven-grid standard panel.
                    if (this.IsGeneratedByPDXpert)
                    {
                        this.LoadPDXpertNavPanel();
                    }
                    else
                    {
                        this.LoadStandardNavPanel();
                    }
                }
                else
                {
                    MessageBox.Show(string.Format(TextUtilities.GetStringResource("FileError", CaseStyle.NoChange), pdxFilename));
                }
            }
            catch (NullReferenceException nre)
            {
                // Only null references are handled here, with a log entry and a message. Any other
                // exception reaches the caller.
                Log.Error(nre);
                MessageBox.Show(TextUtilities.GetStringResource("FileErrorNullReference", CaseStyle.NoChange));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void AppReleaseOnFirstPackage()
        {
            // Holds the step in progress, so the log entry shows which file operation or call
            // failed.
            string debugCatch = string.Empty;
            
            try
            {
                // The marker name contains the release. Its absence means this release has not yet
                // opened a package under this LocalAppDataPath.
                string newReleaseFile = System.IO.Path.Combine(this.LocalAppDataPath, $"AppRelease-{GlobalVar.ApplicationRelease}.txt");
                if (!this.FileExists(newReleaseFile))
                {
                    // This is the first PDXplorerDB execution
                    //  - remove already activated AppRelease files 
                    //  - add the release file for this instance 
                    //  - compose tools environment report

                    foreach (string f in System.IO.Directory.EnumerateFiles(this.LocalAppDataPath, "AppRelease-*.txt", System.IO.SearchOption.TopDirectoryOnly))
                    {
                        debugCatch = $" at remove {f}";
                        System.IO.File.Delete(f);
                    }

                    debugCatch = $" at add {newReleaseFile}";
                    // Create returns an open stream. Disposing it at once leaves an empty marker
                    // file that is not held open.
                    System.IO.File.Create(newReleaseFile).Dispose();

                    debugCatch = " at .FirstRunAsync()";
                    // Called without await, so this method does not wait for the summary.
                    FirstRun.SummaryAsync(
                        this.OSVersion,
                        this.DotNetVersion,
                        GlobalVar.ApplicationRelease,
                        this.pkgMgr.PackageGeneratorName,
                        this.pkgMgr.SQLiteServerVersion);
                }
            }
            catch (Exception e)
            {
                // Failures here are only logged, and opening the package goes on.
                Log.Error($"{e?.ToString()}{Environment.NewLine}{e.GetType().ToString()}{debugCatch}");
            }
        }

        #region 'Build dynamic panel content'
        private void LoadPDXpertNavPanel()
        {
            try
            {
                // Clearing first keeps grids and trees from a previously opened package out of the
                // panel.
                this.MainStackPanel.Children.Clear();
                this.ElementGridBuilder(false, "ItemMaster", this.MainStackPanel, pkgMgr.PdxPackageDataset.Tables["ItemMaster"], 32, true, GridStyle.Summary);
                this.ElementGridBuilder(false, "Attachment", this.MainStackPanel, pkgMgr.PdxPackageDataset.Tables["Attachment"], 16, true, GridStyle.Summary);
                this.ElementGridBuilder(false, "Contact", this.MainStackPanel, pkgMgr.PdxPackageDataset.Tables["Contact"], 16, true, GridStyle.Summary);

                this.TopLevelTreeBuilder();
            }
            catch (Exception e)
            {
                Log.Error(e);
                MessageBox.Show(e.Message);
            }
        }

        private void TopLevelTreeBuilder()
        {
            DataTable itemTable = pkgMgr.PdxPackageDataset.Tables["Item"];
            // A missing or empty Item table gives no tree section at all.
            if (itemTable != null && itemTable.Rows.Count > 0)
            {
                // Matches only rows whose IsTopLevel text is exactly 'Yes'.
                DataRow[] tlItemRows = itemTable.Select("IsTopLevel = 'Yes'");
                CreateTreeRoot(tlItemRows, "TopLevelItemsTree", MainStackPanel);
            }
        }

        private void CreateTreeRoot(DataRow[] rootItems, string treeName, StackPanel sp)
        {
            try
            {
                // With no root rows, no title or tree is added.
                if (rootItems != null && rootItems.Count() > 0)
                {
                    StackPanel panelPanel = new StackPanel
                    {
                        Name = $"{treeName}_Panel"
                    };
                    AddUIElementChild(panelPanel, GetTitleTextBlock(TextUtilities.GetStringResource(treeName, CaseStyle.TitleCase)));

                    TreeView tv = new TreeView
                    {
                        Name = treeName
                    };
                    // Only the top-level tree gets selection and focus handlers.
                    if (treeName.Equals("TopLevelItemsTree"))
                    {
                        tv.SelectedItemChanged += TopLevelTreeBuilder_SelectedItemChanged;
                        tv.GotFocus += TopLevelTreeBuilder_GotFocus;
                    }

                    foreach (DataRow itemRow in rootItems)
                    {
                        // Null fields become empty text, so a row can read "100-200 (PART) Rev B:
                        // Bracket". The Tag keeps Item_Id for the child lookups.
                        TreeViewItem tvRootItem = new TreeViewItem()
                        {
                            Header = $"{(itemRow.Field<string>("itemIdentifier") == null ? string.Empty : itemRow.Field<string>("itemIdentifier").Trim())} ({(itemRow.Field<string>("globalProductTypeCode") == null ? string.Empty : itemRow.Field<string>("globalProductTypeCode").Trim())}) Rev {(itemRow.Field<string>("revisionIdentifier") == null ? string.Empty : itemRow.Field<string>("revisionIdentifier").Trim())}: {(itemRow.Field<string>("description") == null ? string.Empty : itemRow.Field<string>("description").Trim())}",
                            IsExpanded = true,
                            Tag = itemRow.Field<int>("Item_Id")
                        };
                        tv.Items.Add(tvRootItem);
                        if (this.IsGeneratedByPDXpert)
                        {
                            this.AddPDXpertTreeChildren(tvRootItem);
                        }
                        else
                        {
                            // Arena Solutions packages get positional numbers instead of
                            // proprietary sequence identifiers.
                            this.AddGenericTreeChildren(tvRootItem, pkgMgr.PdxPackageGenerator != GeneratorClass.ArenaSolutions);
                        }
                    }
                    AddUIElementChild(panelPanel, tv);
                    AddUIElementChild(sp, panelPanel);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Child nodes come from ItemRelation rows labelled BOM whose Parent_Id equals the parent
        /// node's Tag, ordered by RowSequence. The method then recurses with each Child_Id, so the
        /// whole bill of materials is built at once.
        /// </summary>
        private void AddPDXpertTreeChildren(TreeViewItem tvParentItem)
        {
            DataRow[] relChildItems = pkgMgr.PdxPackageDataset.Tables["ItemRelation"].Select(
                $"{"RelationLabel"} = 'BOM' AND {"Parent_Id"} = {tvParentItem.Tag}", "RowSequence");
            if (relChildItems != null && relChildItems.Count() > 0)
            {
                foreach (DataRow itemRelRow in relChildItems)
                {
                    // A node reads like "1. 100-123 [QTY 2]: Screw". ChildNumber, Quantity and
                    // ChildDescription must not be null, because Trim on a null throws. Such an
                    // exception is caught in CreateTreeRoot, and then no tree panel is added.
                    TreeViewItem tvChildItem = new TreeViewItem()
                    {
                        Header = $"{itemRelRow.Field<int>("RelationRowSort")}. {itemRelRow.Field<string>("ChildNumber").Trim()} [QTY {itemRelRow.Field<string>("Quantity").Trim()}]: {itemRelRow.Field<string>("ChildDescription").Trim()}",
                        IsExpanded = false,
                        Tag = itemRelRow.Field<int>("Child_Id")
                    };
                    tvParentItem.Items.Add(tvChildItem);
                    AddPDXpertTreeChildren(tvChildItem);
                }
            }
        }

        /// <summary>
        /// Child rows are BillOfMaterialItem rows whose Jump_Id equals the parent node's Tag,
        /// ordered by BillOfMaterialItem_Id. Each row is resolved to its Item row through the
        /// unique identifier.
        /// </summary>
        private void AddGenericTreeChildren(TreeViewItem tvParentItem, bool useProprietarySequence = true)
        {
            try
            {
                DataRow[] relChildItems = pkgMgr.PdxPackageDataset.Tables["BillOfMaterialItem"].Select(
                    $"{"Jump_Id"} = {tvParentItem.Tag}", "BillOfMaterialItem_Id");
                if (relChildItems != null && relChildItems.Count() > 0)
                {
                    int childItemNo = 0;
                    foreach (DataRow bomRow in relChildItems)
                    {
                        childItemNo += 1;
                        // Single quotes are doubled for the DataTable filter syntax. First throws
                        // when no Item row matches. The catch below then logs it and skips this
                        // node's remaining siblings, while the callers higher in the recursion
                        // carry on.
                        DataRow childItemRow = pkgMgr.PdxPackageDataset.Tables["Item"].Select(
                            $"{"itemUniqueIdentifier"} = '{bomRow.Field<string>("billOfMaterialItemUniqueIdentifier")?.Replace("'", "''")}'").First();

                        // With proprietary sequence numbers the header reads "12. ABC [QTY 1]:
                        // desc". The running counter stands in when the sequence is null. Without
                        // them it reads "<3> ABC [QTY 1]: desc".
                        TreeViewItem tvChildItem = new TreeViewItem
                        {
                            Header = $"{(useProprietarySequence ? "" : "<")}{(useProprietarySequence && bomRow.Field<string>("proprietarySequenceIdentifier") != null ? bomRow.Field<string>("proprietarySequenceIdentifier").Trim() : childItemNo.ToString())}{(useProprietarySequence ? ".".ToString() : ">")} {(childItemRow.Field<string>("itemIdentifier") == null ? string.Empty : childItemRow.Field<string>("itemIdentifier").Trim())} [QTY {(bomRow.Field<string>("itemQuantity") == null ? string.Empty : bomRow.Field<string>("itemQuantity").Trim())}]: {(childItemRow.Field<string>("description") == null ? string.Empty : childItemRow.Field<string>("description").Trim())}",
                            IsExpanded = false,
                            Tag = childItemRow.Field<int>("Item_Id")
                        };
                        tvParentItem.Items.Add(tvChildItem);
                        // The flag is passed down, so every level of the tree uses the same
                        // numbering style.
                        AddGenericTreeChildren(tvChildItem, useProprietarySequence);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Same build as the PDXpert panel, but with seven summary grids before the top-level tree.
        /// </summary>
        public void LoadStandardNavPanel()
        {
            try
            {
                this.MainStackPanel.Children.Clear();
                this.ElementGridBuilder(false, "AsBuiltProduct", this.MainStackPanel, pkgMgr.PdxPackageDataset.Tables["AsBuiltProduct"], 16, true, GridStyle.Summary);
                this.ElementGridBuilder(false, "Change", this.MainStackPanel, pkgMgr.PdxPackageDataset.Tables["Change"], 16, true, GridStyle.Summary);
                this.ElementGridBuilder(false, "Item", this.MainStackPanel, pkgMgr.PdxPackageDataset.Tables["Item"], 30, true, GridStyle.Summary);
                this.ElementGridBuilder(false, "ManufacturerPart", this.MainStackPanel, pkgMgr.PdxPackageDataset.Tables["ManufacturerPart"], 30, true, GridStyle.Summary);
                this.ElementGridBuilder(false, "SupplierPart", this.MainStackPanel, pkgMgr.PdxPackageDataset.Tables["SupplierPart"], 16, true, GridStyle.Summary);
                this.ElementGridBuilder(false, "Attachment", this.MainStackPanel, pkgMgr.PdxPackageDataset.Tables["Attachment"], 16, true, GridStyle.Summary);
                this.ElementGridBuilder(false, "Contact", this.MainStackPanel, pkgMgr.PdxPackageDataset.Tables["Contact"], 16, true, GridStyle.Summary);

                this.TopLevelTreeBuilder();
            }
            catch (Exception e)
            {
                // Errors are logged and also shown, while any grids already added stay in the
                // panel.
                Log.Error(e);
                MessageBox.Show(e.Message);
            }
        }
        #endregion
    }
}
