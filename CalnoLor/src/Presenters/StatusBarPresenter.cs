/*
 * Mirrors search progress from the event publisher into bindable status-bar properties. The
 * constructor gets the publisher from the controller and subscribes seven handlers, and Dispose
 * removes the same seven. A search runs through initialize (counters and stopwatch reset), start
 * (timer running), folder changes and progress reports, per-file completion and overall completion
 * (timer stopped, elapsed time shown). Failures are counted separately. Setters notify bindings
 * through BasePresenter's OnPropertyChanged, and ShowSearchErrors also forwards its value back to
 * the publisher.
 */
using System;
using System.Diagnostics;
using VelteNor.Common.Interfaces;
using VelteNor.Common.Types;

namespace CalnoLor.Presenters
{
    public class StatusBarPresenter : BasePresenter, IDisposable
    {
        private IEventPublisher _eventPublisher;
        /// <summary>
        /// Reused across searches: reset on initialize, started on start and stopped on completion.
        /// IsRunning also serves as the "search in progress" test in the file-completed handler.
        /// </summary>
        private Stopwatch _stopWatch = new Stopwatch();
        private bool _showSearchErrors;
        private string _status;
        private long _filesSearched;
        private int _pendingFiles;
        private long _filesFound;
        private long _matchesFound;
        private int _searchErrors;
        /// <summary>
        /// Set when the current search string is null, empty or whitespace. While it is set, the
        /// "Searching files..." status is not shown.
        /// </summary>
        private bool _onlySearchFiles;

        /// <summary>
        /// The subscriptions assume GetService returns a non-null publisher. They also tie this
        /// presenter's lifetime to the publisher until Dispose unsubscribes them.
        /// </summary>
        public StatusBarPresenter(IController controller)
        {
            // Get the event publisher
            _eventPublisher = controller.GetService<IEventPublisher>();

            // Subscribe events
            _eventPublisher.OnInitializeSearch += _eventPublisher_OnInitializeSearch;
            _eventPublisher.OnStartSearch += _eventPublisher_OnStartSearch;
            _eventPublisher.OnFolderChanged += _eventPublisher_OnFolderChanged;
            _eventPublisher.OnReportProgress += _eventPublisher_OnReportProgress;
            _eventPublisher.OnSearchCompleted += _eventPublisher_OnSearchCompleted;
            _eventPublisher.OnFileSearchCompleted += _eventPublisher_OnFileSearchCompleted;
            _eventPublisher.OnSearchFailed += _eventPublisher_OnSearchFailed;
        }

