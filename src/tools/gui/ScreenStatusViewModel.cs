/*
 * Gives a screen a bindable Status whose ReadyVisibility a running process can change.
 * ScreenStatus raises PropertyChanged on each set, even when the value is the same, so a bound WPF
 * view always refreshes.
 */
using System.ComponentModel;
using System.Windows;

namespace sytazo.tools.gui
{
    /// <summary>
    /// Data context of the screens: the Ready/Busy status shown while a process runs
    /// </summary>
    public class ScreenStatusViewModel
    {
        public ScreenStatusViewModel()
        {
            Status = new ScreenStatus();
        }

        public ScreenStatus Status { get; }
    }

    public class ScreenStatus : INotifyPropertyChanged
    {
        private Visibility _readyVisibility = Visibility.Visible;

        public event PropertyChangedEventHandler PropertyChanged;

        public Visibility ReadyVisibility
        {
            get { return _readyVisibility; }
            set
            {
                _readyVisibility = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReadyVisibility)));
            }
        }
    }
}
