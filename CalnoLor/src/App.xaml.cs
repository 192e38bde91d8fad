/*
 * Runs the application as a single instance. The first process takes a named mutex, shows the
 * splash screen, starts a background named-pipe server and runs the WPF app. Any later process
 * instead connects to that pipe, sends its first command-line argument and exits, and the first
 * process then opens a new tab for that argument on the UI thread. Unhandled exceptions from the
 * dispatcher and from the app domain both go to HandleException, which appends diagnostics to a
 * log file, shows one error dialog and shuts down. The configuration is saved on exit.
 */
namespace CalnoLor
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Pipes;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region fields

        /// <summary>
        /// Held in a static field so the mutex stays referenced, and so owned, for the life of the
        /// first process; a later process opening the same name gets isCreatedNew false.
        /// </summary>
        private static Mutex _mutex;
        /// <summary>
        /// Set by the first HandleException call so later exceptions do not show another dialog.
        /// </summary>
        private bool _isErrorDisplayed;

        #endregion

        #region methods

        [System.STAThreadAttribute()]
        public static void Main()
        {
            // initiallyOwned is true, so isCreatedNew tells whether this process created the mutex
            // and is therefore the first instance.
            _mutex = new Mutex(true, "VelteNorSingleton", out isCreatedNew);
            if (isCreatedNew)
            {
                SplashScreen splash = new SplashScreen("images/splash.png");
                splash.Show(true);
                // The pipe server runs on a background thread so it does not keep the process
                // alive after the app shuts down.
                new Thread(new ThreadStart(StartNamedPipeServer)) { IsBackground = true }.Start();
                CalnoLor.App app = new CalnoLor.App();
                app.InitializeComponent();
                app.Run();
            }
            else
            {
                // A later instance hands its argument to the first one instead of starting its own
                // UI. Connect has no timeout, so it waits until the first instance's server is
                // listening.
                using (var pipeClient = new NamedPipeClientStream(".", "VelteNorPipe", PipeDirection.Out))
                {
                    pipeClient.Connect();
                    string[] args = System.Environment.GetCommandLineArgs();
                    // With no argument nothing is written; the server then reads zero bytes and
                    // still opens a tab with an empty path and brings the window forward.
                    if (args.Length > 1)
                    {
                        // Encoded as UTF-16 to match the Encoding.Unicode.GetString call on the
                        // server side.
                        byte[] data = Encoding.Unicode.GetBytes(args[1]);
                        pipeClient.Write(data, 0, data.Length);
                        pipeClient.Flush();
                    }
                }
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Both handlers funnel into HandleException: the dispatcher one for UI-thread
            // exceptions, the app-domain one for exceptions on other threads, such as the pipe
            // server thread.
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.App_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        /// <summary>
        /// Receives the out result of the Mutex constructor in Main.
        /// </summary>
        private static bool isCreatedNew = false;

        /// <summary>
        /// Serves one client per loop iteration: a new server stream is created, waits for a
        /// connection, is read once, and is disposed at the end of the using block before the next
        /// one is created.
        /// </summary>
        private static void StartNamedPipeServer()
        {
            byte[] recBuff = new byte[65535];
            while (true)
            {
                using (var pipeServer = new NamedPipeServerStream("VelteNorPipe", PipeDirection.In))
                {
                    string searchPath = string.Empty;
                    recBuff.Initialize();
                    pipeServer.WaitForConnection();
                    try
                    {
                        // A single Read is taken as the whole message, up to the 65535-byte
                        // buffer.
                        int length = pipeServer.Read(recBuff, 0, recBuff.Length);
                        if (length > 0)
                        {
                            searchPath = Encoding.Unicode.GetString(recBuff, 0, length);
                            // Quotes are stripped from both ends, so for example "C:\Data" becomes
                            // C:\Data.
                            searchPath = searchPath.Trim('\"');
                        }
                    }
                    catch (IOException)
                    {
                    }

                    // Work touching the window must run on the UI thread, so it is queued to the
                    // dispatcher with the path passed as the argument. If the read threw an
                    // IOException, searchPath is still empty here and the tab is still created.
                    Current.Dispatcher.BeginInvoke((Action<string>)(x =>
                        {
                            CalnoLor.MainWindow win = (CalnoLor.MainWindow)Current.MainWindow;
                            win.CreateTab(x);

                            // A minimized window is set back to Normal before Activate brings it
                            // to the foreground.
                            if (win.WindowState == WindowState.Minimized)
                            {
                                win.WindowState = WindowState.Normal;
                            }

                            win.Activate();
                        }),
                        DispatcherPriority.Loaded,
                        searchPath);
                }
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            // Global.Configuration holds the window state and bounds written by MainWindow's
            // Closing handler.
            Global.Configuration.Save();
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed object, so the as cast yields null for a non-Exception
            // object; HandleException then reports the generic "Unhandled Exception" text.
            this.HandleException(e.ExceptionObject as Exception);
        }

        void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking it handled stops WPF's default crash handling; HandleException then shows
            // its own dialog and shuts down.
            e.Handled = true;
            this.HandleException(e.Exception);
        }

        public void HandleException(Exception ex)
        {
            // We need to prevent multiple dialog boxes being displayed.
            if (!_isErrorDisplayed)
            {
                _isErrorDisplayed = true;

                string message = "An exception has occured in the application and needs to shutdown.\n\nException details:\n";
                if (ex != null)
                {
                    message += ex.Message;
                }
                else
                {
                    message += "Unhandled Exception";
                }

                bool successLog = false;
                // The log goes under the all-users application data folder, in a VelteNor
                // subfolder.
                string logPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    @"VelteNor\Exception.txt");
                // Any failure here, such as a missing VelteNor folder or no write access, is
                // swallowed; successLog stays false and the dialog leaves out the log path.
                try
                {
                    // Opened in append mode, so each failure is added after earlier entries, which
                    // are separated by the asterisk line.
                    using (StreamWriter sw = new StreamWriter(logPath, true))
                    {
                        sw.WriteLine("App Version    : {0}", FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion);
                        sw.WriteLine("OS Version     : {0}", Environment.OSVersion.ToString());
                        sw.WriteLine("64 Bit OS      : {0}", Environment.Is64BitOperatingSystem.ToString());
                        sw.WriteLine("Runtime Version: {0}", Environment.Version.ToString());
                        sw.WriteLine("Processor Name : {0}", this.GetProcessorName());
                        sw.WriteLine("Processor Count: {0}", Environment.ProcessorCount.ToString());
                        sw.WriteLine("Working set    : {0}", Environment.WorkingSet.ToString());
                        sw.WriteLine("Current Dir    : {0}", Environment.CurrentDirectory);
                        sw.WriteLine("DateTime       : {0}", DateTime.Now.ToString());
                        sw.WriteLine("");

                        sw.WriteLine(ex.ToString());
                        sw.WriteLine("");
                        sw.WriteLine("*********************************************************************************");
                        sw.WriteLine("");
                        sw.Close();
                    }
                    successLog = true;
                }
                catch
                {
                }

                if (successLog)
                {
                    message = message + "\n\nThe error has been logged to: " + logPath;
                }

                // Send is the highest dispatcher priority, so the dialog is shown ahead of other
                // queued work. Shutdown(-1) sets the process exit code to -1. Invoke waits for the
                // dialog, as the runtime ends the process once another thread's handler returns.
                this.Dispatcher.Invoke(
                    new Action(
                        () =>
                            {
                                MessageBox.Show(message, "Exception", MessageBoxButton.OK, MessageBoxImage.Error);
                                this.Shutdown(-1);
                            }),
                    System.Windows.Threading.DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// Reads the name of the first processor from the registry; a missing key or value gives
        /// null, which is returned as an empty string.
        /// </summary>
        private string GetProcessorName()
        {
            object regObj = Registry.GetValue(@"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString", null);
            if (regObj == null)
            {
                return string.Empty;
            }
            return (string)regObj;
        }

        #endregion
    }
}
