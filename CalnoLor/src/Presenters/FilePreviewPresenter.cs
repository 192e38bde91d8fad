/*
 * Keeps the state of the file preview pane for one search tab, driven by events from that tab's
 * IEventPublisher. Starting a search clears the shown file and errors. Selecting a result line, or
 * a file when the search string was blank, checks that the file exists and is text, then sets its
 * full path, folder and name for binding. Search failures are collected on the UI thread, and the
 * ShowSearchErrors toggle hides a file load error while search errors are shown and puts it back
 * afterwards. Dispose detaches each handler it attached from the publisher.
 */
namespace CalnoLor.Presenters
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Threading;
    using VelteNor.Common.Interfaces;
    using VelteNor.Common.Types;
    using CalnoLor.Resources;
    using CalnoLor.Types;
    using CalnoLor.UIHelpers;
    using VelteNor.Model;

    public class FilePreviewPresenter : BasePresenter, IDisposable
    {
        #region private fields

        private IEventPublisher _eventPublisher;
        private string _fullFileName;
        private string _folder;
        private string _fileName;
        private string _folderSeparator;
        /// <summary>
        /// True when the current search had a blank search string, meaning only file names are
        /// searched, so file selections as well as line selections update the preview.
        /// </summary>
        private bool _onlySearchFiles;
        private bool _showSearchErrors;
        private string _fileLoadError;
        private string _selectedText;
        /// <summary>
        /// Holds a load error that is hidden while ShowSearchErrors is true, so it can be restored
        /// later.
        /// </summary>
        private string _fileLoadErrorOld;

        #endregion

        #region public methods

        public FilePreviewPresenter(IController controller)
        {
            _eventPublisher = controller.GetService<IEventPublisher>();

            _eventPublisher.OnInitializeSearch += new EventHandler<StartSearchEventArgs>(this._eventPublisher_OnInitializeSearch);
            _eventPublisher.OnLineSelected += new EventHandler<LineSelectedEventArgs>(this._eventPublisher_OnLineSelected);
            _eventPublisher.OnFileSelected += new EventHandler<FileSelectedEventArgs>(this._eventPublisher_OnFileSelected);
            _eventPublisher.OnSearchFailed += new EventHandler<SearchFailedEventArgs>(this._eventPublisher_OnSearchFailed);
            _eventPublisher.OnShowSearchErrors += new EventHandler<ShowSearchErrorsEventArgs>(this._eventPublisher_OnShowSearchErrors);

            this.OpenUsingDefaultViewerCmd = new DelegateCommand<object>(
                x =>
                {
                    // Passing the file to explorer.exe opens it with the program associated with
                    // its type.
                    Process.Start("explorer.exe", _fullFileName);
                });
            this.OpenContainingFolderCmd = new DelegateCommand<object>(
                x =>
                {
                    // The /select, switch opens the containing folder with the file highlighted.
                    Process.Start("explorer.exe", " /select," + _fullFileName);
                });

            this.SearchErrorList = new ObservableCollection<string>();
        }

        #endregion

        #region properties

        public string FullFileName
        {
            get { return _fullFileName; }
            set
            {
                _fullFileName = value;
                this.OnPropertyChanged("FullFileName");
            }
        }

        public string Folder
        {
            get { return _folder; }
            set
            {
                _folder = value;
                this.OnPropertyChanged("Folder");
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                this.OnPropertyChanged("FileName");
            }
        }

        public string FolderSeparator
        {
            get { return _folderSeparator; }
            set
            {
                _folderSeparator = value;
                this.OnPropertyChanged("FolderSeparator");
            }
        }

        public bool ShowSearchErrors
        {
            get { return _showSearchErrors; }
            set
            {
                // For example, with FileLoadError "X", setting true moves X into _fileLoadErrorOld
                // and clears FileLoadError; setting false moves it back. Setting true again while
                // it is already hidden finds no error and changes nothing.
                _showSearchErrors = value;
                // Hide or show the file load errors.
                if (value == true && !string.IsNullOrEmpty(_fileLoadError))
                {
                    _fileLoadErrorOld = _fileLoadError;
                    this.FileLoadError = null;
                }
                else if (value == false && !string.IsNullOrEmpty(_fileLoadErrorOld))
                {
                    this.FileLoadError = _fileLoadErrorOld;
                    _fileLoadErrorOld = null;
                }

                this.OnPropertyChanged("ShowSearchErrors");
            }
        }

        public string FileLoadError
        {
            get { return _fileLoadError; }
            set
            {
                _fileLoadError = value;
                this.OnPropertyChanged("FileLoadError");
            }
        }

        public string SelectedText
        {
            get { return _selectedText; }
            set
            {
                _selectedText = value;
                this.OnPropertyChanged("SelectedText");
            }
        }

        public ObservableCollection<string> SearchErrorList { get; private set; }

        public Line SelectedLine { get; set; }

        #region commands
        
        public DelegateCommand<object> OpenUsingDefaultViewerCmd { get; private set; }

        public DelegateCommand<object> OpenContainingFolderCmd { get; private set; }

        #endregion

        #endregion

        #region event handlers

        private void _eventPublisher_OnInitializeSearch(object sender, StartSearchEventArgs e)
        {
            // Clear the properties.
            this.SelectedLine = null;
            this.FullFileName = null;
            this.Folder = null;
            this.FileName = null;
            this.FolderSeparator = null;
            // A null or whitespace search string means a file-name-only search; this decides
            // whether OnFileSelected updates the preview.
            _onlySearchFiles = string.IsNullOrWhiteSpace(e.SearchString);

            // Clear errors.
            this.SearchErrorList.Clear();
            this.FileLoadError = null;
            _fileLoadErrorOld = null;
        }

        private void _eventPublisher_OnFileSelected(object sender, FileSelectedEventArgs e)
        {
            // Update the properties.
            if (_onlySearchFiles)
            {
                // In a content search only line selections update the preview, so file selections
                // are ignored.
                this.UpdateFileProperties(e.FileName);
            }
        }

        private void _eventPublisher_OnLineSelected(object sender, LineSelectedEventArgs e)
        {
            // Update the properties.
            this.SelectedLine = e.Line;
            this.UpdateFileProperties(e.FileName);
        }
 
        private void UpdateFileProperties(string fileName)
        {
            // Both error fields are cleared first, so an earlier error never outlives a new
            // selection.
            this.FileLoadError = null;
            _fileLoadErrorOld = null;
            // Existence and text checks run only when the file differs from the one shown;
            // reselecting it just refreshes the derived properties. On failure FullFileName is
            // cleared, but Folder and FileName keep their previous values.
            if (this.FullFileName != fileName)
            {
                if (!File.Exists(fileName))
                {
                    this.FileLoadError = string.Format(FilePreviewRes.CannotFindFile, fileName);
                    this.FullFileName = null;
                    return;
                }

                ValidateFileEventArgs fileArgs = new ValidateFileEventArgs(fileName);
                // The publisher passes the args on to whatever handles file validation, which sets
                // IsTextFile.
                _eventPublisher.ValidateFile(this, fileArgs);
                if (!fileArgs.IsTextFile)
                {
                    this.FileLoadError = "Cannot view the selected file as it is not a text file.";
                    this.FullFileName = null;
                    return;
                }
            }

            this.FullFileName = fileName;
            // For example C:\src\app.cs gives Folder C:\src and FileName app.cs.
            this.Folder = Path.GetDirectoryName(fileName);
            this.FileName = Path.GetFileName(fileName);
            this.FolderSeparator = "\\";
        }

        private void _eventPublisher_OnSearchFailed(object sender, SearchFailedEventArgs e)
        {
            // The add is queued on the inherited _dispatcher at Background priority, so the
            // collection bound to the view is changed on the UI thread whatever thread raised the
            // event.
            _dispatcher.BeginInvoke(
                new Action(() =>
                {
                    SearchErrorList.Add(e.ErrorMsg);
                }),
                DispatcherPriority.Background);

        }

        private void _eventPublisher_OnShowSearchErrors(object sender, ShowSearchErrorsEventArgs e)
        {
            this.ShowSearchErrors = e.ShowErrors;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // The null check and the reset below make a second Dispose do nothing.
            if (_eventPublisher != null)
            {

            // New delegate instances remove the originals because delegates with the same target
            // and method compare equal.
            _eventPublisher.OnLineSelected -= new EventHandler<LineSelectedEventArgs>(this._eventPublisher_OnLineSelected);
            _eventPublisher.OnFileSelected -= new EventHandler<FileSelectedEventArgs>(this._eventPublisher_OnFileSelected);
            _eventPublisher.OnInitializeSearch -= new EventHandler<StartSearchEventArgs>(this._eventPublisher_OnInitializeSearch);
            _eventPublisher.OnSearchFailed -= new EventHandler<SearchFailedEventArgs>(this._eventPublisher_OnSearchFailed);
            _eventPublisher.OnShowSearchErrors -= new EventHandler<ShowSearchErrorsEventArgs>(this._eventPublisher_OnShowSearchErrors);
                _eventPublisher = null;
            }
        }

        #endregion
    }
}
