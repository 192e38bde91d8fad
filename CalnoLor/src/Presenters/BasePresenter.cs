using System.ComponentModel;
using System.Windows.Threading;

namespace CalnoLor.Presenters
{
    /// <summary>
    /// Base of the presenters and of the bindable types: raises PropertyChanged, and keeps the
    /// Dispatcher of the thread that created it (the UI thread) for work queued from worker
    /// threads.
    /// </summary>
    public abstract class BasePresenter : INotifyPropertyChanged
    {
        protected readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
