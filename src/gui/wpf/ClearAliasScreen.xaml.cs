/*
 * Runs clearDiagramElements on one diagram in the EA repository. The constructor fills the header
 * and description from the menu value it receives. The run handler then calls clearDiagramElements
 * on a background task through the sorting helper. Result text is routed by prefix: messages
 * starting with "Error" go to txtError and all others to txtDescription. _tokenSource and
 * _isThreadRunning link the run handler, its worker and the cancel path, which requests
 * cancellation and closes the hosting Window.
 */
using sytazo.app;
using sytazo.common;
using sytazo.tools.gui;
using sytazo.tools.hotkey;
using sytazo.tools.links;
using sytazo.tools.logger;
using sytazo.tools.messages;
using EA;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace sytazo.gui.wpf
{
    /// <summary>
    /// Interaction logic for ClearAliasScreen.xaml
    /// </summary>
    public partial class ClearAliasScreen : UserControl
    {

        private ScreenStatusViewModel DataContext
        {
            get => (ScreenStatusViewModel) base.DataContext;
        }

        // tools 
        private LinksManager _linksManager = new LinksManager();

        // EA context
        private Repository _repo = null;
        private Package _parentPkg = null;
        private Diagram _diag = null;

        // features data / actions
        private SytaZoFeaturesMenu _menu;
        private SytaZoDiagram _sytaZoDiag = new SytaZoDiagram();

        private IUIMessageManager _messageManager = null;

        private CancellationTokenSource _tokenSource = null;
        private bool _isThreadRunning = false;

        /// <summary>
        /// The caller supplies the menu value, which sets the header menu, the Uid and both the
        /// notification and confirmation messages.
        /// </summary>
        public ClearAliasScreen(Repository repo, Diagram diag, SytaZoFeaturesMenu menu)
        {
            _repo = repo;
            _diag = diag;
            _menu = menu;

            InitializeComponent();

            clearAlias_screenHeader.screenMenu = _menu;

            clearAlias_screenHeader.screenTitle.Text = "Clear elements Alias values";
            clearAlias_screenHeader.Uid = _menu.ToString().ToLower();

            _parentPkg = _repo.GetPackageByID(_diag.PackageID);

            _messageManager = new UIMessageManager(_repo);

            // GUI content
            txtDescription.Text = _messageManager.getNotificationMessage(_diag, _menu);
            txtSelected.Text = "Selected diagram: [" + _diag.Name + "] under package [" + _parentPkg.Name + "]";

            // additional
            clearAlias_screenHeader.headerDock.Width = 580;
            clearAlias_screenHeader.statusStack.Width = 460;
            clearAlias_screenHeader.titleStack.Width = 459;

            clearAlias_screenHeader.btnHelp.Margin = new Thickness(210, 5, 0, 0);
            clearAlias_screenHeader.lblStatusReady.Margin = new Thickness(305, 5, 0, 0);
            clearAlias_screenHeader.lblStatusBusy.Margin = new Thickness(305, 5, 0, 0);

            clearAlias_screenHeader.UpdateLayout();

            DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Records on the hosting Window's Name whether a run was in progress ("cancel") or not
        /// (empty) before closing. The screen closes only if WindowLock reports a window open.
        /// </summary>
        private void BtCancel_Click(object sender, RoutedEventArgs e)
        {
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click *************************************");
            btnCancel.IsEnabled = false;

            if (_isThreadRunning)
            {
                (this.Parent as Window).Name = "cancel";
            } else
            {
                (this.Parent as Window).Name = "";
            }

            LoggerManager.Instance.DebugWriteLn("BtCancel_Click: window name = " + (this.Parent as Window).Name);

            if (WindowLock.GetInstance().IsWindowOpened)
            {
                CloseScreen();
            }
        }

        private void CloseScreen()
        {
            LoggerManager.Instance.DebugWriteLn("CloseScreen");
            // Cancellation is requested only during a run; the window is closed either way.
            if (_isThreadRunning && _tokenSource != null)
            {
                LoggerManager.Instance.DebugWriteLn("CloseScreen: release lock & close token cancelled --");
                _tokenSource?.Cancel();
            }
            (this.Parent as Window)?.Close();
        }


        /// <summary>
        /// Starts RunProcess on the thread pool with a fresh token, shows the outcome, hides
        /// btnSave and renames the cancel button to CLOSE.
        /// </summary>
        private async void BtRun_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Window)?.Activate();

            LoggerManager.Instance.DebugWriteLn("BtRun_Click");

            clearAlias_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Hidden;
            btnSave.IsEnabled = false;

            // just wait briefly before calling long parsing operation
            await Task.Run(() =>
            {
                for (int i = 0; i <= 1; i++)
                {
                    LoggerManager.Instance.DebugWriteLn(i.ToString());
                }
            });
            _tokenSource = new CancellationTokenSource();
            CancellationToken ct = _tokenSource.Token;

            _isThreadRunning = true;

            LoggerManager.Instance.DebugWriteLn("Calling RunProcess...");
            string msg = "";
            try
            {
                // msg is assigned on the worker and read only after this await completes. Stopping
                // mid-run depends on clearDiagramElements observing ct.
                await Task.Run(() => msg = RunProcess(ct), ct);
            }
            catch (OperationCanceledException oce)
            {
                LoggerManager.Instance.WriteException(oce);
                // Because this text starts with "Error", it is shown in txtError below.
                msg = "Error: Process CANCELLED during the execution. Some elements may have been updated.";
            }
            catch (Exception ex)
            {
                LoggerManager.Instance.WriteException(ex);
                msg = "Error: " + ex.Message;
                _isThreadRunning = false;
            } finally
            {
                _tokenSource.Dispose();
            }

            if (msg != "")
            {
                // Any message starting with "Error" goes to txtError, which keeps the description
                // text intact.
                if (msg.StartsWith("Error"))
                {
                    txtError.Text = msg;
                } else
                {
                    txtDescription.Text = msg;
                }
            }

            btnSave.Visibility = Visibility.Hidden;
            btnCancel.Content = "CLOSE";

            clearAlias_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        private string RunProcess(CancellationToken ct)
        {
            string msg = "";
            // A false return is reported as the same-package error. The false flag and the
            // cancellation token are passed straight through.
            if (!_sytaZoDiag.getDiagramSorting().clearDiagramElements(_repo, _diag, false, ct))
            {
                msg = "Error: all elements must be in the same package."
                        + Environment.NewLine
                        + "Enable Ignore or Update external elements in the Generate Alias settings if needed.";
            }
            else
            {
                msg = _messageManager.getConfirmationMessage(_diag, _menu);
            }

            // Reached only on a normal return; an exception from clearDiagramElements skips it.
            _isThreadRunning = false;
            return msg;
        }
    }
}
