/*
 * Holds the state of a search-options form bound to a view: the search text, folder and masks, the
 * option flags, a history list and selected index for each text field, and which of the Start or
 * Stop buttons shows. The constructor loads histories and last-used values from the configuration
 * service and subscribes to the event publisher's search-completed event. Starting a search asks
 * the publisher to validate the options, and on any error it shows a message and stops. Otherwise
 * it marks a search as running, updates both the bound and the stored histories, saves the options
 * to configuration, and raises initialize and then start. Completion marks the search as finished,
 * and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VelteNor.Model;
using VelteNor.Common;
using VelteNor.Model.Interfaces;
using VelteNor.Common.Types;
using VelteNor.Controller;
using VelteNor.Common.Interfaces;
using CalnoLor.Types;
using CalnoLor.UIHelpers;
using CalnoLor.Resources;
using System.Collections;
using System.Windows;

namespace CalnoLor.Presenters
{
    public class SearchOptionsPresenter : BasePresenter, IDisposable
    {
        // services
        IEventPublisher _eventPublisher;
        IConfiguration _configuration;

        // props
        public string SearchString { get; set; }
        public string SearchPath { get; set; }
        public string IncludeMasks { get; set; }
        public string ExcludeMasks { get; set; }
        public bool CaseSensitive { get; set; }
        public bool WholeWord { get; set; }
        public bool SubFolders { get; set; }
        public bool UseRegEx { get; set; }
        /// <summary>
        /// These collections are the lists the view binds to, built from the configuration lists.
        /// ExecuteStartSearch updates them and the configuration lists in separate calls.
        /// </summary>
        public ObservableCollection<string> SearchStringHistory { get; private set; }
        public ObservableCollection<string> SearchPathHistory { get; private set; }
        public ObservableCollection<string> IncludeMasksHistory { get; private set; }
        public ObservableCollection<string> ExcludeMasksHistory { get; private set; }
        /// <summary>
        /// The setter raises a change even when the value is unchanged. It drives the two button
        /// flags as opposites, so false hides Start and shows Stop.
        /// </summary>
        public bool NotSearching
        {
            get { return _notSearching; }
            set
            {
                _notSearching = value;
                StartBtnVisible = value;
                StopBtnVisible = !value;
                OnPropertyChanged("NotSearching");
            }
        }
        public bool StopBtnVisible
        {
            get { return _stopBtnVisible; }
            set
            {
                if (_stopBtnVisible != value)
                {
                    _stopBtnVisible = value;
                    OnPropertyChanged("StopBtnVisible");
                }
            }
        }
        public bool StartBtnVisible
        {
            get { return _startBtnVisible; }
            set
            {
                if (_startBtnVisible != value)
                {
                    _startBtnVisible = value;
                    OnPropertyChanged("StartBtnVisible");
                }
            }
        }
        /// <summary>
        /// -1 means nothing is selected. After a search starts, the index is set to 0 whenever a
        /// non-blank entry was moved to the front, so the list shows that entry.
        /// </summary>
        public int SearchStringIndex
        {
            get { return _searchStringIndex; }
            set
            {
                if (_searchStringIndex != value)
                {
                    _searchStringIndex = value;
                    OnPropertyChanged("SearchStringIndex");
                }
            }
        }
        public int SearchPathIndex
        {
            get { return _searchPathIndex; }
            set
            {
                if (_searchPathIndex != value)
                {
                    _searchPathIndex = value;
                    OnPropertyChanged("SearchPathIndex");
                }
            }
        }
        public int IncMasksIndex
        {
            get { return _incMasksIndex; }
            set
            {
                if (_incMasksIndex != value)
                {
                    _incMasksIndex = value;
                    OnPropertyChanged("IncMasksIndex");
                }
            }
        }
        public int ExcMasksIndex
        {
            get { return _excMasksIndex; }
            set
            {
                if (_excMasksIndex != value)
                {
                    _excMasksIndex = value;
                    OnPropertyChanged("ExcMasksIndex");
                }
            }
        }

        // commands
        public DelegateCommand<object> StartSearch { get; set; }
        public DelegateCommand<object> StopSearch { get; set; }

        // fields
        private bool _notSearching = true;
        /// <summary>
        /// These starting values match NotSearching being true: Start is visible and Stop is
        /// hidden.
        /// </summary>
        private bool _stopBtnVisible = false;
        private bool _startBtnVisible = true;
        private int _searchStringIndex = -1;
        private int _searchPathIndex = -1;
        private int _incMasksIndex = -1;
        private int _excMasksIndex = -1;

        public SearchOptionsPresenter(IController controller)
        {
            _eventPublisher = controller.GetService<IEventPublisher>();
            _eventPublisher.OnSearchCompleted += new EventHandler<SearchCompletedEventArgs>(_eventPublisher_OnSearchCompleted);
            _configuration = controller.GetService<IConfiguration>();

            StartSearch = new DelegateCommand<object>(ExecuteStartSearch);
            StopSearch = new DelegateCommand<object>(ExecuteStopSearch);
            // Each collection is filled with a copy of the configured items. Later edits to one
            // list do not reach the other, which is why both are updated.
            SearchStringHistory = new ObservableCollection<string>(_configuration.SearchStringHistory);
            SearchPathHistory = new ObservableCollection<string>(_configuration.SearchPathHistory);
            IncludeMasksHistory = new ObservableCollection<string>(_configuration.IncMasksHistory);
            ExcludeMasksHistory = new ObservableCollection<string>(_configuration.ExcMasksHistory);
            // This runs through the setter, so it notifies the view and sets the button flags even
            // though the field already starts as true.
            NotSearching = true;
            UseRegEx = _configuration.UseRegEx;
            CaseSensitive = _configuration.CaseSensitive;
            SubFolders = _configuration.SubFolders;
            WholeWord = _configuration.WholeWord;
            SearchString = _configuration.LastSearchString;
            IncludeMasks = _configuration.LastIncludeMasks;
            ExcludeMasks = _configuration.LastExcludeMasks;
            // A search path from the command line wins once. Clearing it makes later presenters
            // fall back to the last saved path.
            if (!string.IsNullOrWhiteSpace(Global.CmdArgsSearchPath))
            {
                SearchPath = Global.CmdArgsSearchPath;
                Global.CmdArgsSearchPath = null;
            }
            else
            {
                SearchPath = _configuration.LastSearchPath;
            }
        }

        /// <summary>
        /// Clicks while a search is running do nothing. Validation comes before any state change,
        /// so a rejected search leaves the histories and the configuration as they were.
        /// </summary>
        private void ExecuteStartSearch(object param)
        {
            if (NotSearching)
            {
                ValidateOptionsEventArgs e = new ValidateOptionsEventArgs
                {
                    SearchString = SearchString,
                    SearchPath = SearchPath,
                    IncludeMasks = IncludeMasks,
                    ExcludeMasks = ExcludeMasks,
                    UseRegEx = UseRegEx
                };
                // The publisher reports its result by setting Error and ErrorMessage on e, which
                // the code below reads back.
                _eventPublisher.ValidateOptions(this, e);
                if (e.Error != ValidationError.NoError)
                {
                    string err = null;
                    // Every error value has its own message here.
                    switch (e.Error)
                    {
                        case ValidationError.SearchFolderIsEmpty:
                            err = SearchOptionsRes.FolderEmpty; break;
                        case ValidationError.CannotFindSearchFolder:
                            err = SearchOptionsRes.CannotFindFolder; break;
                        case ValidationError.InvalidSearchString:
                            err = string.Format(SearchOptionsRes.RegExError, e.ErrorMessage); break;
                        case ValidationError.InvalidIncludeMasks:
                            err = string.Format(SearchOptionsRes.IncMasksError, e.ErrorMessage); break;
                        case ValidationError.InvalidExcludeMasks:
                            err = string.Format(SearchOptionsRes.ExcMasksError, e.ErrorMessage); break;
                    }
                    MsgBox.ShowError(err);
                    return;
                }

                // Flipping this first hides Start and shows Stop before the search events go out.
                NotSearching = false;
                // The ObservableCollection overload is chosen here. Its result selects index 0
                // only when a non-blank entry was placed at the front. Blank fields leave both the
                // list and the index unchanged.
                if (SearchAndAdd(SearchStringHistory, SearchString)) SearchStringIndex = 0;
                if (SearchAndAdd(SearchPathHistory, SearchPath)) SearchPathIndex = 0;
                if (SearchAndAdd(IncludeMasksHistory, IncludeMasks)) IncMasksIndex = 0;
                if (SearchAndAdd(ExcludeMasksHistory, ExcludeMasks)) ExcMasksIndex = 0;
                SearchAndAdd(_configuration.SearchStringHistory, SearchString);
                SearchAndAdd(_configuration.SearchPathHistory, SearchPath);
                SearchAndAdd(_configuration.IncMasksHistory, IncludeMasks);
                SearchAndAdd(_configuration.ExcMasksHistory, ExcludeMasks);
                // Blank values are saved as last-used values too, even though they were kept out
                // of the histories.
                _configuration.LastSearchString = SearchString;
                _configuration.LastSearchPath = SearchPath;
                _configuration.LastIncludeMasks = IncludeMasks;
                _configuration.LastExcludeMasks = ExcludeMasks;
                _configuration.UseRegEx = UseRegEx;
                _configuration.CaseSensitive = CaseSensitive;
                _configuration.SubFolders = SubFolders;
                _configuration.WholeWord = WholeWord;
                StartSearchEventArgs e1 = new StartSearchEventArgs
                {
                    SearchString = SearchString,
                    SearchFolder = SearchPath,
                    IncludeMasks = IncludeMasks,
                    ExcludeMasks = ExcludeMasks,
                    CaseSensitive = CaseSensitive,
                    WholeWord = WholeWord,
                    SubFolders = SubFolders,
                    UseRegEx = UseRegEx
                };
                // The same argument object goes to both calls, with initialize always raised
                // before start.
                _eventPublisher.InitializeSearch(this, e1);
                _eventPublisher.StartSearch(this, e1);
            }
        }
        /// <summary>
        /// Brings an entry to the front of a bound list and keeps it unique. For example, with [b,
        /// a, c] and "a", IndexOf gives 1 and Move(1, 0) gives [a, b, c]. A new entry is inserted
        /// at 0, and the list is then trimmed to the history limit. Matching is exact string
        /// equality, so "A" and "a" are separate entries. The method returns true for any non-blank
        /// entry, whether it was new or already there.
        /// </summary>
        private bool SearchAndAdd(ObservableCollection<string> list, string entry)
        {
            if (!string.IsNullOrWhiteSpace(entry))
            {
                int i = list.IndexOf(entry);
                if (i > -1) list.Move(i, 0);
                else list.Insert(0, entry);
                TruncateList(list);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Overload for the configuration lists. Since IList has no Move, it removes the old copy
        /// and inserts at 0, which gives the same order as the bound-list version. Nothing is
        /// returned because no index needs updating.
        /// </summary>
        private void SearchAndAdd(IList<string> list, string entry)
        {
            if (!string.IsNullOrWhiteSpace(entry))
            {
                int i = list.IndexOf(entry);
                if (i > -1) list.RemoveAt(i);
                list.Insert(0, entry);
                TruncateList(list);
            }
        }
        /// <summary>
        /// Trims from the end so the most recent entries, which sit at the front, survive. For
        /// example, 12 items with a limit of 10 removes the last two. A limit of 0 empties the
        /// list.
        /// </summary>
        private void TruncateList(IList<string> list)
        {
            if (list.Count > _configuration.SearchHistoryCount)
            {
                while (list.Count > _configuration.SearchHistoryCount)
                {
                    list.RemoveAt(list.Count - 1);
                }
            }
        }
        private void ExecuteStopSearch(object param)
        {
            // A stop is only requested while a search is running. Completion, not this call, sets
            // NotSearching back to true.
            if (!NotSearching) _eventPublisher.StopSearch(false);
        }

        /// <summary>
        /// This is the only place that ends the searching state, which shows Start again and hides
        /// Stop.
        /// </summary>
        void _eventPublisher_OnSearchCompleted(object sender, SearchCompletedEventArgs e)
        {
            NotSearching = true;
        }

        /// <summary>
        /// Removing the handler stops the publisher from holding a reference to this presenter.
        /// Nulling the field means a second Dispose skips the unsubscription.
        /// </summary>
        public void Dispose()
        {
            if (_eventPublisher != null)
            {
                _eventPublisher.OnSearchCompleted -= _eventPublisher_OnSearchCompleted;
                _eventPublisher = null;
            }
            _configuration = null;
        }
    }
}
