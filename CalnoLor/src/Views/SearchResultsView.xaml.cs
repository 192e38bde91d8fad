/*
 * Code-behind for the search results tree of files and lines. It passes the selected tree item to
 * SearchResultsPresenter and listens to the presenter's RemoveCmd and NextBookmarkCmd. On
 * NextBookmarkCmd it walks forward from the selection to the next bookmarked file or line, scrolls
 * the virtualized panels and selects that item. Clicking a column header asks the presenter to
 * sort and moves a SortAdorner to that header. Ctrl+Right and Ctrl+Left run the expand and
 * collapse commands.
 */
namespace CalnoLor.Views
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Threading;
    using VelteNor.Common.Types;
    using CalnoLor.Controls;
    using CalnoLor.Presenters;
    using CalnoLor.Types;
    using CalnoLor.UIHelpers;

    public partial class SearchResultsView : UserControl
    {
        /// <summary>
        /// Set when the DataContext changes; the handlers below use it without null checks.
        /// </summary>
        private SearchResultsPresenter _presenter;

        /// <summary>
        /// Virtualizing panel under the tree, found on Loaded and used to scroll file rows into
        /// view by index.
        /// </summary>
        private VirtualizingStackPanelEx _treePanel;

        /// <summary>
        /// The current sort arrow and its header are kept so the arrow can be removed when another
        /// header is clicked.
        /// </summary>
        private SortAdorner _curAdorner;

        private GridViewColumnHeader _curSortHeader;

        public SearchResultsView()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this._treePanel = UIHelpers.VisualTreeHelperEx.FindVisualChild<VirtualizingStackPanelEx>(this.tview);
            if (this._treePanel == null)
            {
                // Bookmark navigation scrolls through this panel, so loading fails without it.
                throw new Exception("Unable to find VirtualizingStackPanelEx under TreeView");
            }
        }

        private void tview_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            this._presenter.SelectedItem = e.NewValue;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is SearchResultsPresenter)
            {
                this._presenter = (SearchResultsPresenter)e.NewValue;

                // Handlers are attached for each new presenter and detached when the DataContext
                // becomes null.
                this._presenter.RemoveCmd.OnExecuted += this.RemoveCmd_OnExecuted;
                this._presenter.NextBookmarkCmd.OnExecuted += this.NextBookmarkCmd_OnExecuted;
            }
            else if (e.NewValue == null && this._presenter != null)
            {
                this._presenter.RemoveCmd.OnExecuted -= this.RemoveCmd_OnExecuted;
                this._presenter.NextBookmarkCmd.OnExecuted -= this.NextBookmarkCmd_OnExecuted;
            }
        }

        private void NextBookmarkCmd_OnExecuted(object sender, EventArgs e)
        {
            if (this.tview.SelectedItem == null)
            {
                return;
            }

            // find current item position
            int selIndex = -1;
            // File indexes are taken from the default view of the presenter's Files.
            ListCollectionView files = CollectionViewSource.GetDefaultView(this._presenter.Files) as ListCollectionView;
            if (this.tview.SelectedItem is SearchedFile)
            {
                selIndex = files.IndexOf(this.tview.SelectedItem);
                // For a selected file, its lines are scanned from the first one (start index -1).
                if (!this.SearchLines(this.tview.SelectedItem as SearchedFile, selIndex, -1)) // search remaining lines in the same file
                {
                    this.SearchFiles(files, selIndex); // otherwise search in other files
                }
            }
            else
            {
                Line line = this.tview.SelectedItem as Line;
                LineData data = line.Data as LineData;
                // For a selected line, the scan resumes after it in its own file and then
                // continues with later files.
                int fileIndex = files.IndexOf(data.File);
                selIndex = data.File.Lines.IndexOf(line);
                if (!this.SearchLines(data.File, fileIndex, selIndex)) // search remaining lines in the same file
                {
                    this.SearchFiles(files, fileIndex); // otherwise search in other files
                }
            }
        }

        private bool SearchFiles(ListCollectionView files, int selIndex)
        {
            // Starts at the file after the current one and does not wrap, so past the last
            // bookmark nothing gets selected.
            for (int i = selIndex + 1; i < files.Count; i++)
            {
                SearchedFile file = files.GetItemAt(i) as SearchedFile;
                // A bookmarked file is chosen before any bookmarked lines inside it.
                if (file.IsBookmarked)
                {
                    this._treePanel.BringIntoView(i);
                    file.IsSelected = true;
                    return true;
                }

                if (!this._presenter.OnlySearchFiles && this.SearchLines(file, i, -1))
                {
                    return true;
                }
            }

            return false;
        }

        private bool SearchLines(SearchedFile file, int fileIndex, int selIndex)
        {
            // In file-only mode, lines are never visited.
            if (this._presenter.OnlySearchFiles)
            {
                return false;
            }

            for (int i = selIndex + 1; i < file.Lines.Count; i++)
            {
                LineData data = (LineData)file.Lines[i].Data;

                if (data.IsBookmarked)
                {
                    // The file row is brought into view and expanded first, so that its line
                    // containers can be generated.
                    this._treePanel.BringIntoView(fileIndex);
                    if (!file.IsExpanded)
                    {
                        file.IsExpanded = true;
                    }

                    // May still be null if the file row has not been realized yet.
                    TreeViewItem fileNode = this.tview.ContainerFromItem<TreeViewItem>(file);
                    // Queued at Inactive priority, so it does not run until its Priority is raised
                    // below.
                    DispatcherOperation op = this.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            fileNode = fileNode ?? this.tview.ContainerFromItem<TreeViewItem>(file); // sometime ContainerFromItem might return null, recalculate
                            if (fileNode != null)
                            {
                                VirtualizingStackPanelEx subTreePanel = UIHelpers.VisualTreeHelperEx.FindVisualChild<VirtualizingStackPanelEx>(fileNode);
                                if (subTreePanel != null)
                                {
                                    subTreePanel.BringIntoView(i);
                                }
                            }
                        }),
                        DispatcherPriority.Inactive);

                    // After the scroll, selection is queued again at Background priority, so line
                    // containers made by the scroll can be found.
                    op.Completed += (sender, e) =>
                        {
                            this.Dispatcher.BeginInvoke(
                                new Action(() =>
                                {
                                    // The file's container may still be missing, and then nothing is selected.
                                    TreeListViewItem lineNode = fileNode?.ContainerFromIndex<TreeListViewItem>(i);
                                    if (lineNode != null)
                                    {
                                        lineNode.IsSelected = true;
                                    }
                                }),
                                DispatcherPriority.Background);
                        };

                    // Raising the priority releases the queued scroll: Normal when the container
                    // is already known, Background when it must be looked up after layout.
                    op.Priority = (fileNode == null) ? DispatcherPriority.Background : DispatcherPriority.Normal;
                    // Returns as soon as a bookmark is found; scrolling and selection happen later
                    // on the dispatcher.
                    return true;
                }
            }

            return false;
        }

        private void RemoveCmd_OnExecuted(object sender, EventArgs e)
        {
            // Keyboard focus goes back to the tree after a removal.
            this.tview.Focus();
        }

        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The press is marked handled and the options menu opens placed on this view.
            e.Handled = true;
            ContextMenu m = (ContextMenu)this.Resources["mnuOptions"];
            m.PlacementTarget = this;
            m.IsOpen = true;
        }

        private void tview_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // A fresh menu (x:Shared="False") for each opening asks the commands anew.
            this.tview.ContextMenu = (ContextMenu)this.Resources["mnuOptions"];
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only Ctrl on its own counts; with other modifiers held as well, nothing runs.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Key == Key.Right && this._presenter.ExpandCmd.CanExecute(null))
                {
                    this._presenter.ExpandCmd.Execute(null);
                }
                else if (e.Key == Key.Left && this._presenter.CollapseCmd.CanExecute(null))
                {
                    this._presenter.CollapseCmd.Execute(null);
                }
            }
        }

        private void tview_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.MouseDevice.Target != null)
            {
                GridViewColumnHeader header = e.MouseDevice.Target as GridViewColumnHeader; // might be SearchedFile or Line row - we don't care
                // Only Normal headers sort; padding and floating headers are skipped.
                if (header != null && header.Role == GridViewColumnHeaderRole.Normal)
                {
                    // The presenter chooses the direction from the header text, and the returned
                    // direction sets the arrow.
                    ListSortDirection direction = this._presenter.SortColumn(header.Column.Header as string);
                    if (this._curSortHeader != null)
                    {
                        // The previous arrow is removed from its own header's adorner layer before
                        // the new one is added.
                        AdornerLayer.GetAdornerLayer(this._curSortHeader).Remove(this._curAdorner);
                    }

                    this._curSortHeader = header;
                    this._curAdorner = new SortAdorner(header, direction);
                    AdornerLayer.GetAdornerLayer(header).Add(this._curAdorner);
                }
            }
        }
    }
}
