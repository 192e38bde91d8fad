using System.Windows;

namespace CalnoLor.Dialogs
{
    /// <summary>
    /// Interaction logic for RegExTester.xaml
    /// </summary>
    public partial class RegExTester : Window
    {
        /// <summary>
        /// Loads the window from RegExTester.xaml.
        /// </summary>
        public RegExTester()
        {
            InitializeComponent();
        }
    }
}
