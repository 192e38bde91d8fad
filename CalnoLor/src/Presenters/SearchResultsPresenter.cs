/*
 * Presents search results as a sortable list of files with their matching lines and exposes
 * commands to open, copy, remove, delete, bookmark, check and export them. Search events from the
 * publisher reset the list and stamp a new search index. Found files or lines are then queued onto
 * the dispatcher and added only if their captured index still matches, so late results from an
 * earlier search are dropped. Every selection change updates the selected file and line fields,
 * publishes a selection event and re-evaluates which commands can run. Dispose unsubscribes from
 * the publisher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Microsoft.Win32;
using VelteNor.Common;
using VelteNor.Common.Interfaces;
using VelteNor.Common.Types;
using VelteNor.Model.Interfaces;
using CalnoLor.Resources;
using CalnoLor.UIHelpers;
using CalnoLor.Types;

namespace CalnoLor.Presenters
{
    public class SearchResultsPresenter : BasePresenter, IDisposable
    {
        /// <summary>
        /// Source of the search events handled below and the target for selection and export
        /// notifications; set to null by Dispose.
        /// </summary>
        private IEventPublisher _eventPublisher;
        private IConfiguration _configuration;

        /// <summary>
        /// Default view over Files; sorting, removal and index lookups all go through it, so row
        /// positions follow the current sort rather than insertion order.
        /// </summary>
        private ListCollectionView _filesView;
        private object _selectedItem;
        /// <summary>
        /// Set whenever a file or one of its lines is selected; most single-item commands act on it
        /// and are enabled only while it is non-null.
        /// </summary>
        private SearchedFile _selectedFile;
        /// <summary>
        /// Non-null only when a matching line, rather than a file row, is selected.
        /// </summary>
        private Line _selectedLine;
        /// <summary>
        /// Length of the search folder without a trailing backslash, stripped from each result's
        /// directory by GetFolder.
        /// </summary>
        private int _searchFolderLength;
        private string _searchString;
        private string _searchFolder;
        /// <summary>
        /// Volatile because it is written when a search starts and read both in the publisher's
        /// handlers and in dispatcher callbacks queued later.
        /// </summary>
        private volatile bool _onlySearchFiles;
        /// <summary>
        /// Bumped at the start of each search; queued additions carry the value current when they
        /// were queued and are discarded if it has changed since.
        /// </summary>
        private volatile int _searchIndex;

        private bool _canMultiSelect;

        public SearchResultsPresenter(IController controller)
        {
            _eventPublisher = controller.GetService<IEventPublisher>();
            _eventPublisher.OnInitializeSearch += _eventPublisher_OnInitializeSearch;
            _eventPublisher.OnStartSearch += _eventPublisher_OnStartSearch;
            _eventPublisher.OnSearchCompleted += _eventPublisher_OnSearchCompleted;
            _eventPublisher.OnFilesFound += _eventPublisher_OnFilesFound;
            _eventPublisher.OnLinesFound += _eventPublisher_OnLinesFound;
            _configuration = controller.GetService<IConfiguration>();

            Files = new ObservableCollection<SearchedFile>();
            InitializeCommands();

            // The view must exist before any command runs, since RemoveCmd and SortColumn use it;
            // the initial Index sort also ensures SortColumn always finds one sort description to
            // read.
            _filesView = (ListCollectionView)CollectionViewSource.GetDefaultView(Files);
            _filesView.SortDescriptions.Add(new SortDescription("Index", ListSortDirection.Ascending));
        }

        private void InitializeCommands()
        {
            // Passing the file path to explorer.exe opens it with whatever program the shell
            // associates with its type.
            OpenUsingDefaultViewerCmd = new DelegateCommand<object>(x => { Process.Start("explorer.exe", _selectedFile.FullFileName); }, x => _selectedFile != null);
            OpenUsingExternalViewerCmd = new DelegateCommand<object>(x =>
                {
                    if (!File.Exists(_configuration.ExternalViewer))
                    {
                        MsgBox.ShowError(SearchResultsRes.CannotFindInternalViewer, _configuration.ExternalViewer);
                    }
                    else
                    {
                        string args = _configuration.ExternalViewerArgs.Replace("%1", _selectedFile.FullFileName);
                        if (_selectedLine != null)
                        {
                            args = args.Replace("%2", _selectedLine.LineStats[0].ActualOffset.ToString()).Replace("%3", _selectedLine.LineNumber.ToString());
                        }
                        Process.Start(_configuration.ExternalViewer, args);
                    }
                }, x => _selectedFile != null && !String.IsNullOrWhiteSpace(_configuration.ExternalViewer));
            // The /select switch makes Explorer open the parent folder with this file highlighted.
            OpenContainingFolderCmd = new DelegateCommand<object>(x => { Process.Start("explorer.exe", " /select," + _selectedFile.FullFileName); }, x => _selectedFile != null);
            // /k keeps the console open after the command runs, and cd /d also switches drive when
            // the folder is on another drive.
            OpenCmdPromptHereCmd = new DelegateCommand<object>(x => { Process.Start("cmd.exe", " /k cd /d \"" + Path.GetDirectoryName(_selectedFile.FullFileName) + "\""); }, x => _selectedFile != null);

            CopyFileCmd = new DelegateCommand<object>(x =>
                {
                    // Places the file itself on the clipboard as a file-drop list, so it can be
                    // pasted as a file rather than as text.
                    var droppedFilePaths = new StringCollection { _selectedFile.FullFileName };
                    System.Windows.Clipboard.SetFileDropList(droppedFilePaths);
                }, x => !CanMultiSelect && _selectedFile != null);
            CopySelectedFilesCmd = new DelegateCommand<object>(x =>
                {
                    IEnumerable<string> selectedFiles = (from file in Files where file.IsChecked select file.FullFileName);
                    var droppedFilePaths = new StringCollection();
                    droppedFilePaths.AddRange(selectedFiles.ToArray());
                    System.Windows.Clipboard.SetFileDropList(droppedFilePaths);
                }, x => AnyFileSelected());
            CopyFilenameCmd = new DelegateCommand<object>(x => { System.Windows.Clipboard.SetText(_selectedFile.FileName); }, x => !CanMultiSelect && _selectedFile != null);
            CopySelectedFilenamesCmd = new DelegateCommand<object>(x =>
                {
                    string text = null;
                    IEnumerable<string> selectedFilenames = (from file in Files where file.IsChecked select file.FileName);
                    if (selectedFilenames.Count() > 0)
                    {
                        // The count check is needed because Aggregate without a seed throws on an
                        // empty sequence; with names a and b the text becomes "a\nb".
                        text = selectedFilenames.Aggregate((file1, file2) => file1 + "\n" + file2);
                    }
                    System.Windows.Clipboard.SetText(text);
                }, x => AnyFileSelected());
            CopyFolderCmd = new DelegateCommand<object>(x => { System.Windows.Clipboard.SetText(Path.GetDirectoryName(_selectedFile.FullFileName)); }, x => !CanMultiSelect && _selectedFile != null);
            CopySelectedFoldersCmd = new DelegateCommand<object>(x =>
                {
                    string text = null;
                    IEnumerable<string> selectedFolders = (from file in Files where file.IsChecked select Path.GetDirectoryName(file.FullFileName));
                    if (selectedFolders.Count() > 0)
                    {
                        // Distinct collapses files in the same folder, so three checked files in
                        // two folders give two lines.
                        text = selectedFolders.Distinct().Aggregate((folder1, folder2) => folder1 + "\n" + folder2);
                    }
                    System.Windows.Clipboard.SetText(text);
                }, x => AnyFileSelected());
            CopyFullFilenameCmd = new DelegateCommand<object>(x => { System.Windows.Clipboard.SetText(_selectedFile.FullFileName); }, x => !CanMultiSelect && _selectedFile != null);
            CopySelectedFullFilenamesCmd = new DelegateCommand<object>(x =>
            {
                string text = null;
                IEnumerable<string> selectedFullFilenames = (from file in Files where file.IsChecked select file.FullFileName);
                if (selectedFullFilenames.Count() > 0)
                {
                    text = selectedFullFilenames.Aggregate((file1, file2) => file1 + "\n" + file2);
                }
                System.Windows.Clipboard.SetText(text);
            }, x => AnyFileSelected());

            // Only removes rows from the results; files on disk are untouched.
            RemoveCmd = new DelegateCommand<object>(x =>
            {
                // In multi-select mode the checked files go, whatever row is selected.
                if (CanMultiSelect || SelectedItem is SearchedFile)
                {
                    if (CanMultiSelect)
                    {
                        var checkedFiles = (from file in Files where file.IsChecked select file);
                        if (checkedFiles.Count() > 0)
                        {
                            // ToList takes a snapshot first, because removing from the view
                            // changes Files, which the query is still enumerating.
                            foreach (var file in checkedFiles.ToList())
                            {
                                _filesView.Remove(file);
                            }
                        }
                    }
                    else
                    {
                        // The position is read before removal so the row now occupying that place
                        // can be selected afterwards.
                        int selectedIndex = _filesView.IndexOf(_selectedFile);
                        _filesView.Remove(_selectedFile);
                        if (!_filesView.IsEmpty)
                        {
                            // Removing the last row leaves the index one past the end, so it steps
                            // back. For example, with three rows and row 2 removed, two remain and
                            // index 2 becomes 1; removing row 0 leaves index 0 pointing at the
                            // former row 1.
                            if (selectedIndex >= _filesView.Count)
                            {
                                --selectedIndex;
                            }
                            ((SearchedFile)_filesView.GetItemAt(selectedIndex)).IsSelected = true;
                        }
                    }
                }
            }, x => (!CanMultiSelect && _selectedFile != null && _selectedLine == null) || (CanMultiSelect && AnyFileSelected()));
            // Deletes files from disk through Global and, only when that reports success, reuses
            // RemoveCmd to drop the same rows; because RemoveCmd reads the same checked set or
            // selected file, both act on identical items.
            DeleteCmd = new DelegateCommand<object>(x =>
            {
                if (CanMultiSelect)
                {
                    var files = (from file in Files where file.IsChecked select file.FullFileName);
                    if (files.Count() > 0 && Global.DeleteFiles(files))
                    {
                        //Remove selected files from the Search Results grid
                        RemoveCmd.Execute(x);
                    }
                }
                else if (Global.DeleteFile(_selectedFile.FullFileName))
                {
                    //Remove selected file from the Search Results grid
                    RemoveCmd.Execute(x);
                }
            }, x => (!CanMultiSelect && _selectedFile != null && _selectedLine == null) || (CanMultiSelect && AnyFileSelected()));
            // Enabled only when results exist; setting IsExpanded on each file shows or hides its
            // matching lines.
            ExpandCmd = new DelegateCommand<object>(x =>
            {
                foreach (var file in Files)
                {
                    file.IsExpanded = true;
                }
            }, x => Files.Count > 0);
            CollapseCmd = new DelegateCommand<object>(x =>
            {
                foreach (var file in Files)
                {
                    file.IsExpanded = false;
                }
            }, x => Files.Count > 0);
            // Toggling goes through the CanMultiSelect setter, which refreshes the commands that
            // depend on the mode.
            MultiSelectCmd = new DelegateCommand<object>(x => CanMultiSelect = !CanMultiSelect);
            SelectAllCmd = new DelegateCommand<object>(x =>
            {
                foreach (var file in Files)
                {
                    file.IsChecked = true;
                }
            }, x => CanMultiSelect && Files.Count > 0);
            SelectNoneCmd = new DelegateCommand<object>(x =>
            {
                foreach (var file in Files)
                {
                    file.IsChecked = false;
                }
            }, x => CanMultiSelect && Files.Count > 0);
            SelectInverseCmd = new DelegateCommand<object>(x =>
            {
                foreach (var file in Files)
                {
                    file.IsChecked = !file.IsChecked;
                }
            }, x => CanMultiSelect && Files.Count > 0);
            // Toggles the check mark of the current file in multi-select mode, so keyboard or menu
            // actions can build the checked set that the Selected commands use.
            CheckUncheckCmd = new DelegateCommand<object>(x => _selectedFile.IsChecked = !_selectedFile.IsChecked, x => CanMultiSelect && _selectedFile != null);
            ExportResultsCmd = new DelegateCommand<object>(x =>
            {
                var saveFileDialog = new SaveFileDialog
                {
                    Title = "Export",
                    FileName = "Results",
                    DefaultExt = ".txt",
                    Filter = "Text file|*.txt|HTML file|*.html|XML file|*.xml"
                };
                // ShowDialog returns a nullable bool, so comparing with true treats both cancel
                // and null as no export.
                if (saveFileDialog.ShowDialog() == true)
                {
                    string fileName = saveFileDialog.FileName;
                    // FilterIndex is 1-based in the order of the Filter string, so the
                    // ResultsFileFormat values must line up with text, HTML and XML in that order.
                    var fileFormat = (ResultsFileFormat)saveFileDialog.FilterIndex;
                    // Exports every listed file with its lines, whether or not it is checked,
                    // together with the search text and folder of the current search.
                    var filesToExport = from file in Files
                                        select new SearchedResult(file.FullFileName, file.Lines);
                    // The export itself is done by whoever handles the publisher's event; this
                    // presenter only gathers the data.
                    _eventPublisher.ExportResults(this, new ExportResultsEventArgs(fileFormat, fileName, _searchString, _searchFolder, filesToExport));
                }
            }, x => Files.Count > 0);
            FilePropertiesCmd = new DelegateCommand<object>(x => FileHelper.ShowFileProperties(_selectedFile.FullFileName), x => _selectedFile != null);
            // Toggles the bookmark on whichever kind of row is selected: the file itself, or the
            // LineData attached to a selected line.
            ToggleBookmarkCmd = new DelegateCommand<object>(x =>
            {
                if (_selectedItem != null)
                {
                    if (_selectedItem is SearchedFile)
                    {
                        _selectedFile.IsBookmarked = !_selectedFile.IsBookmarked;
                    }
                    else if (_selectedItem is Line)
                    {
                        var lineData = (LineData)_selectedLine.Data;
                        lineData.IsBookmarked = !lineData.IsBookmarked;
                    }
                }
            }, x => _selectedItem != null);
            NextBookmarkCmd = new DelegateCommand<object>(x =>
            {
            }, x => _selectedItem != null);
        }

        public ObservableCollection<SearchedFile> Files { get; private set; }
        /// <summary>
        /// Bound to the selected row, which may be a SearchedFile or one of its Line items; the
        /// setter keeps _selectedFile and _selectedLine consistent with it.
        /// </summary>
        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    // Both fields are cleared first, so a null or unrecognised value leaves no
                    // stale selection behind.
                    _selectedFile = null;
                    _selectedLine = null;
                    if (_selectedItem != null)
                    {
                        if (_selectedItem is Line)
                        {
                            _selectedLine = (Line)_selectedItem;
                            // A line is tied to its file through the shared Index; Single throws
                            // unless exactly one listed file has that Index, so indexes must be
                            // unique within Files.
                            _selectedFile = Files.Single(x => x.Index == _selectedLine.Index);
                            _eventPublisher.LineSelected(this, new LineSelectedEventArgs(_selectedFile.FullFileName, _selectedLine));
                        }
                        else if (_selectedItem is SearchedFile)
                        {
                            _selectedFile = (SearchedFile)_selectedItem;
                            _eventPublisher.FileSelected(this, new FileSelectedEventArgs(_selectedFile.FullFileName));
                        }
                    }
                    // Runs after every real change, including deselection, so commands that need a
                    // file or line are disabled straight away.
                    RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Switches between acting on the single selected row and acting on the checked files.
        /// </summary>
        public bool CanMultiSelect
        {
            get { return _canMultiSelect; }
            set
            {
                _canMultiSelect = value;
                OnPropertyChanged("CanMultiSelect");
                // The select commands are refreshed here and not in RaiseCanExecuteChanged, since
                // only the mode, not the selection, changes whether they can run.
                SelectAllCmd.RaiseCanExecuteChanged();
                SelectNoneCmd.RaiseCanExecuteChanged();
                SelectInverseCmd.RaiseCanExecuteChanged();
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// True when the current search has no search text, i.e. it lists matching files only and
        /// produces no lines.
        /// </summary>
        public bool OnlySearchFiles
        {
            get { return _onlySearchFiles; }
            set
            {
                if (_onlySearchFiles != value)
                {
                    _onlySearchFiles = value;
                    OnPropertyChanged("OnlySearchFiles");
                }
            }
        }

        /// <summary>
        /// Maps a column header to the property it sorts by and returns the direction applied;
        /// headers that match none leave the sort as it is and report Ascending.
        /// </summary>
        public ListSortDirection SortColumn(string headerName)
        {
            string propertyName = string.Empty;
            if (headerName == SearchResultsRes.FileHeader)
            {
                propertyName = "FileName";
            }
            else if (headerName == SearchResultsRes.FolderHeader)
            {
                propertyName = "Folder";
            }
            else if (headerName == SearchResultsRes.FileTypeHeader)
            {
                propertyName = "FileType";
            }
            else if (headerName == SearchResultsRes.MatchesHeader)
            {
                propertyName = "Matches";
            }
            if (propertyName != string.Empty)
            {
                // Reads the single active sort description; the constructor and the code below
                // keep exactly one in the list.
                SortDescription sd = _filesView.SortDescriptions[0];
                var sortDirection = ListSortDirection.Ascending;
                //Reverse the sort order if the column to be sorted is same.
                if (sd.PropertyName == propertyName && sd.Direction == sortDirection)
                {
                    sortDirection = ListSortDirection.Descending;
                }
                // Clearing before adding keeps a single sort key, so a new column replaces the old
                // one instead of becoming a secondary sort.
                _filesView.SortDescriptions.Clear();
                _filesView.SortDescriptions.Add(new SortDescription(propertyName, sortDirection));
                return sortDirection;
            }
            return ListSortDirection.Ascending;
        }

        /// <summary>
        /// Refreshes the commands whose enabled state depends on the current selection or the
        /// multi-select mode; called after every change of either.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            OpenUsingDefaultViewerCmd.RaiseCanExecuteChanged();
            OpenUsingExternalViewerCmd.RaiseCanExecuteChanged();
            OpenContainingFolderCmd.RaiseCanExecuteChanged();
            OpenCmdPromptHereCmd.RaiseCanExecuteChanged();
            CopyFileCmd.RaiseCanExecuteChanged();
            CopyFilenameCmd.RaiseCanExecuteChanged();
            CopyFolderCmd.RaiseCanExecuteChanged();
            CopyFullFilenameCmd.RaiseCanExecuteChanged();
            RemoveCmd.RaiseCanExecuteChanged();
            DeleteCmd.RaiseCanExecuteChanged();
            FilePropertiesCmd.RaiseCanExecuteChanged();
            ToggleBookmarkCmd.RaiseCanExecuteChanged();
            NextBookmarkCmd.RaiseCanExecuteChanged();
            CheckUncheckCmd.RaiseCanExecuteChanged();
        }

        public DelegateCommand<object> OpenUsingDefaultViewerCmd { get; private set; }
        public DelegateCommand<object> OpenUsingExternalViewerCmd { get; private set; }
        public DelegateCommand<object> OpenContainingFolderCmd { get; private set; }
        public DelegateCommand<object> OpenCmdPromptHereCmd { get; private set; }
        public DelegateCommand<object> CopyFileCmd { get; private set; }
        public DelegateCommand<object> CopyFilenameCmd { get; private set; }
        public DelegateCommand<object> CopyFolderCmd { get; private set; }
        public DelegateCommand<object> CopyFullFilenameCmd { get; private set; }
        public DelegateCommand<object> RemoveCmd { get; private set; }
        public DelegateCommand<object> DeleteCmd { get; private set; }
        public DelegateCommand<object> CopySelectedFilesCmd { get; private set; }
        public DelegateCommand<object> CopySelectedFilenamesCmd { get; private set; }
        public DelegateCommand<object> CopySelectedFoldersCmd { get; private set; }
        public DelegateCommand<object> CopySelectedFullFilenamesCmd { get; private set; }
        public DelegateCommand<object> FilePropertiesCmd { get; private set; }
        public DelegateCommand<object> ToggleBookmarkCmd { get; private set; }
        public DelegateCommand<object> NextBookmarkCmd { get; private set; }
        public DelegateCommand<object> ExpandCmd { get; private set; }
        public DelegateCommand<object> CollapseCmd { get; private set; }
        public DelegateCommand<object> MultiSelectCmd { get; private set; }
        public DelegateCommand<object> SelectAllCmd { get; private set; }
        public DelegateCommand<object> SelectNoneCmd { get; private set; }
        public DelegateCommand<object> SelectInverseCmd { get; private set; }
        public DelegateCommand<object> CheckUncheckCmd { get; private set; }
        public DelegateCommand<object> ExportResultsCmd { get; private set; }

        /// <summary>
        /// Resets the list for a new search; incrementing _searchIndex first means any additions
        /// still queued from the previous search fail their index check and are ignored.
        /// </summary>
        private void _eventPublisher_OnInitializeSearch(object sender, StartSearchEventArgs e)
        {
            _searchIndex++;
            // An empty or whitespace search text means only file names are searched, which decides
            // whether results arrive through OnFilesFound or OnLinesFound.
            OnlySearchFiles = String.IsNullOrWhiteSpace(e.SearchString);
            Files.Clear();
            _searchFolderLength = e.SearchFolder.Length;
            // A trailing backslash is excluded from the length, so "C:\Data\" and "C:\Data" both
            // give 7 and GetFolder trims the same prefix either way.
            if (e.SearchFolder.EndsWith("\\"))
            {
                --_searchFolderLength;
            }
            _searchString = e.SearchString;
            _searchFolder = e.SearchFolder;
        }

        private void _eventPublisher_OnStartSearch(object sender, StartSearchEventArgs e)
        {
        }
        
        /// <summary>
        /// Queued at Background priority, the same as the additions, so it runs after lines already
        /// queued for this search have been added.
        /// </summary>
        private void _eventPublisher_OnSearchCompleted(object sender, SearchCompletedEventArgs e)
        {
            // File-only searches are not auto-expanded, since their entries carry no lines to
            // show.
            if (!_onlySearchFiles)
            {
                // Files is changed and inspected only on the dispatcher, never directly in the
                // handler.
                _dispatcher.BeginInvoke(new Action(() =>
                {
                    //Auto-expand the results only if a single result exists
                    if (Files.Count == 1)
                    {
                        Files[0].IsExpanded = true;
                    }
                }), DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Ignored for content searches, where files are added from OnLinesFound instead, so no
        /// file is listed twice.
        /// </summary>
        private void _eventPublisher_OnFilesFound(object sender, FilesFoundEventArgs e)
        {
            if (_onlySearchFiles)
            {
                // The current search index is captured now and compared again in AddFiles, when
                // the queued call actually runs.
                _dispatcher.BeginInvoke(new Action<int, FilesFoundEventArgs>(AddFiles), DispatcherPriority.Background, _searchIndex, e);
            }
        }

        private void _eventPublisher_OnLinesFound(object sender, LinesFoundEventArgs e)
        {
            // Each event carries one file with its matching lines and is queued the same way, with
            // its search index captured.
            _dispatcher.BeginInvoke(new Action<int, LinesFoundEventArgs>(AddFile), DispatcherPriority.Background, _searchIndex, e);
        }

        private void AddFiles(int searchIndex, FilesFoundEventArgs e)
        {
            // The mode is checked again because a new search may have started and changed it
            // between queuing and running.
            if (_onlySearchFiles && searchIndex == _searchIndex)
            {
                bool firstItem;
                foreach (var file in e.Files)
                {
                    // Only the row added while the list is empty gets IsSelected, so the first
                    // result of a search becomes selected and later ones do not.
                    firstItem = Files.Count == 0;
                    // File-only results are created with no lines.
                    Files.Add(new SearchedFile(file.SearchIndex, file.FileName, GetFolder(file.FileName), null) { IsSelected = firstItem });
                }
            }
        }

        private void AddFile(int searchIndex, LinesFoundEventArgs e)
        {
            if (searchIndex == _searchIndex)
            {
                bool firstItem = Files.Count == 0;
                Files.Add(new SearchedFile(e.SearchIndex, e.FileName, GetFolder(e.FileName), e.Lines) { IsSelected = firstItem });
            }
        }

        /// <summary>
        /// Turns a result's directory into a path relative to the search folder. With search folder
        /// "C:\Data\", "C:\Data\Sub\a.txt" gives "\Sub", trimmed to "Sub", and "C:\Data\a.txt"
        /// gives "" which becomes "."; the file's directory must be at least as long as the search
        /// folder.
        /// </summary>
        private string GetFolder(string fileName)
        {
            var folder = Path.GetDirectoryName(fileName).Remove(0, _searchFolderLength);
            if (String.IsNullOrWhiteSpace(folder))
            {
                folder = ".";
            }
            else if (folder.StartsWith("\\"))
            {
                folder = folder.Remove(0, 1);
            }
            return folder;
        }

        /// <summary>
        /// Backs the enabled state of the commands that act on checked files.
        /// </summary>
        private bool AnyFileSelected()
        {
            return Files.Any(x => x.IsChecked);
        }

        /// <summary>
        /// Detaches every handler so the publisher no longer keeps this presenter reachable or
        /// calls into it; the null check makes repeat calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_eventPublisher != null)
            {
                _eventPublisher.OnInitializeSearch -= _eventPublisher_OnInitializeSearch;
                _eventPublisher.OnStartSearch -= _eventPublisher_OnStartSearch;
                _eventPublisher.OnSearchCompleted -= _eventPublisher_OnSearchCompleted;
                _eventPublisher.OnFilesFound -= _eventPublisher_OnFilesFound;
                _eventPublisher.OnLinesFound -= _eventPublisher_OnLinesFound;
                _eventPublisher = null;
            }
        }
    }
}