        #region Public properties
        /// <summary>
        /// Gets or sets the status
        /// </summary>
        public string Status
        {
            get { return _status; }
            // Unlike the counter setters, this raises PropertyChanged even when the same text is
            // assigned again.
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Gets or sets how many files has been searched
        /// </summary>
        public long FilesSearched
        {
            get { return _filesSearched; }
            set
            {
                // The equality guard skips notifications when a progress report repeats an
                // unchanged count, which keeps binding traffic down during frequent updates.
                if (_filesSearched != value)
                {
                    _filesSearched = value;
                    OnPropertyChanged("FilesSearched");
                }
            }
        }

        /// <summary>
        /// Gets or sets how many files are waiting to be searched
        /// </summary>
        public int PendingFiles
        {
            get { return _pendingFiles; }
            set
            {
                if (_pendingFiles != value)
                {
                    _pendingFiles = value;
                    OnPropertyChanged("PendingFiles");
                }
            }
        }

        /// <summary>
        /// Gets or sets how many files have foudn matches
        /// </summary>
        public long FilesFound
        {
            get { return _filesFound; }
            set
            {
                if (_filesFound != value)
                {
                    _filesFound = value;
                    OnPropertyChanged("FilesFound");
                }
            }
        }

        /// <summary>
        /// Gets or sets the matches found
        /// </summary>
        public long MatchesFound
        {
            get { return _matchesFound; }
            set
            {
                if (_matchesFound != value)
                {
                    _matchesFound = value;
                    OnPropertyChanged("MatchesFound");
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of search errors
        /// </summary>
        public int SearchErrors
        {
            get { return _searchErrors; }
            set
            {
                if (_searchErrors != value)
                {
                    _searchErrors = value;
                    OnPropertyChanged("SearchErrors");
                }
            }
        }

        /// <summary>
        /// Gets or sets if the status bar should show how many search errors occured
        /// </summary>
        public bool ShowSearchErrors
        {
            get { return _showSearchErrors; }
            set
            {
                // The guard means the publisher is only told about real changes. Setting false
                // when it is already false, as every initialize does, broadcasts nothing.
                if (_showSearchErrors != value)
                {
                    _showSearchErrors = value;
                    OnPropertyChanged("ShowSearchErrors"); 
                    _eventPublisher.ShowSearchErrors(this, new ShowSearchErrorsEventArgs(value));
                }
            }
        }
        #endregion

        #region Event handlers for EventPublisher events
        /// <summary>
        /// Runs before OnStartSearch and clears every counter, so numbers from the previous search
        /// never mix with the new one.
        /// </summary>
        void _eventPublisher_OnInitializeSearch(object sender, StartSearchEventArgs e)
        {
            _onlySearchFiles = string.IsNullOrWhiteSpace(e.SearchString);

            FilesSearched = 0;
            PendingFiles = 0;
            FilesFound = 0;
            MatchesFound = 0;
            SearchErrors = 0;
            ShowSearchErrors = false;

            // Reset stops the timer and zeroes its elapsed time. Without it, the next Start would
            // add to the previous search's duration.
            _stopWatch.Reset();
        }

        void _eventPublisher_OnStartSearch(object sender, StartSearchEventArgs e)
        {
            _stopWatch.Start();
        }

        void _eventPublisher_OnFolderChanged(object sender, FolderChangedEventArgs e)
        {
            Status = "Scanning folder " + e.Folder;
        }

        void _eventPublisher_OnReportProgress(object sender, ReportProgressEventArgs e)
        {
            // Each report replaces the counts rather than adding to them, so the event is expected
            // to carry running totals.
            FilesSearched = e.FilesSearched;
            PendingFiles = e.PendingFiles;
            FilesFound = e.FilesFound;
            MatchesFound = e.MatchesFound;
        }

        void _eventPublisher_OnFileSearchCompleted(object sender, EventArgs e)
        {
            // The stopwatch check keeps a late file-completion event from overwriting the "Time
            // taken" message once the search has stopped.
            if (!_onlySearchFiles && _stopWatch.IsRunning)
            {
                Status = "Searching files...";
            }
        }

        void _eventPublisher_OnSearchCompleted(object sender, SearchCompletedEventArgs e)
        {
            _stopWatch.Stop();

            // TotalSeconds is a double and is concatenated unrounded, for example "Time taken:
            // 1.2345678 secs", formatted with the current culture.
            Status = "Time taken: " + _stopWatch.Elapsed.TotalSeconds + " secs";
        }

        void _eventPublisher_OnSearchFailed(object sender, SearchFailedEventArgs e)
        {
            // This is the only place the error count grows. Each failure adds one and raises
            // PropertyChanged through the setter.
            SearchErrors += 1;
        }

        public void Dispose()
        {
            // Clearing the field afterwards makes a second Dispose call a no-op.
            if (_eventPublisher != null)
            {
                // Unsubscribe events
                _eventPublisher.OnInitializeSearch -= _eventPublisher_OnInitializeSearch;
                _eventPublisher.OnStartSearch -= _eventPublisher_OnStartSearch;
                _eventPublisher.OnFolderChanged -= _eventPublisher_OnFolderChanged;
                _eventPublisher.OnReportProgress -= _eventPublisher_OnReportProgress;
                _eventPublisher.OnSearchCompleted -= _eventPublisher_OnSearchCompleted;
                _eventPublisher.OnFileSearchCompleted -= _eventPublisher_OnFileSearchCompleted;
                _eventPublisher.OnSearchFailed -= _eventPublisher_OnSearchFailed;
                _eventPublisher = null;
            }
        }
        #endregion
    }
}
