/*
 * Code-behind for the status bar view that only loads its XAML; SearchView sets a
 * StatusBarPresenter as its DataContext.
 */
namespace CalnoLor.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for StatusBarView.xaml
    /// </summary>
    public partial class StatusBarView : UserControl
    {
        #region public methods

        public StatusBarView()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
