/*
 * Handles the main window's link, tree, grid and close events. It rebuilds the right-hand detail
 * pane of tabs for whichever element is selected, and opens attachments either from the package
 * zip or in the browser. It also runs report queries stored in a local SQLite query database
 * against the package database, showing the results in grids and optionally saving them as CSV.
 * NavPanelSelectedRowId is the shared state: the selection handlers set it, and
 * ElementDetailBuilder and GetResultAndShow read it. The query database is copied from the
 * executable's folder on first use, or when its user_version differs from the release number; a
 * user-modified copy is archived first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using ICSharpCode.SharpZipLib.Zip;
using PDXplorerDB.Properties;

namespace PDXplorerDB
{
  public partial class MainWindow : Window
  {
    // Opens the URI in the system's default browser
    private void PDXpertLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      try
      {
        _ = Process.Start(new ProcessStartInfo(
          $@"{e.Uri.AbsoluteUri}?s=pdr&r={GlobalVar.ApplicationRelease.Replace(".", string.Empty)}&h={PackageUtilities.GetSourceGeneratorUriSafe(pkgMgr.PdxPackageGenerator, pkgMgr.PackageGeneratorName)}&m={pkgMgr.MessageID}") { UseShellExecute = true });
      }
      catch (Exception ex)
      {
        Log.Error(ex);
      }
      finally
      {
        // Marking the event handled in finally stops it routing further, even when starting the
        // process threw.
        e.Handled = true;
      }
    }

    // MouseOver bypasses default handler
    private void PDXpertLink_MouseLeave(object sender, MouseEventArgs e)
    {
      try
      {
        // A null override gives the cursor back to whatever element is under the mouse.
        Mouse.OverrideCursor = null; // Normal arrow
        // Moves the status bar on to the next message.
        pkgMgr.GetStatusbarText();
      }
      catch (Exception ex)
      {
        Log.Error(ex);
      }
      finally
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// The TreeViewItem's Tag holds the element row id as text; a Tag that doesn't parse as an int
    /// is ignored. The detail table is "ItemMaster" when IsGeneratedByPDXpert is set, otherwise
    /// "Item".
    /// </summary>
    private void TopLevelTreeBuilder_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      try
      {
        // When the selection is cleared, NewValue is null and reading Tag throws; the catch logs
        // it and nothing changes.
        if (int.TryParse(((TreeViewItem)e.NewValue).Tag.ToString(), out int temp))
        {
          NavPanelSelectedRowId = temp;

          // Let NavPanel know which element is selected
          ((TreeView)e.Source).Tag = NavPanelSelectedRowId;

          if (IsGeneratedByPDXpert)
          {
            ElementDetailBuilder("ItemMaster", NavPanelSelectedRowId);
          }
          else
          {
            ElementDetailBuilder("Item", NavPanelSelectedRowId);
          }
        }
      }
      catch (Exception ex)
      {
        Log.Error(ex);
      }
      finally
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// When the tree regains focus, this reloads the detail pane for the id stored in its Tag. A
    /// null Tag becomes an empty string, which fails to parse, so nothing happens.
    /// </summary>
    private void TopLevelTreeBuilder_GotFocus(object sender, RoutedEventArgs e)
    {
      try
      {
        var treeView = (TreeView)sender;
        if (int.TryParse(treeView.Tag == null ? string.Empty : treeView.Tag.ToString(), out int id))
        {
          // The rebuild runs only when another element (e.g. a grid row) was shown in between, so
          // plain focus changes don't rebuild every tab.
          if (NavPanelSelectedRowId != id)
          {
            NavPanelSelectedRowId = id;

            if (IsGeneratedByPDXpert)
            {
              ElementDetailBuilder("ItemMaster", NavPanelSelectedRowId);
            }
            else
            {
              ElementDetailBuilder("Item", NavPanelSelectedRowId);
            }
          }
        }
      }
      catch (Exception ex)
      {
        Log.Error(ex);
      }
      finally
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// Both handlers swallow bring-into-view requests, so focusing a nested control doesn't
    /// auto-scroll the main panels.
    /// </summary>
    private void MainScrollViewer_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e) => e.Handled = true;

    private void MainStackPanel_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e) => e.Handled = true;

    /// <summary>
    /// Saves the user settings, then deletes the extracted inner package file. Neither call is
    /// wrapped in a try, so an exception from Save skips the delete.
    /// </summary>
    private void Window_Closing(object sender, CancelEventArgs e)
    {
      Settings.Default.Save();
      PackageUtilities.DeleteFullPathFile(pkgMgr.InnerFullPathFile);
    }


    /// <summary>
    /// If isFileIn is "Yes" (in any case), the attachment is extracted from the package zip into a
    /// fresh temp subfolder and opened with its default app. Otherwise a non-blank URI is opened in
    /// the browser when its scheme starts with "http". Any exception is logged and its message
    /// shown.
    /// </summary>
    private void AttachmentOpen(DataRowView drv)
    {
      try
      {
        if (drv != null && drv.Row is DataRow dataRow)
        {
          string referenceName = DataRowCellValue(dataRow, drv.DataView.Table.Columns, "referenceName");
          string uri = DataRowCellValue(dataRow, drv.DataView.Table.Columns, "universalResourceIdentifier");
          string fid = DataRowCellValue(dataRow, drv.DataView.Table.Columns, "fileIdentifier");

          string isFileIn = DataRowCellValue(dataRow, drv.DataView.Table.Columns, "isFileIn");
          if (isFileIn.Equals("Yes", StringComparison.OrdinalIgnoreCase))
          {
            using FileStream fs = File.OpenRead(pkgMgr.GetZipFilePackage());
            using (var zf = new ZipFile(fs)) // Close zip file
            {
              // A blank entry name means no entry matched the URI, file identifier or reference
              // name; it is reported with the URI in the message.
              var targetFilename = PackageUtilities.PDXEntryFilename(zf, uri, fid, referenceName);
              if (string.IsNullOrWhiteSpace(targetFilename))
              {
                throw new Exception(string.Format(TextUtilities.GetStringResource("AttachmentNotFound", CaseStyle.SentenceCase), uri));
              }
              // If GetEntry finds no entry of that name it returns null, and the method ends
              // without opening anything or showing a message.
              var match = zf.GetEntry(targetFilename);
              if (match != null)
              {
                var resolvedFilename = PackageUtilities.ResolveFilename(IsGeneratedByPDXpert, uri, fid, referenceName);

                // Create temp folder and subfolder has full access
                var subFolder = Path.Combine(Path.GetTempPath(), "PdxPkgTmp", Guid.NewGuid().ToString("N").Substring(0, 16));
                // Each open gets its own folder under the temp path: "PdxPkgTmp" plus the first 16
                // hex characters of a GUID. Opening the same name twice therefore never overwrites
                // a file that an app still holds.
                var tempDirectory = Path.GetFullPath(Path.Combine(subFolder, resolvedFilename));
                // The root ends in exactly one separator, so a sibling folder whose name merely
                // starts with the same 16 characters can't pass the prefix test below.
                var subFolderRoot = Path.GetFullPath(subFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // GetFullPath collapses ".." segments and rooted names. Any resolved name that
                // lands outside the subfolder is refused with the same not-found message.
                if (!tempDirectory.StartsWith(subFolderRoot, StringComparison.OrdinalIgnoreCase))
                {
                  throw new Exception(string.Format(TextUtilities.GetStringResource("AttachmentNotFound", CaseStyle.SentenceCase), uri));
                }
                // The resolved name may contain folders, so the target's own parent directory is
                // created, not just the subfolder.
                PackageUtilities.CreateFullAccessDirectory(Path.GetDirectoryName(tempDirectory));

                // Open stream for temp file
                using (var tfStream = new FileStream(tempDirectory, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                  // Write entry to stream
                  using (var zStream = zf.GetInputStream(match))
                  {
                    // The using blocks close the temp file before the process starts, so the
                    // default app can open it. FileMode.Create replaces any file already there.
                    zStream.CopyTo(tfStream);
                  }
                }

                // Open saved file in default application
                using var proc = new Process();
                // Shell execution picks the app associated with the extension. ErrorDialog is
                // false so that a missing association comes to the catch below instead of a system
                // dialog.
                proc.StartInfo.UseShellExecute = true; // Default application
                proc.StartInfo.ErrorDialog = false;
                proc.StartInfo.FileName = tempDirectory;
                try
                {
                  _ = proc.Start();
                }
                catch
                {
                  // The resource text is formatted with {0} as the file name and {1} as a newline.
                  // The title uses the upper-cased extension, which includes the dot, e.g. "File
                  // Type .PDF".
                  _ = MessageBox.Show(string.Format(TextUtilities.GetStringResource("OpenAttachment{1}{0}{1}NoDefaultApp", CaseStyle.NoChange), Path.GetFileName(tempDirectory), Environment.NewLine),
                    string.Format("File Type {0}", Path.GetExtension(tempDirectory).ToUpper()), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                  Log.Error(string.Format("MainWindow.AttachmentOpen(): No file association for '{0}'", Path.GetFileName(tempDirectory)));
                }
              }
            }
          }
          else if (!string.IsNullOrWhiteSpace(uri))
          {
            // UriBuilder treats a string with no scheme as http. StartsWith("http") accepts both
            // http and https; other schemes are silently ignored.
            var builder = new UriBuilder(uri);
            if (builder.Scheme.StartsWith("http"))
            {
              _ = Process.Start(new ProcessStartInfo(builder.Uri.AbsoluteUri) { UseShellExecute = true });
            }
          }
        }
      }
      catch (Exception ex)
      {
        Log.Error(ex);
        _ = MessageBox.Show(ex.Message, TextUtilities.GetStringResource("OpenAttachmentErrorTC", CaseStyle.TitleCase));
      }
    }

    // Trigger display change for element datagrid
    private void DataGridRowSelection(object sender, EventArgs e)
    {
      try
      {
        // Check to see that this is really coming from an element datagrid and not a child elment datagrid
        var dataGrid = (DataGrid)sender;
        if (dataGrid.HasItems)
        {
          // A selection of -1 or past the end falls back to the first row, so the detail pane
          // always shows some element.
          var selectedRow = (dataGrid.SelectedIndex < 0 || dataGrid.SelectedIndex > dataGrid.Items.Count - 1) ? (DataRowView)dataGrid.Items[0] : (DataRowView)dataGrid.Items[dataGrid.SelectedIndex];
          DataTable dataTable = selectedRow.DataView.Table;

          // Only grids whose parent StackPanel sits directly in MainStackPanel qualify; grids
          // inside detail tabs are skipped. The id column is the grid name with "_DataGrid"
          // replaced, e.g. "Item_DataGrid" reads "Item_Id". An unnamed DataTable falls back to the
          // grid name without the suffix as the table name.
          if (((StackPanel)dataGrid.Parent).Parent is StackPanel sp && sp == MainStackPanel)
          {
            // Let NavPanel know which element is selected
            NavPanelSelectedRowId = selectedRow.Row.Field<int>(dataGrid.Name.Replace("_DataGrid", "_Id"));

            // Build detail
            if (dataTable.TableName.Equals(string.Empty))
            {
              ElementDetailBuilder(dataGrid.Name.Replace("_DataGrid", string.Empty), NavPanelSelectedRowId);
            }
            else
            {
              ElementDetailBuilder(dataTable.TableName, NavPanelSelectedRowId);
            }
          }
        }
        else
        { // Clear detail
          NavPanelSelectedRowId = -1;
          SelectedElementScrollViewer.ScrollToTop();
          SelectedElementStackPanel.Children.Clear();
        }
      }
      catch (Exception ex)
      {
        Log.Error(ex);
      }
    }


    #region Methods
    // Search for visual child of type T
    public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
    {
      // A depth-first search: each child is tested before its descendants, so the first match in
      // visual-tree order is returned. Null comes back if no element of type T exists below obj.
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
      {
        var child = VisualTreeHelper.GetChild(obj, i);
        if (child != null && child is T dependencyObject)
        {
          return dependencyObject;
        }

        var childOfChild = FindVisualChild<T>(child);
        if (childOfChild != null)
        {
          return childOfChild;
        }
      }

      return null;
    }

    /// <summary>
    /// Builds a DataView RowFilter. Every space-separated, lower-cased word must appear somewhere
    /// in searchColumn. If the grid has a selection, an OR clause matching all of that row's "_Id"
    /// columns keeps the row visible. Empty or all-space text gives "", which means no filter.
    /// </summary>
    private string FormatDataGridRowFilter(string userText, string searchColumn, DataGrid dg)
    {
      var buildFilter = new StringBuilder();
      var literalTerm = new StringBuilder();

      // Split string on space
      string[] searchTerms = userText.Trim().ToLower().Split(' ');
      // After Trim, the first term is empty only when the whole text is. Two adjacent spaces give
      // an empty middle term, which becomes LIKE '%%' and matches every row.
      if (searchTerms.Length > 0 && searchTerms[0].Length > 0)
      {
        foreach (var term in searchTerms)
        {
          // Escapes the term for RowFilter LIKE. Brackets first become placeholder characters so
          // the later bracket-wrapping of * and % isn't escaped again; then they become "[[]" and
          // "[]]", and single quotes are doubled. Example: "a[1]%" becomes "a[[]1[]][%]".
          _ = literalTerm.Clear().Append(term).Replace('[', '\t').Replace(']', '\u0010')
            .Replace("*", "[*]").Replace("%", "[%]").Replace('\t'.ToString(), "[[]").Replace('\u0010'.ToString(), "[]]")
            .Replace("'", "''");

          // With column "Name" and text "bolt m6", this gives " AND ([Name] LIKE '%bolt%') AND
          // ([Name] LIKE '%m6%')". The leading " AND " is stripped before returning.
          _ = buildFilter.AppendFormat(" AND ([{0}] LIKE '%{1}%')", searchColumn, literalTerm);
        }

        if (dg.SelectedIndex != -1)
        {
          var rowView = (DataRowView)dg.SelectedItem;
          var element_Id = new StringBuilder();

          int index = 0;
          foreach (DataColumn dataColumn in rowView.Row.Table.Columns)
          {
            if (dataColumn.ColumnName.EndsWith("_Id"))
            {
              if (!dataColumn.ColumnName.Equals("Package_Id"))
              {
                // Id columns are written as bare numbers, but Package_Id is written as a quoted
                // string literal.
                _ = element_Id.AppendFormat(" AND ({0}={1})", dataColumn.ColumnName, rowView.Row.ItemArray[index]);
              }
              else
              {
                _ = element_Id.AppendFormat(" AND ({0}='{1}')", "Package_Id", rowView.Row.ItemArray[index]);
              }
            }
            index++;
          }

          // For Item_Id=5 and Package_Id=abc this appends " OR ((Item_Id=5) AND
          // (Package_Id='abc'))". AND binds tighter than OR, so the search terms still group
          // together.
          _ = buildFilter.AppendFormat(" OR ({0})", element_Id.Remove(0, " AND ".Length).ToString());
        }
        return buildFilter.Remove(0, " AND ".Length).ToString().Trim();
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Returns the cell at a column index for a row container. If the cells presenter isn't built
    /// yet, the row template is applied first. If the cell is virtualized away, the column is
    /// scrolled into view and the lookup retried. Returns null for a null row or a missing
    /// presenter, and may still return null if scrolling didn't create the cell.
    /// </summary>
    public static DataGridCell GetCell(DataGrid dataGrid, DataGridRow rowContainer, int column)
    {
      if (rowContainer != null)
      {
        var presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
        if (presenter == null)
        {
          rowContainer.ApplyTemplate();
          presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
        }

        if (presenter != null)
        {
          var cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
          if (cell == null)
          {
            dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
            cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
          }

          return cell;
        }
      }
      return null;
    }

    /// <summary>
    /// Runs the query row's SQL against the package database and appends a result grid to the
    /// panel. SQL with {0} and no {1} gets the selected row id substituted, e.g. "WHERE
    /// Item_Id={0}" with id 42 becomes "WHERE Item_Id=42". Any other SQL runs as stored.
    /// </summary>
    private DataTable GetResultAndShow(DataRowView qryRwVw, StackPanel spQueryAndResult)
    {
      var qry = qryRwVw.Row.Field<string>("SQL");
      if (qry.Contains("{0}") && !qry.Contains("{1}"))
      {
        // Single parameter spec, so it is a primary key value
        qry = string.Format(qry, NavPanelSelectedRowId);
      }

      DataTable dataTable = null;
      var sqlCon = pkgMgr.PackageDBConnection;
      try
      {
        // The shared package connection is opened here and closed below. ADO.NET throws if it is
        // already open, so it must be closed when this method is entered.
        sqlCon.Open();

        var sqlCmd = new SQLiteCommand();
        sqlCmd.Connection = sqlCon;
        sqlCmd.CommandType = CommandType.Text;
        sqlCmd.CommandText = qry;

        using var da = new SQLiteDataAdapter(sqlCmd);

        dataTable = new DataTable("Result");
        _ = da.Fill(dataTable);

        // The result grid is added only after Fill succeeds, so a failed query adds no grid.
        AddUIElementChild(
          spQueryAndResult,
          AddResultGrid(dataTable));
      }
      catch (Exception ex)
      {
        Log.Error(ex);
        _ = MessageBox.Show(ex.Message, TextUtilities.GetStringResource("QueryErrorTC", CaseStyle.TitleCase));
        // A null return tells ShowQueryResults there is nothing to save.
        dataTable = null;
      }
      // The connection closes whether the query worked or failed; on failure the method returns
      // null.
      sqlCon.Close();

      return dataTable;
    }

    /// <summary>
    /// Asks for a target file, starting in the last CSV folder; GetFolderMostRecentSave decides the
    /// fallback. The header line holds the column names unquoted, and every data field is quoted.
    /// Cancelling the dialog writes nothing.
    /// </summary>
    private void SaveResultToCSV(DataTable dtResult, string csvFilename)
    {
      try
      {
        var cleanFilename = PackageUtilities.GetCleanFilename(csvFilename);

        using var sfd = new System.Windows.Forms.SaveFileDialog
        {
          DefaultExt = "*.csv",
          FileName = cleanFilename,
          Filter = "CSV UTF-8 (Comma delimited) (*.csv)|*.csv",
          InitialDirectory = GetFolderMostRecentSave(FolderMostRecentSaveCSV, FolderMostRecentSaveAttachment),
          RestoreDirectory = false,
          Title = TextUtilities.GetStringResource("SaveQueryResultAsTC", CaseStyle.TitleCase)
        };

        if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          // The folder is remembered only after OK, so the next CSV save dialog starts there.
          FolderMostRecentSaveCSV = Path.GetDirectoryName(sfd.FileName);

          var sb = new StringBuilder();

          var headers = dtResult.Columns.Cast<DataColumn>().Select(column => column.ColumnName);

          sb.AppendLine(string.Join(",", headers));  // Add column names
          foreach (DataRow row in dtResult.Rows)
          {
            // A value such as He said "hi" is written as "He said ""hi""". DBNull becomes ""
            // because its ToString is empty.
            var fields = row.ItemArray.Select(field => $"\"{field.ToString().Replace("\"", "\"\"")}\"");  // Note the double quote escaping
            sb.AppendLine(string.Join(",", fields));
          }

          // File.WriteAllText without an encoding writes UTF-8 without a byte-order mark.
          File.WriteAllText(sfd.FileName, sb.ToString());

          Log.Info("Query '{0}' saved as '{1}'", csvFilename, sfd.FileName);
        }
      }
      catch (Exception ex)
      {
        Log.Error(ex);
      }
    }

    // Populate query result pane with result datagrid for every query
    private void ShowQueryResults(StackPanel spQueryResultPanel, bool saveResult)
    {
      // Scans the panel's children. Inside each "Query_Panel" StackPanel, the first "Query…" grid
      // with rows supplies the query row. The positions of existing "Result…" grids are recorded.
      // With a query found, old results are removed and a fresh result is added when the SQL
      // contains SELECT, then saved if saveResult is set.
      DataRowView qryRwVw = null;
      var resultOffset = new List<int>();

      // Search query datagrid for selected row
      for (int i = 0; i < spQueryResultPanel.Children.Count; i++)
      {
        var spChild = spQueryResultPanel.Children[i];
        if (spChild is StackPanel && ((StackPanel)spChild).Name.Equals("Query_Panel"))
        {
          foreach (var dgO in ((StackPanel)spChild).Children)
          {
            if (dgO is DataGrid && ((DataGrid)dgO).Name.StartsWith("Query") && ((DataGrid)dgO).Items.Count > 0)
            {
              var queryDataGrid = ((DataGrid)dgO);

              if (queryDataGrid.SelectedIndex < 0 || queryDataGrid.SelectedIndex > queryDataGrid.Items.Count - 1)
              {
                // An invalid selection is set to the first row, so Run works without an explicit
                // choice and the grid shows which query ran.
                queryDataGrid.SelectedIndex = 0;
              }

              qryRwVw = (DataRowView)queryDataGrid.Items[queryDataGrid.SelectedIndex];
              break;
            }
          }
        }
        else if (spChild is DataGrid && ((DataGrid)spChild).Name.StartsWith("Result"))
        {
          resultOffset.Add(spQueryResultPanel.Children.IndexOf((DataGrid)spChild));
        }
      }

      if (qryRwVw != null)
      { // Found selected query
        // Remove all result elements from the query result panel
        if (resultOffset.Count > 0)
        {
          // Removing from the highest index down keeps the earlier indices valid. For offsets
          // [3,5], removing 3 first would move the second grid to 4.
          for (int i = resultOffset.Count - 1; i >= 0; i--)
          {
            spQueryResultPanel.Children.RemoveAt(resultOffset[i]);
          }
        }

        // Add new result datagrid for selected query
        string querySQL = qryRwVw.Row.Field<string>("SQL");
        // Matches "SELECT" anywhere in the upper-cased text; no other check is made before
        // running.
        if (querySQL.Length > 0 && querySQL.ToUpper().Contains("SELECT")) // SELECT statement format verification
        {
          DataTable dtResult = GetResultAndShow(qryRwVw, spQueryResultPanel);

          // Saving happens only for a non-null result and only when saveResult is set.
          if (dtResult != null & saveResult)
          {
            var saveQueryName = qryRwVw.Row.Field<string>("Name");
            SaveResultToCSV(dtResult, saveQueryName);
          }
        }
      }
    }

    // Load right pane with details based on selected nav panel element
    private void ElementDetailBuilder(string tableName, int selectedElementId = 0)
    {
      // The pane is cleared and rebuilt only when the table exists in the package dataset and has
      // rows; otherwise the current detail stays. A table name not listed below leaves only the
      // title and an empty TabControl.
      try
      {
        if (tableName.Length > 0 &&
            pkgMgr.PdxPackageDataset.Tables.Contains(tableName) &&
            pkgMgr.PdxPackageDataset.Tables[tableName].Rows.Count > 0)
        {
          // Zero means no id was given, so pkgMgr.GetElementRowId(tableName, 0) supplies the id
          // instead.
          var selectedElement_Id = selectedElementId == 0 ? pkgMgr.GetElementRowId(tableName, 0) : selectedElementId;

          DataSet dataSet = pkgMgr.PdxPackageDataset;

          SelectedElementScrollViewer.ScrollToTop();
          SelectedElementStackPanel.Children.Clear();

          // Add title of detail pane
          string detailHeader = GetDetailTitleText(pkgMgr.PdxPackageDataset.Tables[tableName], selectedElement_Id);
          AddUIElementChild(
            SelectedElementStackPanel,
            GetTitleTextBlock(detailHeader));

          // Add tabs for each detail group
          var eTabControl = new TabControl();
          AddUIElementChild(SelectedElementStackPanel, eTabControl);


          // Each case adds its tabs in the order they appear. Tab helpers whose data is missing
          // may add nothing, so the tab count can vary per element.
          switch (tableName)
          {
            case "AsBuiltProduct":
              AddTabElementGeneral(eTabControl, tableName, selectedElement_Id, dataSet);
              AddTabAdditionalAttributes(eTabControl, "*", "Attributes", tableName, selectedElement_Id, dataSet);
              break;

            case "Attachment":
              AddTabElementGeneral(eTabControl, tableName, selectedElement_Id, dataSet);
              AddTabAdditionalAttributes(eTabControl, "*", "Attributes", tableName, selectedElement_Id, dataSet);
              AddTabItemAppearsOn(eTabControl, "AttachedTo", tableName, selectedElement_Id, dataSet);
              AddTabReportPanel(eTabControl, tableName);
              break;

            case "Change":
              AddTabElementGeneral(eTabControl, tableName, selectedElement_Id, dataSet);
              AddTabAdditionalAttributes(eTabControl, "*", "Attributes", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "AffectedItems", "AffectedItem", "AffectedItems", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "Approvers", "Approver", "Approvers", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "Attachments", "Attachment", "Attachments", tableName, selectedElement_Id, dataSet);
              AddTabReportPanel(eTabControl, tableName);
              break;
            case "Contact":
              AddTabElementGeneral(eTabControl, tableName, selectedElement_Id, dataSet);
              AddTabAdditionalAttributes(eTabControl, "*", "Attributes", tableName, selectedElement_Id, dataSet);
              AddTabContactForItem(eTabControl, "ContactFor", selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "Attachments", "Attachment", "Files", tableName, selectedElement_Id, dataSet);
              AddTabReportPanel(eTabControl, tableName);
              break;
            case "Item":
              AddTabElementGeneral(eTabControl, tableName, selectedElement_Id, dataSet);
              AddTabAdditionalAttributes(eTabControl, "*", "Attributes", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "BillOfMaterial", "BillOfMaterialItem", "BOMItems", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "ApprovedManufacturerList", "ApprovedManufacturerListItem", "AML", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "Attachments", "Attachment", "Files", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "History", "HistoryItem", "History", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "ChangeHistory", "ChangeHistoryItem", "ChangeHistory", tableName, selectedElement_Id, dataSet);
              AddTabReportPanel(eTabControl, tableName);
              break;

            case "ItemMaster":
              AddTabElementGeneral(eTabControl, tableName, selectedElement_Id, dataSet);
              AddTabAdditionalAttributes(eTabControl, "PDXpert.Custom", "Custom", tableName, selectedElement_Id, dataSet);
              AddTabAdditionalAttributes(eTabControl, "PDXpert.Materials", "Materials", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "BillOfMaterial", "BillOfMaterialItem", "BOM", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "ApprovedManufacturerList", "ApprovedManufacturerListItem", "Sources", tableName, selectedElement_Id, dataSet);
              AddTabReferencesDataGrid(eTabControl, "References", tableName, selectedElement_Id, dataSet);
              AddTabItemAppearsOn(eTabControl, "AppearsOn", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "AffectedItems", "AffectedItem", "Affected", tableName, selectedElement_Id, dataSet);
              AddTabMarkupDataGrid(eTabControl, "Markup", selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "Approvers", "Approver", "Reviewers", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "Attachments", "Attachment", "Files", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "ChangeHistory", "ChangeHistoryItem", "ChangeHistory", tableName, selectedElement_Id, dataSet);
              AddTabReportPanel(eTabControl, tableName);
              break;

            case "ManufacturerPart":
              AddTabElementGeneral(eTabControl, tableName, selectedElement_Id, dataSet);
              AddTabAdditionalAttributes(eTabControl, "*", "Attributes", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "Attachments", "Attachment", "Files", tableName, selectedElement_Id, dataSet);
              AddTabReportPanel(eTabControl, tableName);
              break;

            // Only the package element also gets the package info and about-application tabs.
            case "ProductDataeXchangePackage":
              AddTabElementGeneral(eTabControl, tableName, selectedElement_Id, dataSet);
              AddTabAdditionalAttributes(eTabControl, "*", "Attributes", tableName, selectedElement_Id, dataSet);
              AddTabPackageInfo(eTabControl, dataSet);
              AddTabChildDataGrid(eTabControl, "Attachments", "Attachment", "Files", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "ApprovedSupplierList", "ApprovedSupplierListItem", "Suppliers", tableName, selectedElement_Id, dataSet);
              AddTabReportPanel(eTabControl, tableName);
              AddTabAboutApplication(eTabControl);
              break;

            case "SupplierPart":
              AddTabElementGeneral(eTabControl, tableName, selectedElement_Id, dataSet);
              AddTabAdditionalAttributes(eTabControl, "*", "Attributes", tableName, selectedElement_Id, dataSet);
              AddTabChildDataGrid(eTabControl, "Attachments", "Attachment", "Files", tableName, selectedElement_Id, dataSet);
              AddTabReportPanel(eTabControl, tableName);
              break;

            default:
              break;
          }
        }
      }
      catch (Exception ex)
      {
        Log.Error(ex);
        _ = MessageBox.Show(ex.Message);
      }
    }

    // Add reports pane to element as a tab panel
    private void AddTabReportPanel(TabControl tabControl, string elementTableName)
    {
      // The Query tab is added only when the element has at least one stored query; a null or
      // empty table adds nothing. ShowQueryResults later appends result grids to the same stack
      // panel.
      DataTable queryTable = GetElementReportQueries(elementTableName);
      if (queryTable != null && queryTable.Rows.Count > 0)
      {
        // The same string serves as the tab's Name and as the resource key for its header.
        string tabName = "Query";
        var resultStackPanel = new StackPanel { Name = "QueryResult_StackPanel" };

        ElementGridBuilder(
          true,
          tabName,
          resultStackPanel,
          queryTable,
          8,
          elementTableName.Equals("ProductDataeXchangePackage"),
          GridStyle.Summary);

        AddQueryButtons(resultStackPanel);

        var eTab = new TabItem
        {
          Content = resultStackPanel,
          Header = TextUtilities.GetStringResource(tabName, CaseStyle.SentenceCase),
          Name = tabName
        };

        _ = tabControl.Items.Add(eTab);
      }
    }

    // Add button bar for display, refresh, and generate buttons to query datagrid
    private void AddQueryButtons(StackPanel sp)
    {
      // The bar holds two buttons, run and run-and-save. Their click handlers (QueryRun_Click,
      // ResultSave_Click) work on this panel's query grid.
      var queryEditingButtonBar = new StackPanel
      {
        Orientation = Orientation.Horizontal,
        Margin = new Thickness(0, 4, 0, 12),
        Name = "QueryButtons_StackPanel"
      };

      // Add Run query button
      var queryRun = new Button
      {
        Content = Application.Current.FindResource("CanvasQueryRun") as Canvas,
        Height = 24,
        IsEnabled = true,
        Margin = new Thickness(4, 2, 0, 2),
        Name = "Query_RunButton",
        Padding = new Thickness(2),
        ToolTip = TextUtilities.GetStringResource("RunQuery", CaseStyle.SentenceCase),
        VerticalAlignment = VerticalAlignment.Center,
        Width = 40
      };
      queryRun.Click += QueryRun_Click;
      _ = queryEditingButtonBar.Children.Add(queryRun);

      // Add Run query and save button
      var queryRunAndSave = new Button
      {
        Content = Application.Current.FindResource("CanvasResultSave") as Canvas,
        Height = 24,
        IsEnabled = true,
        Margin = new Thickness(4, 2, 0, 2),
        Name = "Result_SaveButton",
        Padding = new Thickness(2),
        ToolTip = TextUtilities.GetStringResource("RunQueryAndSaveToFile", CaseStyle.SentenceCase),
        VerticalAlignment = VerticalAlignment.Center,
        Width = 40
      };
      queryRunAndSave.Click += ResultSave_Click;
      _ = queryEditingButtonBar.Children.Add(queryRunAndSave);

      _ = sp.Children.Add(queryEditingButtonBar);
    }

    // Get queries for element
    private DataTable GetElementReportQueries(string tableName)
    {
      // For ItemMaster, the SQL depends on NavPanelSelectedElement. It joins the generic
      // ItemMaster queries, minus those whose names start with another element kind, to the
      // element's own queries for one fixed generator or a blank one. Any other selection leaves
      // the SQL empty. Other tables filter by generator through a bound parameter. An exception
      // outside the inner try returns null; an inner query error still returns the empty table.
      try
      {
        var qryElementFilter = string.Empty;
        string generatorName = null;
        if (tableName == "ItemMaster")
        {
          switch (NavPanelSelectedElement)
          {
            case PDXElement.Change:
              qryElementFilter = "SELECT * " +
                " FROM Query" +
                " WHERE ([Element] = 'ItemMaster' AND [Name] NOT LIKE 'Part %')" +
                "    OR ([Element] = 'Change' AND ([Generator] = 'PDXpert' OR IFNULL([Generator],'') = '' )) " +
                "ORDER BY [Name],[Generator]";
              break;
            case PDXElement.Item:
              qryElementFilter = "SELECT * " +
                " FROM Query" +
                " WHERE ([Element] = 'ItemMaster' AND [Name] NOT LIKE 'Change %')" +
                "    OR ([Element] = 'Item' AND ([Generator] = 'PDXpert' OR IFNULL([Generator],'') = '' )) " +
                "ORDER BY [Name],[Generator]";
              break;
            case PDXElement.ManufacturerPart:
              qryElementFilter = "SELECT * " +
                " FROM Query" +
                " WHERE ([Element] = 'ItemMaster' AND [Name] NOT LIKE 'Change %' AND [Name] NOT LIKE 'PART %')" +
                "     OR([Element] = 'ManufacturerPart' AND ([Generator] = 'PDXpert' OR IFNULL([Generator],'') = '' )) " +
                "ORDER BY [Name],[Generator]";
              break;
            default:
              break;
          }
        }
        else
        {
          generatorName = pkgMgr.PackageGeneratorName.ToLower();
          // INSTR is above zero when the stored generator, lower-cased, occurs within the package
          // generator name; e.g. "abc" matches "abc suite". An empty Generator matches every
          // package, and a NULL one matches none.
          qryElementFilter = $"SELECT * FROM Query WHERE ([Element]='{tableName}') AND (INSTR(@generator, LOWER([Generator])) > 0) ORDER BY [Name],[Generator]";
        }

        if (!Directory.Exists(AppQueryDbPath))
        {
          _ = Directory.CreateDirectory(AppQueryDbPath);
        }

        // Copy working query database if no working query database
        var installedQueryDbPathName = Path.Combine(AppQueryDbPath, "PDXplorerQueries.sqlite");
        var resourceQueryDbPathName = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "PDXplorerQueries.sqlite");
        // The first run copies the shipped database from the executable's folder. Later runs
        // replace it only when its user_version differs from the required release.
        if (!File.Exists(installedQueryDbPathName))
        {
          File.Copy(resourceQueryDbPathName, installedQueryDbPathName);
          Log.Info("Copied {0}, user_version={1}", installedQueryDbPathName, QueryDbRequiredRelease());
        }
        else if (QueryDbIncompatible(installedQueryDbPathName, out long installedDbUserVersion))
        {
          // A copy whose hash is unknown or changed is renamed first, with a yyyyMMddTHHmmss
          // timestamp, "v" and the old version appended before ".sqlite". That keeps user edits;
          // the shipped copy then overwrites the original name.
          if (UserChangedQueryDb(installedDbUserVersion, installedQueryDbPathName))
          {  // Checsum of saved and installed files are not the same
            var databaseToSaveAs = installedQueryDbPathName.Replace(".sqlite", $"-{DateTime.Now.ToString("yyyyMMddTHHmmss")}v{installedDbUserVersion}.sqlite");
            File.Move(installedQueryDbPathName, databaseToSaveAs);

            Log.Info("Archived {0}, user_version={1}", databaseToSaveAs, installedDbUserVersion);
          }
          File.Copy(resourceQueryDbPathName, installedQueryDbPathName, true); // True = overwrite
          Log.Info("Copied {0}, user_version={1}", installedQueryDbPathName, QueryDbRequiredRelease());
        }

        // The query database is opened with WAL journaling and synchronous writes turned off.
        var datasource = new SQLiteConnectionStringBuilder
        {
          DataSource = installedQueryDbPathName,
          JournalMode = SQLiteJournalModeEnum.Wal,
          SyncMode = SynchronizationModes.Off
        };

        using var conn = new SQLiteConnection(datasource.ConnectionString);
        var resultTable = new DataTable("Query");
        try
        {
          conn.Open();
          var sqlCmd = new SQLiteCommand
          {
            Connection = conn,
            CommandType = CommandType.Text,
            CommandText = qryElementFilter
          };
          if (generatorName != null)
          {
            // Only the non-ItemMaster SQL uses @generator, so the parameter is bound only then.
            _ = sqlCmd.Parameters.AddWithValue("@generator", generatorName);
          }

          using var da = new SQLiteDataAdapter(sqlCmd);
          _ = da.Fill(resultTable);
        }
        catch (Exception ex)
        {
          Log.Error(ex);
          _ = MessageBox.Show(ex.Message);
        }
        finally
        {
          conn.Close();
        }

        return resultTable;
      }
      catch (Exception ex)
      {
        Log.Error(ex);
        _ = MessageBox.Show(ex.Message);
      }

      return null;
    }

    /// <summary>
    /// The database counts as compatible only when its user_version parses and equals
    /// QueryDbRequiredRelease(). An unreadable or non-numeric version counts as incompatible and
    /// gives 0 as the out value.
    /// </summary>
    private bool QueryDbIncompatible(string installedQueryDbPathName, out long installedDbUserVersion)
    {
      var dbIsIncompatible = true;

      if (long.TryParse(GetSQLiteUserVersion(installedQueryDbPathName), out installedDbUserVersion))
      {
        dbIsIncompatible = installedDbUserVersion != QueryDbRequiredRelease();
      }

      return dbIsIncompatible;
    }

    private long QueryDbRequiredRelease()
    {
      var release = GlobalVar.ApplicationRelease.Split('.');
      return release.Length != 4 || !long.TryParse(release[3], out var reqReleaseNo) ? 0 : reqReleaseNo;
    }

    /// <summary>
    /// True means the installed file should be archived before replacement. It returns false only
    /// when QUERIESDB_HASH holds a checksum for oldVersion and the file's SHA-256 equals it. An
    /// unknown version, a mismatch or an error while hashing all return true.
    /// </summary>
    private bool UserChangedQueryDb(long oldVersion, string filePath)
    {
      try
      {
        // Keep oldVersion user db if chksum in known changed chksums, 
        bool keepUserDb = QUERIESDB_HASH.TryGetValue(oldVersion, out string hChksum);
        if (keepUserDb)
        {
          // The comparison is ordinal and case-sensitive, so stored checksums must be lower-case
          // hex in the form GetFileSHA256 produces.
          return !GetFileSHA256(filePath).Equals(hChksum);
        }
      }
      catch (Exception ex)
      {
        Log.Error(ex);
      }
      return true;
    }

    /// <summary>
    /// Hashes the whole file as a stream and returns 64 lower-case hex characters, two per hash
    /// byte.
    /// </summary>
    private string GetFileSHA256(string filePath)
    {
      using SHA256 sha256 = SHA256.Create();
      using FileStream fileStream = File.OpenRead(filePath);
      var sha256Checksum = sha256.ComputeHash(fileStream);
      return string.Join(string.Empty, sha256Checksum.Select(x => x.ToString("x2")));
    }
    #endregion Methods
  }
}
