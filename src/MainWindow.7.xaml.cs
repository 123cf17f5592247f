/*
 * Sets up the main window at startup and supplies the helpers its detail views use. The
 * constructor gathers environment details and logs the session. It then builds the UI, the license
 * object and the package manager. After that it either runs a one-time command-line folder export
 * and closes, or switches to interactive mode and opens one command-line package. The folder
 * properties keep their most recent values in user settings and fall back to Documents when a
 * stored folder no longer exists. The tab builders filter DataSet tables with LINQ and copy the
 * matching rows into a DataTable. They render that table through ElementGridBuilder and add a
 * TabItem only when there is content. The attribute helpers build label and value cells for
 * columns 0 and 1 of a grid row, styled by the DataType that GetAttributeType picks from a column
 * name.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PDXplorerDB
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Properties

        public bool IsGeneratedByPDXpert
        {
            // True only when the package manager reports PDXpert as the generator of the loaded
            // package.
            get { return pkgMgr.PdxPackageGenerator == GeneratorClass.PDXpert; }
        }

        public string LocalAppDataPath
        {
            // Resolves to the PDXplorerDB folder under the user's local application data folder.
            // The constructor creates it before anything else uses it.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PDXplorerDB"); }
        }

        public string AppWorkingPath
        {
            // Derived again on every read, so it always follows LocalAppDataPath. The package
            // manager receives this value as its working folder.
            get { return Path.Combine(LocalAppDataPath, "Working"); }
        }

        public string AppQueryDbPath
        {
            // Sibling of the Working folder under the same per-user application folder.
            get { return Path.Combine(LocalAppDataPath, "QueryDB"); }
        }

        // DB Hashes
        private readonly Dictionary<long, string> QUERIESDB_HASH = new()
        {
            {0L, "9e0e46064bcc19c43db92af7a6b3ef243c9e67a938e25353c82770f30e79adde" },
            {1L, "e9129277dc83ab029f66082986102326b039d36015012fc41a8f9eb6acac2991" },
            {2L, "525a85e2766bd596b04dde289bdb23e534d7ded7c65ef6b73dd5b5903b8ef77f" },
        };

        /// <summary>
        /// Initialized to an empty list, so it is never null unless reassigned through the private
        /// setter.
        /// </summary>
        public List<string> CommandLineFiles { get; private set; } = new List<string>();

        public string SourcePackageFolder { get; private set; } = string.Empty;

        public string TargetResultsFolder { get; private set; } = string.Empty;

        public int MinimumFreeDiskMB { get; set; } = 50;

        public int MinimumProcessingTime { get; set; } = 110;

        // known datasets on the UI
        public string LastGridClicked { get; set; } = string.Empty;

        // chose column that was clicked, it has a dataset name followed by column name in []
        public string LastColumnClicked { get; set; } = string.Empty;

        private string sourcePathFile = string.Empty;

        public string SourcePathFile
        {
            get { return sourcePathFile; }
            private set
            {
                // The backing field is always assigned, but the remembered open folder changes
                // only when the path names a file that exists. For example, a path to a deleted
                // file leaves FolderMostRecentOpenPDX unchanged.
                sourcePathFile = value;
                if (FileExists(sourcePathFile))
                {
                    // Storing the containing folder makes the next open dialog start where the
                    // last package came from.
                    FolderMostRecentOpenPDX = Path.GetDirectoryName(sourcePathFile);
                }
            }
        }

        // Remembering Folders
        public string FolderMostRecentOpenPDX
        {
            // Reading this getter also writes back to settings. A stored folder that has since
            // disappeared is replaced by Documents, so every later read sees the fallback.
            get
            {
                PDXplorerDB.Properties.Settings.Default.FolderOpenPDX =
                    GetLatestFolder(PDXplorerDB.Properties.Settings.Default.FolderOpenPDX);
                return PDXplorerDB.Properties.Settings.Default.FolderOpenPDX;
            }
            set { PDXplorerDB.Properties.Settings.Default.FolderOpenPDX = value; }
        }

        public string FolderMostRecentSaveCSV
        {
            // Same read-validate-write pattern as FolderMostRecentOpenPDX, applied to the CSV save
            // folder setting.
            get
            {
                PDXplorerDB.Properties.Settings.Default.FolderSaveCSV =
                    GetLatestFolder(PDXplorerDB.Properties.Settings.Default.FolderSaveCSV);
                return PDXplorerDB.Properties.Settings.Default.FolderSaveCSV;
            }
            set { PDXplorerDB.Properties.Settings.Default.FolderSaveCSV = value; }
        }

        public string FolderMostRecentSaveAttachment
        {
            // Same read-validate-write pattern, applied to the attachment save folder setting.
            get
            {
                PDXplorerDB.Properties.Settings.Default.FolderSaveAttachment =
                    GetLatestFolder(PDXplorerDB.Properties.Settings.Default.FolderSaveAttachment);
                return PDXplorerDB.Properties.Settings.Default.FolderSaveAttachment;
            }
            set { PDXplorerDB.Properties.Settings.Default.FolderSaveAttachment = value; }
        }

        public string OSVersion { get; set; } = string.Empty;
        public string DotNetVersion { get; set; } = string.Empty;

        #endregion Properties

        private int navPanelSelectedRowId = -1;

        public MainWindow()
        {
            try
            {
                // Debugging resets so the settings start fresh
                if (Debugger.IsAttached)
                {
                    // Under a debugger, all user settings go back to their defaults, so saved
                    // window placement and folders do not carry over between debug sessions.
                    PDXplorerDB.Properties.Settings.Default.Reset();
                }

                // Get environment information
                SetApplicationRelease();
                // The release, OS and .NET values must be filled before the Log.Info call below,
                // because that log line reads all three.
                GetOSVersion();
                GetDotNetVersion();

                // Initial log (information about this session)
                Log.Info("Opening {0} {1} on {2} ({3}) .NET{4} [{5}:{6}:{7}]",
                  "PDXplorerDB",
                  GlobalVar.ApplicationRelease,
                  OSVersion,
                  Environment.Is64BitOperatingSystem ? "64b" : "32b",
                  DotNetVersion,
                  Environment.UserDomainName,
                  Environment.MachineName,
                  Environment.UserName);

                // InitializeComponent must run before the named elements below (MainScrollViewer,
                // MainStackPanel) are touched, since it creates them.
                InitializeComponent();
                // CreateDirectory does nothing when the folder already exists. It runs before the
                // license object, which is handed this path.
                Directory.CreateDirectory(LocalAppDataPath);
                LicenseInfo = new(LocalAppDataPath);

                // When bound controls don't have known width/height, they lose track of their visual size.
                // We subscribe to these events, generated when the data is refreshed
                this.MainScrollViewer.RequestBringIntoView +=
                  new RequestBringIntoViewEventHandler(MainScrollViewer_RequestBringIntoView);
                this.MainStackPanel.RequestBringIntoView +=
                  new RequestBringIntoViewEventHandler(MainStackPanel_RequestBringIntoView);

                // Set up managers
                pkgMgr = new PackageManager(this, AppWorkingPath, LicenseInfo);
                // The package manager needs the license object, so it is built after LicenseInfo.
                // Setting it as DataContext makes it the binding source for the window's XAML
                // bindings.
                this.DataContext = pkgMgr;

                // Set up the window
                SetWindowPosition();

                // Fresh start but PDX installed then reset
                TryResetWorkFolders();

                // Parse Commandline
                if (!ValidateCommandLine(LicenseInfo.BatchExport))
                {
                    // An invalid command line closes the window at once. Nothing after this point
                    // runs, including the tooltip changes.
                    Close();
                    return;
                }

                // onetime export (close after) with correct license to use command line
                if (GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.ProcessSourceFolder))
                {
                    // Batch mode: the whole source folder is processed without user interaction.
                    // Explorer opens the results folder only when processing succeeded and that
                    // option flag was given. The window closes either way.
                    if (ProcessPDXFolder(LicenseInfo))
                    {
                        if (GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.OpenTargetAtEnd))
                        {
                            System.Diagnostics.Process.Start("explorer.exe", TargetResultsFolder);
                        }
                    }
                    Close();
                    return;
                }

                // Next: Interactive startup
                bool closeAppWhenDone = GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.CloseAppWhenDone);
                // The close-when-done flag is read before the options are overwritten. The new
                // value keeps only SetPassword and VerboseLog from the command line and adds
                // Interactive and ShowWindow.
                CommandLineOption currentOptions = GlobalVar.CommandLineOptions;
                GlobalVar.CommandLineOptions = CommandLineOption.Interactive
                                               | CommandLineOption.ShowWindow
                                               | (currentOptions.HasFlag(CommandLineOption.SetPassword) ? CommandLineOption.SetPassword : 0)
                                               | (currentOptions.HasFlag(CommandLineOption.VerboseLog) ? CommandLineOption.VerboseLog : 0);
                // With exactly one file, it is opened. With two or more, or none, nothing is
                // opened automatically. For example, "app.exe a.pdx b.pdx" starts with an empty
                // window.
                GlobalVar.CommandLineFileCount = CommandLineFiles?.Count ?? 0;
                if (GlobalVar.CommandLineFileCount == 1 && !closeAppWhenDone)
                {
                    // General rule of thumb: if we see one favor the "Command line", if two or more then ignore both
                    OpenPDXPackage(CommandLineFiles[0]);
                }
                else if (GlobalVar.CommandLineFileCount == 1 && closeAppWhenDone)
                {
                    // One file plus the close-when-done flag opens the package and then closes the
                    // window right away.
                    OpenPDXPackage(CommandLineFiles[0]);
                    Close();
                }

                // Adjust tooltip delays (affects all tool tip controls on the controls available in the application
                ToolTipService.InitialShowDelayProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(800));
                // Values are in milliseconds: tooltips appear after 0.8 s and stay up to 60 s.
                // Overriding metadata on FrameworkElement and DependencyObject applies these to
                // every derived control.
                ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(60000));
            }
            catch (Exception ex)
            {
                // Any exception during construction is logged and swallowed, so the window may
                // continue with only the steps before the failure completed.
                Log.Error(ex);
            }
        }

        private void SetWindowPosition()
        {
            // Only the stored settings are adjusted here. Coordinates are clamped to the virtual
            // screen, which spans all monitors.
            var settings = PDXplorerDB.Properties.Settings.Default;

            // Reset the position
            double curMaxHeight = SystemParameters.VirtualScreenHeight;
            double curMaxWidth = SystemParameters.VirtualScreenWidth;
            // Negative top or left values are pulled back to the screen origin.
            if (settings.AppWindowTop < 0) settings.AppWindowTop = 0;
            if (settings.AppWindowLeft < 0) settings.AppWindowLeft = 0;
            // A stored size larger than the virtual screen is reduced to the screen size.
            if (settings.AppWindowHeight > curMaxHeight) settings.AppWindowHeight = curMaxHeight;
            if (settings.AppWindowWidth > curMaxWidth) settings.AppWindowWidth = curMaxWidth;
            // If the window's vertical midpoint would fall below the screen, the top moves to half
            // the screen height. Example: screen 1080, top 900, height 600 gives 900 + 300 = 1200
            // > 1080, so top becomes 540.
            if (settings.AppWindowTop + (settings.AppWindowHeight / 2) > curMaxHeight) settings.AppWindowTop = Math.Round(curMaxHeight / 2);
            if (settings.AppWindowLeft + (settings.AppWindowWidth / 2) > curMaxWidth) settings.AppWindowLeft = Math.Round(curMaxWidth / 2);
        }

        #region Folder management, all settings are remembered, settings are tracked to being "current" from the user going through file -> new/open

        private bool DirectoryExists(string path, bool pathIncludesFile = false)
        {
            // With pathIncludesFile, the folder part of the path is checked instead of the path
            // itself. Any exception from path parsing yields false rather than propagating.
            try
            {
                return !string.IsNullOrWhiteSpace(path)
                       && (pathIncludesFile
                           ? Directory.Exists(Path.GetDirectoryName(path))
                           : Directory.Exists(path));
            }
            catch
            {
                return false;
            }
        }

        private bool FileExists(string path)
        {
            try
            {
                // Blank or whitespace paths are rejected before touching the file system.
                // Exceptions also turn into false.
                return !string.IsNullOrWhiteSpace(path)
                       && File.Exists(path);
            }
            catch
            {
                return false;
            }
        }

        private string GetFolderMostRecentSave(string folderSavePreferred, string folderSaveAlternate)
        {
            string personalFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // If the preferred folder is Documents, the alternate is used. If the alternate is
            // also Documents, the most recent package folder is used. Example: preferred =
            // Documents, alternate = D:\Out returns D:\Out.
            if (folderSavePreferred.Equals(personalFolder))
            {
                return folderSaveAlternate.Equals(personalFolder) ? FolderMostRecentOpenPDX : folderSaveAlternate;
            }
            else
            {
                return folderSavePreferred;
            }
        }

        // The most recent may not be there, user may have moved folders before shutting down previous runs.
        // If most recent folder is not there default back to Document folder
        private string GetLatestFolder(string settingsDirectory)
        {
            // A missing, blank or unreadable stored folder falls back to the Documents folder.
            return !DirectoryExists(settingsDirectory) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : settingsDirectory;
        }

        #endregion Folder management, all settings are remembered, settings are tracked to being "current" from the user going through file -> new/open

        #region Application infomation

        private void SetApplicationRelease()
        {
            // The product version is read from the file version resource of the running assembly's
            // file on disk.
            GlobalVar.ApplicationRelease = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
        }

        private void GetOSVersion()
        {
            try
            {
                using Microsoft.Win32.RegistryKey osKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                // ProductName is read from the Windows NT CurrentVersion registry key. Any failure
                // here is logged and leaves OSVersion empty.
                OSVersion = osKey.GetValue("ProductName").ToString();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        // Reference: https://docs.microsoft.com/en-us/dotnet/framework/migration-guide/how-to-determine-which-versions-are-installed
        private void GetDotNetVersion()
        {
            try
            {
                // The Release value under the v4 Full setup key is an integer build code. If the
                // key or value is absent, DotNetVersion stays empty.
                using (Microsoft.Win32.RegistryKey ndpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
                {
                    if (ndpKey != null && ndpKey.GetValue("Release") != null)
                    {
                        // Thresholds are checked from highest to lowest, so the first match names
                        // the newest version the code is at least.
                        var v = (int)ndpKey.GetValue("Release");

                        // 4.8 and later
                        if (v >= 528040)
                        {
                            // At or above 528040, the raw code is kept in the text. Example:
                            // 528372 gives "4.8+ (528372)".
                            DotNetVersion = string.Format("{0} ({1})", "4.8+", v);
                        }
                        // Windows 10 April 2018 Update and Windows Server, version 1803, and earlier or Windows 10 Update and Windows Server 2019,
                        // version 1809, and earlier with .NET Framework 4.7.2 installed
                        else if (v >= 461808)
                        {
                            DotNetVersion = "4.7.2";
                        }
                        else if (v >= 461308)
                        {
                            DotNetVersion = "4.7.1";
                        }
                        else if (v >= 460798)
                        {
                            DotNetVersion = "4.7";
                        }
                        else if (v >= 394802)
                        {
                            DotNetVersion = "4.6.2";
                        }
                        else if (v >= 394254)
                        {
                            DotNetVersion = "4.6.1";
                        }
                        else if (v >= 393295)
                        {
                            DotNetVersion = "4.6";
                        }
                        else
                        {
                            // Any code below 393295 falls through to here. The raw value is
                            // appended, as in "4.5.2- (379893)".
                            DotNetVersion = string.Format("{0} ({1})", "4.5.2-", v);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        #endregion Application infomation

        #region Helper functions for SQLite User Version

        private string GetSQLiteUserVersion(string installedSQLitePathName)
        {
            SQLiteConnection cnn = new(new SQLiteConnectionStringBuilder
            {
                DataSource = installedSQLitePathName,
                JournalMode = SQLiteJournalModeEnum.Wal,
                SyncMode = SynchronizationModes.Off
            }.ConnectionString);
            string installedSQLiteUserVersion = string.Empty;
            try
            {
                // Open and query failures are not caught here. They propagate to the caller after
                // finally disposes the connection.
                cnn.Open();
                using (SQLiteCommand cmd = new(cnn))
                {
                    cmd.CommandText = "PRAGMA user_version;";
                    installedSQLiteUserVersion = cmd.ExecuteScalar().ToString();
                }
            }
            finally
            {
                cnn.Dispose();
            }
            return installedSQLiteUserVersion;
        }

        #endregion Helper functions for SQLite User Version

        #region Custom DataGrid for a Dataset's Relation

        private void AddTabChildDataGrid(TabControl tabControl, string contentList, string contentRows, string tabHeader, string tableName, int rowId, DataSet ds)
        {
            // Confirm dataset is there
            if (ds.Tables.Contains(tableName)
            && ds.Tables.Contains(contentList)
            && ds.Tables.Contains(contentRows))
            {
                // Two-level join: rows of contentList whose Parent_Id is rowId are matched to rows
                // of contentRows whose Parent_Id equals that list row's {contentList}_Id. Example:
                // a list row with Id 7 and Parent_Id rowId pulls in every content row with
                // Parent_Id 7.
                var query = from cntLst in ds.Tables[contentList].AsEnumerable()
                            join cntRws in ds.Tables[contentRows].AsEnumerable() on cntLst.Field<int>($"{contentList}_Id") equals cntRws.Field<int>($"Parent_Id")
                            where cntLst.Field<int>($"Parent_Id") == rowId
                            select cntRws;

                // CopyToDataTable throws on an empty sequence, so the Count check must come first.
                if (query != null && query.Count() > 0)
                {
                    DataTable dt = query.CopyToDataTable();
                    if (dt.Rows.Count > 0)
                    {
                        StackPanel contentStackPanel = new();
                        // The tab is built only when ElementGridBuilder reports that it rendered
                        // something. Otherwise the StackPanel is discarded.
                        bool hasContent = ElementGridBuilder(true, contentRows, contentStackPanel, dt, 16, true, GridStyle.Detail);
                        if (hasContent)
                        {
                            // Special case when the bill of material has a child (which can be a list of items)
                            if (contentRows == "BillOfMaterialItem")
                            {
                                // For bill-of-material content, the Item rows come from the
                                // package manager's dataset, not from ds. The tree is appended
                                // under the grid in the same panel.
                                DataRow[] drLines = pkgMgr.PdxPackageDataset.Tables["Item"].Select($"Item_Id = {rowId}");
                                CreateTreeRoot(drLines, "BillOfMaterialTree", contentStackPanel);
                            }

                            // tabHeader serves both as the resource key for the header text and as
                            // the element Name, so it must be a valid WPF element name.
                            var tabItem = new TabItem
                            {
                                Content = contentStackPanel,
                                Header = TextUtilities.GetStringResource(tabHeader, CaseStyle.SentenceCase),
                                Name = tabHeader
                            };
                            tabControl.Items.Add(tabItem);
                        }
                    }
                }
            }
        }

        private void AddTabContactForItem(TabControl tabControl, string tabHeader, int rowId, DataSet ds)
        {
            // Confirm dataset is there
            if (ds.Tables.Contains("ItemMaster"))
            {
                // Selects the ItemMaster rows whose Owner_Id is this row, ordered by Class, then
                // Type, then Number.
                var query = ds.Tables["ItemMaster"].AsEnumerable().Where(cntRws => cntRws.Field<int>("Owner_Id") == rowId)
                                                           .OrderBy(x => x.Field<string>("Class"))
                                                           .ThenBy(x => x.Field<string>("Type"))
                                                           .ThenBy(x => x.Field<string>("Number"));

                if (query != null && query.Count() > 0)
                {
                    DataTable dt = query.CopyToDataTable();
                    StackPanel contentStackPanel = new();
                    bool hasContent = ElementGridBuilder(true, tabHeader, contentStackPanel, dt, 16, true, GridStyle.Detail);
                    if (hasContent)
                    {
                        var tabItem = new TabItem
                        {
                            Content = contentStackPanel,
                            Header = TextUtilities.GetStringResource(tabHeader, CaseStyle.SentenceCase),
                            Name = tabHeader
                        };
                        tabControl.Items.Add(tabItem);
                    }
                }
            }
        }

        private void AddTabReferencesDataGrid(TabControl tabControl, string tabHeader, string tableName, int rowId, DataSet ds)
        {
            // Confirm dataset is there
            if (ds.Tables.Contains(tableName)
            && ds.Tables.Contains("ItemRelation"))
            {
                // Only relations where this row is the parent and the label is exactly "Reference"
                // are kept. tableName is checked for presence but not queried.
                var query = ds.Tables["ItemRelation"].AsEnumerable()
                                                            .Where(cntRws => cntRws.Field<int>($"Parent_Id") == rowId
                                                                          & cntRws.Field<string>($"RelationLabel") == "Reference"
                                                                          );

                if (query != null && query.Count() > 0)
                {
                    DataTable dt = query.CopyToDataTable();
                    if (dt.Rows.Count > 0)
                    {
                        StackPanel contentStackPanel = new();
                        bool hasContent = ElementGridBuilder(true, tabHeader, contentStackPanel, dt, 16, true, GridStyle.Detail);
                        if (hasContent)
                        {
                            var tabItem = new TabItem
                            {
                                Content = contentStackPanel,
                                Header = TextUtilities.GetStringResource(tabHeader, CaseStyle.SentenceCase),
                                Name = tabHeader
                            };
                            tabControl.Items.Add(tabItem);
                        }
                    }
                }
            }
        }

        private void AddTabMarkupDataGrid(TabControl tabControl, string tabLabel, int rowId, DataSet ds)
        {
            // Confirm dataset is there
            if (ds.Tables.Contains("ItemRelation"))
            {
                bool foundAny = false;
                StackPanel stackPanelMarkupByRelationLabel = new();
                // The three markup labels are processed in this fixed order, so their grids stack
                // in this order inside the tab.
                string[] relations = { "MarkupFile", "MarkupBOM", "MarkupSource" };
                for (int i = 0; i < relations.Length; i++)
                {
                    string relationLabel = relations[i];

                    // Markup relations are matched by Change_Id rather than Parent_Id. Within a
                    // label, rows are ordered by parent identity and then by the relation and
                    // markup sort columns.
                    var query = ds.Tables["ItemRelation"].AsEnumerable()
                                                                  .Where(cntRws => cntRws.Field<int>("Change_Id") == rowId
                                                                      & cntRws.Field<string>("RelationLabel") == relationLabel)
                                                                  .OrderBy(x => x.Field<string>("ParentClass"))
                                                                  .ThenBy(x => x.Field<string>("ParentOwner"))
                                                                  .ThenBy(x => x.Field<string>("ParentType"))
                                                                  .ThenBy(x => x.Field<string>("ParentNumber"))
                                                                  .ThenBy(x => x.Field<int>("RelationRowSort"))
                                                                  .ThenBy(x => x.Field<int>("MarkupRowSort"));

                    if (query != null && query.Count() > 0)
                    {
                        // foundAny is set as soon as a label has rows, even if its grid then
                        // reports no content. The tab can therefore appear with only some labels
                        // filled.
                        foundAny = true;
                        DataTable dtMarkupRelation = query.CopyToDataTable();
                        StackPanel contentStackPanel = new();
                        bool hasContent = ElementGridBuilder(true, relationLabel, contentStackPanel, dtMarkupRelation, 16, true, GridStyle.Detail);
                        if (hasContent)
                        {
                            stackPanelMarkupByRelationLabel.Children.Add(contentStackPanel);
                        }
                    }
                }

                if (foundAny)
                {
                    var tabItem = new TabItem
                    {
                        Content = stackPanelMarkupByRelationLabel,
                        Header = TextUtilities.GetStringResource(tabLabel, CaseStyle.SentenceCase),
                        Name = tabLabel
                    };
                    tabControl.Items.Add(tabItem);
                }
            }
        }

        private void AddTabItemAppearsOn(TabControl tabControl, string tabHeader, string tableName, int rowId, DataSet ds)
        {
            // Confirm dataset is there
            if (ds.Tables.Contains(tableName)
            && ds.Tables.Contains("ItemRelation"))
            {
                // Matches relations where this row is the child. These are the places the item
                // appears, grouped by relation label and then by parent.
                var query = ds.Tables["ItemRelation"].AsEnumerable()
                                                            .Where(cntRws => cntRws.Field<int>($"Child_Id") == rowId)
                                                            .OrderBy(x => x.Field<string>("RelationLabel"))
                                                            .ThenBy(x => x.Field<string>("ParentClass"))
                                                            .ThenBy(x => x.Field<string>("ParentOwner"))
                                                            .ThenBy(x => x.Field<string>("ParentType"))
                                                            .ThenBy(x => x.Field<string>("ParentNumber"))
                                                            .ThenBy(x => x.Field<int>("RelationRowSort"));

                if (query != null && query.Count() > 0)
                {
                    DataTable dt = query.CopyToDataTable();
                    StackPanel contentStackPanel = new();
                    bool hasContent = ElementGridBuilder(true, tabHeader, contentStackPanel, dt, 16, true, GridStyle.Detail);
                    if (hasContent)
                    {
                        var tabItem = new TabItem
                        {
                            Content = contentStackPanel,
                            Header = TextUtilities.GetStringResource(tabHeader, CaseStyle.SentenceCase),
                            Name = tabHeader
                        };
                        tabControl.Items.Add(tabItem);
                    }
                }
            }
        }

        #endregion Custom DataGrid for a Dataset's Relation

        #region Custom Attribute Panel, Label, Value

        private TextBlock AttributePanelName(int rowNumber, DataType type, string labelText, string tooltip = "")
        {
            // The label cell is right-aligned against the value column. An empty tooltip becomes
            // null, so no empty tooltip popup shows.
            var newTextbox = new TextBlock()
            {
                FontWeight = System.Windows.FontWeights.Bold,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Margin = new Thickness(0d, 0d, 5d, 5d),
                Padding = new Thickness(0d),
                Tag = $"Row{rowNumber}-Name",
                Text = string.IsNullOrWhiteSpace(labelText) ? string.Empty : labelText,
                TextWrapping = System.Windows.TextWrapping.WrapWithOverflow,
                ToolTip = tooltip.Length > 0 ? tooltip : null,
                VerticalAlignment = VerticalAlignment.Top
            };
            switch (type)
            {
                // Identifier and housekeeping labels are shown in normal weight with a faded
                // brush, so they stand out less than real attributes.
                case DataType.DBID:
                case DataType.PUID:
                case DataType.Housekeeping:
                    {
                        // Not Bold
                        newTextbox.FontWeight = FontWeights.Normal;
                        newTextbox.Foreground = (SolidColorBrush)System.Windows.Application.Current.FindResource("BrushFadedText");
                        break;
                    }
                // Group labels are left-aligned with extra top margin, so they read as section
                // headings rather than field names.
                case DataType.GroupLabel:
                    {
                        newTextbox.FontStyle = FontStyles.Italic;
                        newTextbox.Foreground = (SolidColorBrush)System.Windows.Application.Current.FindResource("BrushGroupLabelText");
                        newTextbox.HorizontalAlignment = HorizontalAlignment.Left;
                        newTextbox.Margin = new Thickness(5d, 10d, 0d, 5d);
                        break;
                    }
            }
            // Labels always go in column 0 and values in column 1 of the same row. The Tag strings
            // "Row{n}-Name" and "Row{n}-Value" pair them.
            System.Windows.Controls.Grid.SetColumn(newTextbox, 0);
            System.Windows.Controls.Grid.SetRow(newTextbox, rowNumber);

            return newTextbox;
        }

        private TextBox AttributePanelValue(int rowNumber, DataType type, string attributeValue, string tooltip = "")
        {
            // A read-only, borderless TextBox looks like plain text but still lets the user select
            // and copy the value.
            var newTextbox = new TextBox()
            {
                BorderThickness = new Thickness(0d),
                FontWeight = System.Windows.FontWeights.Normal,
                IsReadOnly = true,
                Margin = new Thickness(0d, 0d, 0d, 5d),
                Padding = new Thickness(0d),
                Tag = $"Row{rowNumber}-Value",
                Text = attributeValue,
                TextWrapping = System.Windows.TextWrapping.WrapWithOverflow,
                VerticalAlignment = VerticalAlignment.Top
            };
            if (string.IsNullOrWhiteSpace(tooltip))
            {
                // If the value is a datetime convert it to local time zone
                if (type == DataType.DateTime)
                {
                    // The local-time tooltip is added only when no tooltip was given. A parsed
                    // time without a zone marker is treated as UTC by ToLocalTime, so "2:00 PM"
                    // becomes local time shifted by the UTC offset.
                    if (DateTime.TryParse(attributeValue, out var dateTime3))
                    {
                        newTextbox.ToolTip = string.Format((string)System.Windows.Application.Current.FindResource("LocalDateTime"), dateTime3.ToLocalTime().ToString("g"));
                    }
                }
            }
            else
            {
                if (type == DataType.PDXpertReferenceId)
                {
                    // Reference ids with a tooltip become clickable: mouse-up selects the
                    // referenced item, and the enter and leave handlers give hover feedback.
                    newTextbox.ToolTip = tooltip;
                    newTextbox.PreviewMouseUp += new MouseButtonEventHandler(TextBoxSelectItem_PreviewMouseUp);
                    newTextbox.MouseEnter += new MouseEventHandler(TextBoxLink_MouseEnter);
                    newTextbox.MouseLeave += new MouseEventHandler(TextBoxLink_MouseLeave);
                }
                else
                {
                    newTextbox.ToolTip = tooltip;
                }
            }

            if (type == DataType.UriReference)
            {
                try
                {
                    // UriBuilder assumes http when the text has no scheme, so "example.com" is
                    // also shown as a link. Text it cannot parse throws, and the catch leaves it
                    // as plain text.
                    UriBuilder validatedUri = new UriBuilder(attributeValue);
                    // A scheme starting with "http" accepts both http and https. Other schemes
                    // such as ftp or mailto stay plain text.
                    if (validatedUri.Scheme.StartsWith("http"))
                    {
                        newTextbox.Foreground = (SolidColorBrush)System.Windows.Application.Current.FindResource("BrushHyperlinkText");
                        newTextbox.TextDecorations = TextDecorations.Underline;
                        newTextbox.PreviewMouseUp += new MouseButtonEventHandler(TextBoxLink_PreviewMouseUp);
                        newTextbox.MouseEnter += new MouseEventHandler(TextBoxLink_MouseEnter);
                        newTextbox.MouseLeave += new MouseEventHandler(TextBoxLink_MouseLeave);
                    }
                }
                catch
                {
                }
            }
            else
            {
                switch (type)
                {
                    case DataType.DBID:
                    case DataType.PUID:
                    case DataType.Housekeeping:
                        {
                            // The faded brush is applied only outside the URI branch. A value
                            // typed as UriReference is never faded.
                            newTextbox.Foreground = (SolidColorBrush)System.Windows.Application.Current.FindResource("BrushFadedText");
                            break;
                        }
                }
            }

            System.Windows.Controls.Grid.SetColumn(newTextbox, 1);
            System.Windows.Controls.Grid.SetRow(newTextbox, rowNumber);

            return newTextbox;
        }

        #endregion Custom Attribute Panel, Label, Value

        /// <summary>
        /// Uses a native sql type plus trying to identified pdx column type as stand-in type (which right now is the same) but will consider db id, puid, uri
        /// </summary>
        private DataType GetAttributeType(string typeName)
        {
            // Hide from user (keeping string type so no special rendering)
            if (typeName.Equals("Tokens", StringComparison.InvariantCulture)
                || typeName.Equals("Summary", StringComparison.InvariantCulture))
            {
                // The order of these checks decides ties. "Tokens" and "Summary" match only with
                // exact case. Later checks catch broader suffixes, so "ItemUniqueIdentifier"
                // becomes PUID before the "_Id" rule is tried.
                return DataType.Housekeeping;
            }

            // Least restrictive names first because will have more varied names
            if (typeName.Equals("universalResourceIdentifier", StringComparison.OrdinalIgnoreCase)
                   || typeName.Equals("URI", StringComparison.OrdinalIgnoreCase))
            {
                return DataType.UriReference;
            }

            if (typeName.Equals("contactIdentifier", StringComparison.OrdinalIgnoreCase)
                || typeName.Equals("PUID", StringComparison.OrdinalIgnoreCase)
                || typeName.EndsWith("UniqueIdentifier", StringComparison.OrdinalIgnoreCase))
            {
                return DataType.PUID;
            }

            // Most restrictive name last
            if (typeName.EndsWith("_Id"))
            {
                // "_Id" is tested before the date suffixes, so a name like "ReleaseDate_Id" is a
                // DBID, not a DateTime.
                return DataType.DBID;
            }

            if (typeName.EndsWith("Date", StringComparison.OrdinalIgnoreCase)
                || typeName.EndsWith("DateTime", StringComparison.OrdinalIgnoreCase))
            {
                // Both suffixes are needed, because "DateTime" does not end with "Date". For
                // example, "ReleaseDate" and "ModifiedDateTime" both map here.
                return DataType.DateTime;
            }

            // Any name matching none of the rules, for example "Description", gets the plain
            // string rendering.
            return DataType.String;
        }
    }
}
