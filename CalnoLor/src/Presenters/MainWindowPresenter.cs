/*
 * Drives the main window of a multi-tab search tool: it keeps the list of search tabs, exposes the
 * commands that create and close them, and counts how many searches are running. Each event
 * publisher added to the global collection gets hooked to handlers that give a search the active
 * tab's number, relabel that tab when the search starts and write its hit count when it ends. A
 * lock-guarded counter turns start, completion and forced-stop events into the IsSearching flag,
 * which also enables or disables the Settings and About commands. When the last update check is
 * more than 24 hours old, a background web-service call asks whether a newer release exists.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using VelteNor.Common.Interfaces;
using VelteNor.Common.Types;
using CalnoLor.Dialogs;
using CalnoLor.Types;
using WSR = CalnoLor.WebServiceReference;

#endregion

namespace CalnoLor.Presenters
{
    /// <summary>
    /// Presenter class for the MainWindow view.
    /// </summary>
    public class MainWindowPresenter: BasePresenter
    {
        #region Constructors

        /// <summary>
        /// Constructor that initializes the instance.
        /// </summary>
        public MainWindowPresenter()
        {
            Tabs = new ObservableCollection<TabInfo>();
            CreateTabCommand = new DelegateCommand<String>(ExecuteCreateTab);
            // The close commands are enabled only while more than one tab exists, so the interface
            // cannot close the last tab; CanExecute reads Tabs.Count, so every change to Tabs must
            // call RaiseCanExecuteChanged on all three.
            CloseTabCommand = new DelegateCommand<int?>(ExecuteCloseTab, x => Tabs.Count > 1);
            CloseAllButThisTabCommand = new DelegateCommand<int?>(ExecuteCloseAllButThisTab, x => Tabs.Count > 1);
            CloseAllTabsCommand = new DelegateCommand<Object>(ExecuteCloseAllTabs, x => Tabs.Count > 1);
            SettingsCommand = new DelegateCommand<Object>(x => new Settings { DataContext = new SettingsPresenter() }.ShowDialog(), x => !IsSearching);
            ContactCommand = new DelegateCommand<Object>(x => Process.Start("http://www.product-site.example/contact.aspx"));
            DonateCommand = new DelegateCommand<Object>(x => Process.Start("http://www.product-site.example/donate.aspx"));
            NewVersionCommand = new DelegateCommand<Object>(x => Process.Start("http://www.product-site.example/download.aspx"));
            AboutCommand = new DelegateCommand<Object>(x => { new About().ShowDialog(); }, x => !IsSearching);

            // Only Add notifications wire up handlers, so a publisher already in the collection
            // before this line runs is never hooked.
            Global.EventPublishers.CollectionChanged += EventPublishers_CollectionChanged;

            // Example: a last check 30 hours ago gives 30 > 24, so the time is stamped now and the
            // check runs on a thread-pool thread; stamping before the call means a failed check
            // still counts as the latest one.
            if (DateTime.Now.Subtract(Global.Configuration.LastUpdateCheck).TotalHours > 24)
            {
                Global.Configuration.LastUpdateCheck = DateTime.Now;
                new Action(CheckForUpdates).BeginInvoke(null, null);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sends the configured Id and the running assembly's product version; the reply callback
        /// stores the new version text and sets IsUpdateAvailable. Exceptions during setup are
        /// swallowed, and a failed reply aborts the channel instead of closing it.
        /// </summary>
        private void CheckForUpdates()
        {
            String version;
            try
            {
                version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
                WSR.ServicesSoapClient client = new WSR.ServicesSoapClient();
                client.BeginCheckUpdate(Global.Configuration.Id, version, asyncResult =>
                {
                    try
                    {
                        WSR.UpdateResult result = client.EndCheckUpdate(asyncResult);
                        client.Close();
                        if (result.UpdateAvailable)
                        {
                            _newVersionInfo = result.NewVersionInfo;
                            IsUpdateAvailable = true;
                        }
                    }
                    catch { client.Abort(); }
                }, null);
            }
            catch { }
        }

        /// <summary>
        /// A counter rather than a flag lets several tabs search at once: IsSearching stays true
        /// until every started search has been matched by a completion or a forced stop.
        /// </summary>
        private void IncSearchCount()
        {
            lock (_syncObj)
            {
                _searchCount++;
                IsSearching = true;
            }
        }

        private void DecSearchCount()
        {
            lock (_syncObj)
            {
                // The floor at zero stops a surplus completion or forced stop from going negative;
                // example: one search, then completion and forced stop gives 1, 0, 0, and
                // IsSearching false.
                if (_searchCount > 0)
                    _searchCount--;
                IsSearching = _searchCount > 0;
            }
        }

        #endregion

        #region Command handlers

        private void ExecuteCreateTab(String tab)
        {
            // Tab numbers come from a counter that only grows, so Index keeps identifying a tab
            // after others close; with tabs 1, 2 and 3 and tab 2 closed, the next tab is "Search
            // 4". The parameter is not used.
            _tabCount++;
            Tabs.Add(new TabInfo { Header = "Search " + _tabCount, Index = _tabCount });
            // SelectedIndex is a position in Tabs, not a TabInfo.Index value.
            SelectedIndex = Tabs.Count - 1; //select the new tab
            CloseTabCommand.RaiseCanExecuteChanged();
            CloseAllButThisTabCommand.RaiseCanExecuteChanged();
            CloseAllTabsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// tabIndex is a TabInfo.Index value, not a position; an Index that matches no tab throws,
        /// and SingleOrDefault also throws if two tabs share one.
        /// </summary>
        private void ExecuteCloseTab(int? tabIndex)
        {
            //the command parameter will be null when invoking from interface
            //close what is active
            TabInfo tabInfo = tabIndex != null ? Tabs.SingleOrDefault(ti => ti.Index == tabIndex) : Tabs[SelectedIndex];

            if (tabInfo != null)
            {
                Tabs.Remove(tabInfo);
                CloseTabCommand.RaiseCanExecuteChanged();
                CloseAllButThisTabCommand.RaiseCanExecuteChanged();
                CloseAllTabsCommand.RaiseCanExecuteChanged();

                //clean up the instance (it could be using a lot of memory)
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized);
            }
            else
                throw new Exception("Unable to find tab with tabIndex=" + tabIndex);
        }

        private void ExecuteCloseAllButThisTab(int? tabIndex)
        {
            // As in ExecuteCloseTab, a null tabIndex (from the interface) means the active tab.
            tabIndex = tabIndex ?? Tabs[SelectedIndex].Index;
            // Walks backwards because each close removes from Tabs; going forward would skip the
            // item that slides into the freed slot. Example: indices 1, 3, 4 keeping 3: i=2 closes
            // 4, i=1 keeps 3, i=0 closes 1.
            for (int i = Tabs.Count - 1; i >= 0; i--)
            {
                if (Tabs[i].Index != tabIndex)
                    ExecuteCloseTab(Tabs[i].Index);
            }
        }

        /// <summary>
        /// Closes every tab, the last one included, then creates a fresh tab, so the window ends
        /// with exactly one new tab. The parameter is not used.
        /// </summary>
        private void ExecuteCloseAllTabs(Object tab)
        {
            for (int i = Tabs.Count - 1; i >= 0; i--)
            {
                ExecuteCloseTab(Tabs[i].Index);
            }
            ExecuteCreateTab(String.Empty);
        }
        #endregion

        #region Events handling

        /// <summary>
        /// On Add the new publisher is read from the global list at NewStartingIndex; on Remove
        /// only the first of OldItems is unhooked.
        /// </summary>
        void EventPublishers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                IEventPublisher eventPublisher = Global.EventPublishers[e.NewStartingIndex];
                eventPublisher.OnGetIdentifier += currentPublisher_OnGetIdentifier;
                eventPublisher.OnInitializeSearch += currentPublisher_OnInitializeSearch;
                eventPublisher.OnSearchCompleted += currentPublisher_OnSearchCompleted;
                eventPublisher.OnHandleException += currentPublisher_OnHandleException;
                eventPublisher.OnStopSearch += currentPublisher_OnStopSearch;
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Count > 0)
            {
                IEventPublisher eventPublisher = (IEventPublisher)e.OldItems[0];
                eventPublisher.OnGetIdentifier -= currentPublisher_OnGetIdentifier;
                eventPublisher.OnInitializeSearch -= currentPublisher_OnInitializeSearch;
                eventPublisher.OnSearchCompleted -= currentPublisher_OnSearchCompleted;
                eventPublisher.OnHandleException -= currentPublisher_OnHandleException;
                eventPublisher.OnStopSearch -= currentPublisher_OnStopSearch;
            }
        }

        void currentPublisher_OnHandleException(object sender, UnhandledExceptionEventArgs e)
        {
            (Application.Current as App).HandleException(e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Tags the search with the selected tab's Index, so later start and completion events
        /// still find that tab after the selection moves.
        /// </summary>
        void currentPublisher_OnGetIdentifier(object sender, GetIdentifierEventArgs e)
        {
            e.Id = Tabs[SelectedIndex].Index;//set the current active tab
        }

        void currentPublisher_OnInitializeSearch(object sender, StartSearchEventArgs e)
        {
            TabInfo tabInfo = Tabs.SingleOrDefault(x => x.Index == e.Id);
            if (tabInfo != null)
            {
                // Shows the search text, or the folder when the text is empty or whitespace, and
                // puts a placeholder result on the tab while the search runs.
                tabInfo.Header = String.IsNullOrWhiteSpace(e.SearchString) ? e.SearchFolder : e.SearchString;
                tabInfo.SearchResult = "[...]";
            }
            // The count rises even when no tab matches the Id, keeping it paired with the
            // decrement on completion.
            IncSearchCount();
        }

        void currentPublisher_OnSearchCompleted(object sender, SearchCompletedEventArgs e)
        {
            TabInfo tabInfo = Tabs.SingleOrDefault(x => x.Index == e.Id);
            if (tabInfo != null)
            {
                // Shows the number of files found when only file names were searched, otherwise
                // the number of matches, e.g. "[12]".
                tabInfo.SearchResult =
                    String.Format("[{0}]", (e.OnlySearchedFiles ? e.FilesFound : e.MatchesFound));
            }
            DecSearchCount();
        }

        void currentPublisher_OnStopSearch(object sender, StopSearchEventArgs e)
        {
            // Only a forced stop lowers the search count here; an unforced one leaves it
            // unchanged.
            if (e.Forced)
            {
                DecSearchCount();
            }
        }

        #endregion

        #region Properties

        private int _tabCount;
        private int _searchCount;
        private String _newVersionInfo;
        private int _selectedIndex;
        private bool _isSearching;
        private bool _isUpdateAvailable;
        /// <summary>
        /// Guards _searchCount together with the IsSearching update, since search events arrive on
        /// worker threads.
        /// </summary>
        private object _syncObj = new object();

        public ObservableCollection<TabInfo> Tabs { get; private set; }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                // The equality check keeps an unchanged value from raising a property-change
                // notification.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    OnPropertyChanged("SelectedIndex");
                }
            }
        }

        public bool IsSearching
        {
            get { return _isSearching; }
            set
            {
                // IsSearching is set from inside the lock in IncSearchCount and DecSearchCount, so
                // this runs while the lock is held.
                if (_isSearching != value)
                {
                    _isSearching = value;
                    OnPropertyChanged("IsSearching");
                    // Search events arrive on worker threads; the menus are told on the UI thread.
                    _dispatcher.BeginInvoke(new Action(() =>
                    {
                        SettingsCommand.RaiseCanExecuteChanged();
                        AboutCommand.RaiseCanExecuteChanged();
                    }));
                }
            }
        }

        public bool IsUpdateAvailable
        {
            get
            {
                return _isUpdateAvailable;
            }
            set
            {
                if (_isUpdateAvailable != value)
                {
                    _isUpdateAvailable = value;
                    OnPropertyChanged("IsUpdateAvailable");
                }
            }
        }

        #endregion

        #region Commands

        public DelegateCommand<String> CreateTabCommand { get; private set; }

        public DelegateCommand<int?> CloseTabCommand { get; private set; }

        public DelegateCommand<int?> CloseAllButThisTabCommand { get; private set; }

        public DelegateCommand<Object> CloseAllTabsCommand { get; private set; }

        public DelegateCommand<Object> SettingsCommand { get; private set; }

        public DelegateCommand<Object> ContactCommand { get; private set; }

        public DelegateCommand<Object> DonateCommand { get; private set; }

        public DelegateCommand<Object> AboutCommand { get; private set; }

        public DelegateCommand<Object> NewVersionCommand { get; private set; }

        #endregion
    }
}
