/*
 * Shows the running assembly's name and version in the About window.
 */
using System.Reflection;
using System.Windows;

namespace CalnoLor.Dialogs
{
    /// <summary>
    /// Shows the program's name and version.
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            // Must come first, so the named text blocks exist before they are filled.
            InitializeComponent();
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            txtProduct.Text = name.Name;
            txtVersion.Text = "Version " + name.Version;
        }
    }
}
