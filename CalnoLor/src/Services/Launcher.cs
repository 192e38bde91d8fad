/*
 * Exposed to COM, Launch queues the opening of a tab for the given folder on the application's
 * dispatcher at Loaded priority and returns without waiting. The queued work calls CreateTab on
 * the main window, restores the window if it is minimized and brings it to the front.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using CalnoLor.Controls;
using CalnoLor.Views;
using System.Windows.Threading;

namespace CalnoLor.Services
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("35C91A7F-9844-48DC-90C6-B17416672858")]
    [ComVisible(true)]
    public class Launcher : ILauncher
    {
        public void Launch(string folder)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action<string>(x =>
                {
                    MainWindow window = (MainWindow)Application.Current.MainWindow;
                    window.CreateTab(x);

                    // bring the window to the front
                    if (window.WindowState == WindowState.Minimized)
                    {
                        window.WindowState = WindowState.Normal;
                    }
                    window.Activate();
                }), DispatcherPriority.Loaded, folder);
        }
    }
}
