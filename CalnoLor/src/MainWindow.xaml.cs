/*
 * Hosts the tabbed main window. At construction it reads the folder from the command line, sets a
 * MainWindowPresenter as DataContext, opens the first tab and restores the saved placement from
 * Global.Configuration; on Closing it writes the placement back, which App saves on exit.
 * CreateTab is also what App's pipe server calls, on the UI thread, to open tabs for later
 * instances. Mouse handlers let the window be dragged and maximized by double-click, and glass is
 * extended into the frame once the window handle exists.
 */
namespace CalnoLor
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using VelteNor.Controller;
    using VelteNor.Model.Types;
    using CalnoLor.Presenters;
    using CalnoLor.UIHelpers;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region fields

        private MainWindowPresenter mainPresenter;

        #endregion

        #region methods

        public MainWindow()
        {
            this.InitializeComponent();
            // Initialize runs before the handlers below are attached; it creates the presenter
            // that CreateTab needs.
            this.Initialize();

            this.SourceInitialized += new EventHandler(this.MainWindow_SourceInitialized);
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.MainWindow_MouseLeftButtonDown);
            this.MouseDoubleClick += new MouseButtonEventHandler(this.MainWindow_MouseDoubleClick);
        }

        private void MainWindow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the window be dragged by pressing anywhere a child element does not handle the
            // press.
            this.DragMove();
        }

        private void MainWindow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click whose source sits directly under mainWindow toggles the state,
            // so double-clicks inside child content do nothing; a minimized window falls to the
            // else branch and becomes Normal.
            if (e.OriginalSource != null &&
                e.OriginalSource is Visual &&
                VisualTreeHelper.GetParent(e.OriginalSource as DependencyObject) == this.mainWindow)
            {
                if (this.WindowState == System.Windows.WindowState.Normal)
                {
                    this.WindowState = System.Windows.WindowState.Maximized;
                }
                else
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                }
            }
        }

        /// <summary>
        /// Runs once the Win32 handle exists, which the glass call needs. A major version below 6
        /// means a Windows release before Vista; there, and when ExtendGlassFrame returns false, a
        /// plain background is used instead.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            if (Environment.OSVersion.Version.Major < 6)
            {
                this.mainWindow.Background = Brushes.DarkGray;
            }
            else
            {

                if (!GlassHelper.ExtendGlassFrame(this, new Thickness(1, 27, 1, 1)))
                {
                    this.mainWindow.Background = SystemColors.GradientActiveCaptionBrush;
                }
            }
        }

        private void Initialize()
        {
            String searchPath = null;
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1)
            {
                searchPath = args[1];
                // A quoted path ending in a backslash, typed as "C:\Data\", arrives as C:\Data"
                // because the backslash escapes the closing quote; this turns it back into
                // C:\Data\.
                if (searchPath.EndsWith("\""))
                {
                    searchPath = searchPath.TrimEnd('\"') + "\\";
                }
            }

            this.mainPresenter = new MainWindowPresenter();
            this.DataContext = this.mainPresenter;

            // searchPath is null when no argument was given.
            this.CreateTab(searchPath);

            if (Global.Configuration.WindowState == VelteNor.Model.Types.WindowState.Maximized)
            {
                this.WindowState = System.Windows.WindowState.Maximized;
            }
            else
            {
                this.Left = Global.Configuration.Left;
                this.Top = Global.Configuration.Top;
                this.Height = Global.Configuration.Height;
                this.Width = Global.Configuration.Width;

                // Only the top-left corner is checked against the primary screen: a Left of -50,
                // or of 3000 on a 1920-wide screen, becomes 0, while width and height are kept as
                // stored.
                if (this.Left < 0 || this.Left > SystemParameters.PrimaryScreenWidth)
                {
                    this.Left = 0;
                }

                if (this.Top < 0 || this.Top > SystemParameters.PrimaryScreenHeight)
                {
                    this.Top = 0;
                }

            }
        }

        /// <summary>
        /// The folder is handed over through the shared Global.CmdArgsSearchPath, not through the
        /// command parameter, which is null, so it must be set before Execute.
        /// </summary>
        public void CreateTab(string folder)
        {
            Global.CmdArgsSearchPath = folder;
            this.mainPresenter.CreateTabCommand.Execute(null);
        }

        private void InfoButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handling the preview press also stops the bubbling MouseLeftButtonDown, so clicking
            // this button does not start DragMove.
            e.Handled = true;
            ContextMenu contextMenu = (ContextMenu)this.Resources["mnuOptions"];
            contextMenu.PlacementTarget = this;
            contextMenu.IsOpen = true;
        }

        private void MenuItem_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
        }

        private void mainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // When maximized only the state is stored, so the last Normal bounds already in the
            // configuration are kept for restoring.
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                Global.Configuration.WindowState = VelteNor.Model.Types.WindowState.Maximized;
            }
            else
            {
                Global.Configuration.WindowState = VelteNor.Model.Types.WindowState.Normal;
                Global.Configuration.Left = this.Left;
                Global.Configuration.Top = this.Top;
                Global.Configuration.Height = this.Height;
                Global.Configuration.Width = this.Width;
            }
        }

        #endregion
     
    }
}
