/*
 * Event handlers and helpers of the main window sort and filter data grids, run or save queries,
 * follow package, item and web links, and open recent folders in Explorer. Handlers find their
 * target controls by walking Parent chains and by parsing Name and Tag strings. This ties them to
 * a fixed layout: a filter TextBox sits in a Grid inside the StackPanel that also holds its
 * DataGrid, and query buttons sit two StackPanels below the panel passed to ShowQueryResults. The
 * sort direction is shared across clicks through LastGridClicked, LastColumnClicked and
 * LastDirection. Most handlers log exceptions and mark the routed event handled in finally, so it
 * does not reach parent elements.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Remoting;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using NLog;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using Border = System.Windows.Controls.Border;
using Button = System.Windows.Controls.Button;
using Cursors = System.Windows.Input.Cursors;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using DataGrid = System.Windows.Controls.DataGrid;
using Form = System.Windows.Forms.Form;
using FormsApplication = System.Windows.Forms.Application;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Image = System.Windows.Controls.Image;
using Key = System.Windows.Input.Key;
using Keyboard = System.Windows.Input.Keyboard;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using Mouse = System.Windows.Input.Mouse;
using Orientation = System.Windows.Controls.Orientation;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;
using UriBuilder = System.UriBuilder;
using Window = System.Windows.Window;
using System.Windows.Markup;
using System.Collections;
using System.Windows.Data;
using System.Windows.Input.StylusPlugIns;


namespace PDXplorerDB
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sorts every row of the grid by the string value of columnName using
        /// AlphanumericComparator, then rebinds the grid to a view over the sorted copy. Returns
        /// true on success and false after logging any exception. The direction flips only when the
        /// same grid and header are clicked again; a click on another header reuses the current
        /// LastDirection.
        /// </summary>
        private bool SortAsAlphanumeric( DataGrid dg, DataGridColumn column, string columnName)
        {
            try
            {
                if (dg.Name == LastGridClicked && column.Header.ToString() == LastColumnClicked)
                    LastDirection = LastDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;

                // Every row of the grid's table is sorted, including those that an active filter
                // hides, so clearing the filter later shows them again.
                var dataView = (DataView)dg.ItemsSource;
                // The sort works on a copy, so the table behind the current view is never
                // reordered in place. The copy is renamed from the grid name, so "Item_DataGrid"
                // gives "Item_Sort".
                var dt = dataView.Table.Copy();
                dt.TableName = dg.Name.Replace("_DataGrid", "_Sort");

                var dv = new DataView();
                dv.Table = dt;

                // The using block disposes dv at its end; the grid is bound to sortedView, which
                // is built over a different table, not to dv.
                using (dv)
                {
                    // Sort and display the data.
                    IComparer<object> comparer = new AlphanumericComparator(LastDirection);
                    // Field<string> needs the column to hold strings. CopyToDataTable throws when
                    // there are no rows, so an empty grid ends in the catch and returns false.
                    dt = dv.Table.AsEnumerable().OrderBy(x => (object)x.Field<string>(columnName), comparer).CopyToDataTable();
                    // The grid now binds to a view over a new table, which keeps the old view's
                    // RowFilter.
                    var sortedView = dt.AsDataView();
                    sortedView.RowFilter = dataView.RowFilter;
                    dg.ItemsSource = sortedView;
                }

                // These are recorded only after a successful sort, so a second click on the same
                // header of the same grid flips the direction.
                LastGridClicked = dg.Name;
                LastColumnClicked = column.Header.ToString();

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// The Tag holds three parts split on ':'. Part 0, with "_FilterTextBox" removed, names the
        /// grid; part 1 is the column; part 2 equals "Main" for the main grid. For example,
        /// "Item_DataGrid_FilterTextBox:name:Main" gives grid "Item_DataGrid" and column "name".
        /// Errors are logged and also shown in a message box.
        /// </summary>
        private void DataGridFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var txtFilter = (TextBox)sender;

                // Any other parent layout throws InvalidCastException here, which ends in the
                // catch.
                var defPanel = (Grid)txtFilter.Parent;
                var masterStackPanel = (StackPanel)defPanel.Parent;

                var dgName = txtFilter.Tag.ToString().Split(':')[0].Replace("_FilterTextBox", string.Empty);
                var columnName = txtFilter.Tag.ToString().Split(':')[1];

                foreach (var stackPanelChildNode in masterStackPanel.Children)
                {
                    if (stackPanelChildNode is DataGrid dg)
                    {
                        if (dg.Name.Equals(dgName))
                        {
                            // A selected row may be hidden by the new filter, so the selection is
                            // cleared first. For the main grid, the selected row id is also reset
                            // and the detail panel is emptied, so it does not keep showing that
                            // row.
                            if (dg.SelectedIndex != -1)
                            {
                                dg.SelectedIndex = -1;
                                if (txtFilter.Tag.ToString().Split(':')[2].Equals("Main"))
                                {
                                    NavPanelSelectedRowId = -1;
                                    SelectedElementScrollViewer.ScrollToTop();
                                    SelectedElementStackPanel.Children.Clear();
                                }
                            }

                            var dataView = dg.ItemsSource as DataView;
                            if (dataView != null)
                            {
                                // The returned expression replaces the view's previous RowFilter
                                // rather than adding to it.
                                dataView.RowFilter = FormatDataGridRowFilter(txtFilter.Text, columnName, dg);
                                // The clear button in the same Grid is enabled with the active
                                // brush only while the filter text is non-empty; otherwise it is
                                // disabled and greyed.
                                foreach (var defPanelChildNode in defPanel.Children)
                                {
                                    if (defPanelChildNode is Button b)
                                    {
                                        if (b.Name.EndsWith("_FilterButton"))
                                        {
                                            if (txtFilter.Text.Length > 0)
                                            {
                                                b.IsEnabled = true;
                                                b.Foreground = Application.Current.FindResource("BrushIconActive") as SolidColorBrush;

                                            }
                                            else
                                            {
                                                b.IsEnabled = false;
                                                b.Foreground = Application.Current.FindResource("BrushIconDisabled") as SolidColorBrush;
                                            }
                                            break;
                                        }
                                    }
                                }
                                // The search stops at the first matching grid bound to a DataView.
                                // A matching grid with any other source leaves the loop running.
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// The button name without "_FilterButton" is matched against the start of each sibling
        /// text box's Tag. Emptying that box's Text raises TextChanged, and
        /// DataGridFilter_TextChanged then applies a filter built from the empty text and restyles
        /// the button.
        /// </summary>
        private void ClearDataGridFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = (Button)sender;
                var buttonName = button.Name.Replace("_FilterButton", string.Empty);
                var filterPanel = (Panel)button.Parent;
                foreach (var node in filterPanel.Children)
                {
                    if (node is TextBox t)
                    {
                        if (t.Tag.ToString().StartsWith(buttonName))
                        {
                            t.Text = string.Empty;
                            button.IsEnabled = false;
                            break;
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
        /// ContainerFromElement returns null when the double-click lands on a header or empty
        /// space, so only a click on a row runs the query.
        /// </summary>
        private void QueryDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dg = (DataGrid)sender;
                var r = ItemsControl.ContainerFromElement(dg, e.OriginalSource as DependencyObject) as DataGridRow;
                if (r != null)
                {
                    // The grid sits in a StackPanel whose parent panel is the one ShowQueryResults
                    // works on.
                    var stackPanelParent = (StackPanel)((StackPanel)dg.Parent).Parent;
                    ShowQueryResults(stackPanelParent, false);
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
        /// Run and Save share ShowQueryResults and differ only in the second argument: false here,
        /// true in ResultSave_Click.
        /// </summary>
        private void QueryRun_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var stackPanelParent = (StackPanel)((StackPanel)((Button)sender).Parent).Parent;
                ShowQueryResults(stackPanelParent, false);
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
        private void ResultSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var stackPanelParent = (StackPanel)((StackPanel)((Button)sender).Parent).Parent;
                ShowQueryResults(stackPanelParent,true);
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
        /// Shows the package's details using the package sequence id as the selected row id, then
        /// makes the text block focusable and gives it focus.
        /// </summary>
        private void PackageLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            NavPanelSelectedRowId = pkgMgr.PackageSequenceId;
            ElementDetailBuilder("ProductDataeXchangePackage", NavPanelSelectedRowId);
            var tb = (TextBlock)sender;
            if (tb != null)
            {
                tb.Focusable = true;
                tb.Focus();
            }
        }

        /// <summary>
        /// Clears the cursor override set on mouse enter.
        /// </summary>
        private void PackageLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The hand cursor is skipped while the window shows the wait cursor, so a running
        /// operation stays visible.
        /// </summary>
        private void PackageLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Cursor != Cursors.Wait)
                Mouse.OverrideCursor = Cursors.Hand;
        }

        /// <summary>
        /// The text box's tooltip holds an item identifier. The handler searches Item_DataGrid for
        /// the row whose itemUniqueIdentifier column matches, then selects it, scrolls to it and
        /// focuses its first visible cell.
        /// </summary>
        private void TextBoxSelectItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var itemUniqueIdentifer = ((TextBox)sender).ToolTip.ToString();

                foreach (var node in MainStackPanel.Children.OfType<StackPanel>().SelectMany(panel => panel.Children.OfType<DataGrid>()))
                {
                    if (node is DataGrid dg)
                    {
                        if (dg.Name.Equals("Item_DataGrid"))
                        {
                            var dataView = (DataView)dg.ItemsSource;
                            // ToTable keeps the view's current sort and filter, so row j of this
                            // table is the same row as dg.Items[j]. If the column is missing,
                            // IndexOf gives -1 and ItemArray[-1] throws, which is logged.
                            var dt = dataView.ToTable();

                            var i = dt.Columns.IndexOf("itemUniqueIdentifier");

                            for (var j = 0; j < dt.Rows.Count; j++)
                            {
                                if (itemUniqueIdentifer.Equals(dt.Rows[j].ItemArray[i].ToString()))
                                {
                                    var item = dg.Items[j];

                                    dg.SelectedItem = item;
                                    // Row virtualization can leave an off-screen row without a
                                    // container. ScrollIntoView is then tried first, and if the
                                    // container is still null, the row stays selected but nothing
                                    // is focused.
                                    var row = dg.ItemContainerGenerator.ContainerFromIndex(j) as DataGridRow;
                                    if (row == null)
                                    {
                                        dg.ScrollIntoView(item);
                                        row = dg.ItemContainerGenerator.ContainerFromIndex(j) as DataGridRow;
                                    }

                                    // Focus on first column that is visible
                                    if (row != null)
                                    {
                                        // Hidden columns have no usable cell to focus, so the
                                        // first visible column index is chosen; -1 means none is
                                        // visible.
                                        var colIndex = -1;
                                        for (var k = 0; k < dg.Columns.Count; k++)
                                        {
                                            if (dg.Columns[k].Visibility == Visibility.Visible)
                                            {
                                                colIndex = k;
                                                break;
                                            }
                                        }

                                        if (colIndex >= 0)
                                        {
                                            var cell = GetCell(dg, row, colIndex);
                                            cell?.Focus();
                                        }
                                    }

                                    SelectedElementScrollViewer.ScrollToTop();
                                    return;
                                }
                            }

                            // Only Item_DataGrid is searched; with no matching row, the handler
                            // ends without changing the selection.
                            break;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private void TextBoxLink_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        private void TextBoxLink_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Cursor != Cursors.Wait)
                Mouse.OverrideCursor = Cursors.Hand;
        }

        /// <summary>
        /// Opens the text box's text in the default browser on click, unless text is selected, so
        /// the link text can still be selected and copied.
        /// </summary>
        private void TextBoxLink_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var textBox = (TextBox)sender;
                if (textBox.SelectionLength == 0)
                {
                    var b = new UriBuilder(textBox.Text);
                    // StartsWith("http") accepts both http and https; other schemes such as file
                    // are not launched.
                    if (b.Scheme.StartsWith("http"))
                        Process.Start(new System.Diagnostics.ProcessStartInfo(b.Uri.AbsoluteUri) { UseShellExecute = true });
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
        /// Opens Explorer at the folder of the most recently opened PDX file; launch errors are
        /// logged.
        /// </summary>
        private void OpenSourceFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("explorer.exe", FolderMostRecentOpenPDX);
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
        /// Opens Explorer at the folder where an attachment was most recently saved.
        /// </summary>
        private void OpenFileSaveFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("explorer.exe", FolderMostRecentSaveAttachment);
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
        /// Opens Explorer at the folder where CSV results were most recently saved.
        /// </summary>
        private void OpenResultsSaveFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("explorer.exe", FolderMostRecentSaveCSV);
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

    }
}
