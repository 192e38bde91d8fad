using System.Windows;
using CalnoLor.Presenters;

namespace CalnoLor.Dialogs
{
    /// <summary>
    /// Edits the settings of a SettingsPresenter; only OK writes them into the configuration.
    /// </summary>
    public partial class Settings : Window
    {
        public Settings()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            ((SettingsPresenter)DataContext).Save();
            DialogResult = true;
        }
    }
}
