/*
 * Exercises a ready/busy status display inside a WPF user control. The constructor sizes and
 * labels an embedded screen header. A button click hides the ready indicator on both this
 * control's view model and the header's own view model while a background loop logs numbers, then
 * shows it again. The cancel button closes the hosting window only when the shared WindowLock
 * reports an open window, and it clears that flag first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using sytazo.gui.wpfCommonParts;
using sytazo.tools.gui;
using sytazo.common;
using sytazo.tools.hotkey;
using sytazo.tools.links;
using sytazo.tools.logger;
using EA;
using System.Windows.Controls.Primitives;
using System.Threading.Tasks;

namespace sytazo.gui.wpf
{
    /// <summary>
    /// Interaction logic for ReadyBusyTestScreen.xaml
    /// </summary>
    public partial class ReadyBusyTestScreen : UserControl
    {
        private EA.Repository _repo;
        private LinksManager _linksManager = new LinksManager();
        /// <summary>
        /// Hides the base property with a cast, so any data context that is not a
        /// ScreenStatusViewModel throws here.
        /// </summary>
        private ScreenStatusViewModel DataContext => (ScreenStatusViewModel)base.DataContext;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="repo">The EA repository</param>
        public ReadyBusyTestScreen(EA.Repository repo)
        {
            _repo = repo;

            // Required to initialize variables
            InitializeComponent();

            busyReady_screenHeader.screenMenu = SytaZoFeaturesMenu.VISIBLE_RELATIONS;
            busyReady_screenHeader.Uid = "readybusy";
            busyReady_screenHeader.screenTitle.Text = "Ready Busy tests";
            busyReady_screenHeader.headerDock.Width = 770;
            busyReady_screenHeader.statusStack.Width = 650;
            busyReady_screenHeader.titleStack.Width = 550;
            busyReady_screenHeader.btnHelp.Visibility = Visibility.Hidden;
            busyReady_screenHeader.lblStatusReady.Margin = new Thickness(350, 5, 0, 0);
            busyReady_screenHeader.lblStatusBusy.Margin = new Thickness(520, 5, 0, 0);
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            // The header keeps its own data context, so both view models must be updated for the
            // two indicators to agree.
            DataContext.Status.ReadyVisibility = Visibility.Hidden;
            busyReady_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Hidden;
            // The loop runs 21 times (0 to 20) with 50 ms sleeps, about 1.05 s, on a pool thread
            // so the UI stays responsive.
            await Task.Run(() =>
                {
                    LoggerManager.Instance.DebugWriteLn("Start");
                    for (int i = 0; i <= 20; i++)
                    {
                        LoggerManager.Instance.DebugWriteLn(i.ToString());
                        System.Threading.Thread.Sleep(50);
                    }
                    LoggerManager.Instance.DebugWriteLn("End");
                });
            // After the await, the handler resumes on the UI thread, so the view model can be
            // updated directly.
            DataContext.Status.ReadyVisibility = Visibility.Visible;
            busyReady_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        private void BtCancel_Click(object sender, RoutedEventArgs e)
        {
            // When no window is recorded as open, the click does nothing.
            if (WindowLock.GetInstance().IsWindowOpened)
            {
                CloseScreen();
            }
        }

        /// <summary>
        /// Close the window and release the lock
        /// </summary>
        private void CloseScreen()
        {
            LoggerManager.Instance.DebugWriteLn("CloseScreen: release lock & close window");
            // The lock is released even when the parent is not a Window and nothing gets closed.
            WindowLock.GetInstance().IsWindowOpened = false;
            
            if (this.Parent is Window parentWindow)
            {
                parentWindow.Close();
                return;
            }
        }
    }
}
