/*
 * Builds one self-contained search tab: its own EventPublisher, registered in
 * Global.EventPublishers, and a Controller around it that also offers the shared configuration.
 * Five presenters are created from that controller and set as DataContext of this view and its
 * child views, so they communicate only through this tab's publisher. Dispose stops any running
 * search, detaches the views, disposes the child presenters and the controller, and unregisters
 * the publisher. The remaining handlers resize the two main grid rows and move focus between panes
 * with Ctrl+1, Ctrl+2 and Ctrl+3.
 */
namespace CalnoLor.Views
{
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Input;
    using CalnoLor.Presenters;
    using VelteNor.Controller;
    using VelteNor.Common.Interfaces;
    using VelteNor.Common.Types;
    using VelteNor.Model.Interfaces;

    /// <summary>
    /// Interaction logic for SearchView.xaml
    /// </summary>
    public partial class SearchView : UserControl
    {
        #region member fields

        private IEventPublisher _eventPublisher;
        private IController _controller;
        private SearchViewPresenter _searchViewPresenter;
        private SearchOptionsPresenter _searchOptionsPresenter;
        private SearchResultsPresenter _searchResultsPresenter;
        private FilePreviewPresenter _filePreviewPresenter;
        private StatusBarPresenter _statusBarPresenter;

        #endregion

        #region public methods

        public SearchView()
        {
            this.InitializeComponent();

            // Create the controller.
            _eventPublisher = new EventPublisher();
            Global.EventPublishers.Add(_eventPublisher);
            _controller = new Controller(_eventPublisher);
            // Services are registered before any presenter exists, since presenter constructors
            // look them up, as FilePreviewPresenter does with IEventPublisher.
            _controller.AddService<IConfiguration>(Global.Configuration);

            // Create the main presentor and assign it to this view.
            _searchViewPresenter = new SearchViewPresenter(_controller);
            this.DataContext = _searchViewPresenter;

            // Create the search options presenter and assign it to the search options view.
            _searchOptionsPresenter = new SearchOptionsPresenter(_controller);
            this.searchOptionsView.DataContext = _searchOptionsPresenter;

            // Create the search results presenter and assign it to the search results view.
            _searchResultsPresenter = new SearchResultsPresenter(_controller);
            this.searchResultsView.DataContext = _searchResultsPresenter;

            // Create the file preview presenter and assign it to the file preview view.
            _filePreviewPresenter = new FilePreviewPresenter(_controller);
            this.filePreviewView.DataContext = _filePreviewPresenter;

            // Create the status bar presenter and assign it to the status bar view.
            _statusBarPresenter = new StatusBarPresenter(_controller);
            this.statusBarView.DataContext = _statusBarPresenter;
        }

        public void Dispose()
        {
            _eventPublisher.StopSearch(true);

            // Unsubscribe from events.
            this.searchOptionsView.DataContext = null;
            this.searchResultsView.DataContext = null;
            this.filePreviewView.DataContext = null;
            this.statusBarView.DataContext = null;
            this.DataContext = null;

            _searchOptionsPresenter.Dispose();
            _searchResultsPresenter.Dispose();
            _filePreviewPresenter.Dispose();
            _statusBarPresenter.Dispose();

            // The publisher is unregistered only after the presenters have detached their handlers
            // from it.
            Global.EventPublishers.Remove(_eventPublisher);
            _eventPublisher = null;
            _controller.Dispose();
        }

        #endregion

        #region private methods event handles
        
        private void SplitterDown_Click(object sender, RoutedEventArgs e)
        {
            // Rows 1 and 3 share the star space: 1* against 0* gives all of it to row 1.
            // SplitterUp reverses this, and SplitterCenter splits it equally.
            this.mainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
            this.mainGrid.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Star);
        }

        private void SplitterUp_Click(object sender, RoutedEventArgs e)
        {
            this.mainGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);
            this.mainGrid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
        }

        private void SplitterCenter_Click(object sender, RoutedEventArgs e)
        {
            this.mainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
            this.mainGrid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // The equality test means Ctrl alone, so Ctrl+Shift+1 does not match; only the top-row
            // digit keys count, not the numeric keypad.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                switch (e.Key)
                {
                    case Key.D1:
                        this.searchOptionsView.Focus();
                        e.Handled = true;
                        break;
                    case Key.D2:
                        // Focus goes to named inner controls of the results and preview views
                        // rather than to the views themselves.
                        this.searchResultsView.tview.Focus();
                        e.Handled = true;
                        break;
                    case Key.D3:
                        this.filePreviewView.txtEditor.Focus();
                        e.Handled = true;
                        break;
                }
            }
        }

        #endregion
    }
}
