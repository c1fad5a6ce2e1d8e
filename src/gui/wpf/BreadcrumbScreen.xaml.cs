/*
 * Runs the breadcrumb trail feature for one diagram in the EA repository. The constructor loads
 * the saved parameters and shows a notification and a settings summary. The settings button
 * switches between that read-only summary and checkbox editing. The run handler saves the diagram
 * and generates the trail on a background task. The four checkbox flags go from the parameters
 * manager into the checkboxes, back into EA on save, and are read again by RunProcess at run time.
 * _tokenSource and _isThreadRunning are shared by the run handler, its worker and the cancel path,
 * which cancels the token and closes the hosting Window.
 */
using EA;

using sytazo.app;
using sytazo.common;
using sytazo.tools.gui;
using sytazo.tools.hotkey;
using sytazo.tools.links;
using sytazo.tools.logger;
using sytazo.tools.messages;
using sytazo.tools.msgbox;
using sytazo.tools.parameters;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace sytazo.gui.wpf
{
    /// <summary>
    /// Interaction logic for BreadcrumbScreen.xaml
    /// </summary>
    public partial class BreadcrumbScreen : UserControl
    {
        /// <summary>
        /// Typed view of the control's DataContext. A ScreenStatusViewModel must already be
        /// assigned, because the last line of the constructor reads Status from it.
        /// </summary>
        private ScreenStatusViewModel DataContext
        {
            get => (ScreenStatusViewModel)base.DataContext;
        }

        // tools 
        private LinksManager _linksManager = new LinksManager();

        // EA context
        private Repository _repo = null;
        /// <summary>
        /// Owning package of _diag, looked up once in the constructor and used only for the
        /// selection caption.
        /// </summary>
        private Package _parentPkg = null;
        private Diagram _diag = null;

        // features data / actions
        private SytaZoFeaturesMenu _menu = SytaZoFeaturesMenu.BREADCRUMB;
        /// <summary>
        /// RunProcess gets the breadcrumb generator from this object.
        /// </summary>
        private SytaZoDiagram _sytaZoDiag = new SytaZoDiagram();

        /// <summary>
        /// Snapshot loaded in the constructor. The settings and run paths each fetch their own
        /// fresh copy from _sytaZoParamsManager instead of reading this field.
        /// </summary>
        private SytazoParameters _sytaZoParams = null;
        private ISytaZoParametersManager _sytaZoParamsManager = null;

        private IUIMessageManager _messageManager = null;

        /// <summary>
        /// Created for each run in BtRun_Click and disposed when that run ends. CloseScreen cancels
        /// it only while _isThreadRunning is true.
        /// </summary>
        private CancellationTokenSource _tokenSource = null;
        /// <summary>
        /// Set on the UI thread just before the worker starts. It is cleared either by RunProcess
        /// on the worker when generation returns or by the general catch in BtRun_Click. The cancel
        /// path reads it to tell whether a run is in progress.
        /// </summary>
        private bool _isThreadRunning = false;

        public BreadcrumbScreen(Repository repo, Diagram diag)
        {
            _repo = repo;
            _diag = diag;

            // Must run before any named XAML element below is touched.
            InitializeComponent();

            breadcrumb_screenHeader.screenMenu = _menu;
            breadcrumb_screenHeader.Uid = _menu.ToString().ToLower();
            breadcrumb_screenHeader.screenTitle.Text = "Diagram Breadcrumb Trail";

            _sytaZoParamsManager = new SytaZoParametersManager(_repo);
            _sytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

            _messageManager = new UIMessageManager(_repo);

            // The screen starts in summary mode, and the checkbox panel stays hidden until Edit
            // Settings is pressed.
            BreadcrumbSettings.Visibility = Visibility.Hidden;
            _parentPkg = _repo.GetPackageByID(_diag.PackageID);

            // GUI content
            txtDescription.Text = _messageManager.getNotificationMessage(_diag, _menu);

            txtSelected.Text = "Selected diagram: [" + _diag.Name + "] under package [" + _parentPkg.Name + "]";
            txtSettingsList.Text = _sytaZoParamsManager.renderSettings(_menu);

            btnSave.IsEnabled = true;

            // additional
            txtDescription.Margin = new Thickness(+0, -10, +0, +0);

            // These fixed widths and margins place the help button and the Ready/Busy labels for
            // this screen, and UpdateLayout applies them at once.
            breadcrumb_screenHeader.headerDock.Width = 580;
            breadcrumb_screenHeader.statusStack.Width = 460;
            breadcrumb_screenHeader.titleStack.Width = 459;

            breadcrumb_screenHeader.btnHelp.Margin = new Thickness(200, 5, 0, 0);
            breadcrumb_screenHeader.lblStatusReady.Margin = new Thickness(305, 5, 0, 0);
            breadcrumb_screenHeader.lblStatusBusy.Margin = new Thickness(305, 5, 0, 0);

            breadcrumb_screenHeader.UpdateLayout();

            // Shows the Ready state once construction is done. BtRun_Click hides it on the header
            // while a run is in progress.
            DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Disables itself against a second press. It then records on the hosting Window's Name
        /// whether a run was in progress ("cancel") or not (empty). The screen closes only if
        /// WindowLock reports a window open.
        /// </summary>
        private void BtCancel_Click(object sender, RoutedEventArgs e)
        {
            btnCancel.IsEnabled = false;
            if (_isThreadRunning)
            {
                (this.Parent as Window).Name = "cancel";
            }
            else
            {
                (this.Parent as Window).Name = "";
            }

            if (WindowLock.GetInstance().IsWindowOpened)
            {
                CloseScreen();
            }
        }

        private void CloseScreen()
        {
            LoggerManager.Instance.DebugWriteLn("CloseScreen");
            // Cancellation is requested only during a run, but the window is closed either way.
            // The null-conditional call skips the close when the control's parent is not a Window.
            if (_isThreadRunning && _tokenSource != null)
            { 
                LoggerManager.Instance.DebugWriteLn("CloseScreen: release lock & close token cancelled --");
                _tokenSource?.Cancel();
            }
            (this.Parent as Window)?.Close();
        }

        /// <summary>
        /// The button caption doubles as the mode flag: "Edit Settings" means summary mode and
        /// "Save Settings" means edit mode. Any other caption does nothing. btnSave is disabled
        /// while editing.
        /// </summary>
        private void BtSettings_Click(object sender, RoutedEventArgs e)
        {
            if (btnSettings.Content.ToString() == "Edit Settings")
            {
                txtSettingsList.Text = "";
                UpdateEditSettings();

                btnSettings.Content = "Save Settings";
                BreadcrumbSettings.Visibility = Visibility.Visible;
                btnCancelSettings.Visibility = Visibility.Visible;
                txtSettingsList.Visibility = Visibility.Hidden;
                btnSave.IsEnabled = false;
            }
            else if (btnSettings.Content.ToString() == "Save Settings")
            {
                // Saving comes before rendering because SaveSettings hides stackSettings, and
                // UpdateCurrentSettings shows it again only if the new summary is non-empty.
                SaveSettings();
                UpdateCurrentSettings();

                btnSettings.Content = "Edit Settings";
                BreadcrumbSettings.Visibility = Visibility.Hidden;
                btnCancelSettings.Visibility = Visibility.Hidden;
                txtSettingsList.Visibility = Visibility.Visible;
                btnSave.IsEnabled = true;
            }
        }

        private void BtCancelSettings_Click(object sender, RoutedEventArgs e)
        {
            // recalls the current settings to avoid ui display from impacting to EA model
            btnSettings.Content = "Edit Settings";

            txtSettingsList.Visibility = Visibility.Visible;
            BreadcrumbSettings.Visibility = Visibility.Hidden;
            btnCancelSettings.Visibility = Visibility.Hidden;

            // No checkbox state is written back here, so edits made in the panel are dropped and
            // the summary is rendered from stored settings.
            UpdateCurrentSettings();
            btnSave.IsEnabled = true;
        }

        /// <summary>
        /// Only sets the checkboxes; nothing is stored until Save Settings is pressed. Select None
        /// below works the same way.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            BCrumb_ChkBox_Composite.IsChecked = true;
            BCrumb_ChkBox_Packages.IsChecked = true;
            BCrumb_ChkBox_Hyperlinks.IsChecked = true;
            BCrumb_ChkBox_NavCells.IsChecked = true;
        }

        private void btnSelectNone_Click(object sender, RoutedEventArgs e)
        {
            BCrumb_ChkBox_Composite.IsChecked = false;
            BCrumb_ChkBox_Packages.IsChecked = false;
            BCrumb_ChkBox_Hyperlinks.IsChecked = false;
            BCrumb_ChkBox_NavCells.IsChecked = false;
        }

        /// <summary>
        /// Saves the diagram and starts RunProcess on the thread pool with a fresh token. It then
        /// shows the result or failure text in txtDescription, hides btnSave and renames the cancel
        /// button to CLOSE.
        /// </summary>
        private async void BtRun_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Window)?.Activate();

            LoggerManager.Instance.DebugWriteLn("BtRun_Click");

            breadcrumb_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Hidden;
            btnSave.IsEnabled = false;
            btnSettings.IsEnabled = false;

            // save current diagram change (if any)
            _repo.SaveDiagram(_diag.DiagramID);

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
                // The lambda assigns msg on the worker, and it is read only after this await
                // completes. Passing ct to Task.Run only stops a task that has not started yet.
                // Stopping mid-run depends on the generator observing ct, which surfaces as
                // OperationCanceledException.
                await Task.Run(() => msg = RunProcess(ct), ct);
            }
            catch (OperationCanceledException oce)
            {
                LoggerManager.Instance.WriteException(oce);
                msg = "Process CANCELLED during the execution. Some links may have been generated.";
            }
            catch (Exception ex)
            {
                LoggerManager.Instance.WriteException(ex);
                msg = "Error: " + ex.Message;
                _isThreadRunning = false;
            } finally
            {
                // Disposed after every outcome; the next run creates a new source.
                _tokenSource.Dispose();
            }

            txtDescription.Margin = new Thickness(+0, -20, +0, +0);
            // An empty result leaves the constructor's notification text in place.
            if (msg != "")
            {
                txtDescription.Text = msg;
            }

            btnSave.Visibility = Visibility.Hidden;
            btnCancel.Content = "CLOSE";

            breadcrumb_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs on a worker thread. It reads the parameters again so the four flags match the last
        /// saved settings, not the snapshot from construction.
        /// </summary>
        private string RunProcess(CancellationToken ct)
        {

            SytazoParameters sytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

            string info = _sytaZoDiag.getBreadCrumb().generateBreadcrumbTrail(_repo, _diag,
                sytaZoParams.BCrumbParams.IsCompositeElementsEnabled,
                sytaZoParams.BCrumbParams.IsPackagesEnabled,
                sytaZoParams.BCrumbParams.IsHyperlinksEnabled,
                sytaZoParams.BCrumbParams.IsNavCellsEnabled,
                ct
            );

            // Caps the shown text near 320 characters while keeping the 44-character closing hint.
            // A 400-character result containing the hint leaves temp at 356, so its first 320
            // characters are kept, followed by "...", a newline and the hint. A 350-character
            // result with the hint gives temp 306, so info comes back unchanged with the hint
            // still in it. Replace removes every occurrence of the hint.
            if (info.Length > 320)
            {
                const string suffix = "Hyperlinks can be moved, renamed or deleted.";

                string temp = info.Replace(suffix, "");
                if (temp.Length > 320)
                {
                    info = temp.Remove(320, (temp.Length - 320)) + "..." + Environment.NewLine + suffix;
                }
            }

            // Reached only on a normal return; an exception from the generator skips it.
            _isThreadRunning = false;
            return info;
        }

        /// <summary>
        /// Selection-change handler that only re-renders the settings summary.
        /// </summary>
        private void UpdateSettings(object sender, SelectionChangedEventArgs e)
        {
            UpdateCurrentSettings();
        }

        /// <summary>
        /// Copies the four stored breadcrumb flags into their checkboxes, so editing starts from
        /// the saved values.
        /// </summary>
        private void UpdateEditSettings()
        {
            SytazoParameters sytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

            // breadcrumb menu
            if (sytaZoParams.BCrumbParams.IsCompositeElementsEnabled)
            {
                BCrumb_ChkBox_Composite.IsChecked = true;
            }
            else
            {
                BCrumb_ChkBox_Composite.IsChecked = false;
            }

            if (sytaZoParams.BCrumbParams.IsPackagesEnabled)
            {
                BCrumb_ChkBox_Packages.IsChecked = true;
            }
            else
            {
                BCrumb_ChkBox_Packages.IsChecked = false;
            }

            if (sytaZoParams.BCrumbParams.IsHyperlinksEnabled)
            {
                BCrumb_ChkBox_Hyperlinks.IsChecked = true;
            }
            else
            {
                BCrumb_ChkBox_Hyperlinks.IsChecked = false;
            }

            if (sytaZoParams.BCrumbParams.IsNavCellsEnabled)
            {
                BCrumb_ChkBox_NavCells.IsChecked = true;
            }
            else
            {
                BCrumb_ChkBox_NavCells.IsChecked = false;
            }
        }

        /// <summary>
        /// Writes each checkbox into a freshly fetched parameter object and stores it through
        /// SaveToEA. A failed save is logged and shown in a message box instead of thrown, so the
        /// caller still leaves edit mode.
        /// </summary>
        private void SaveSettings()
        {
            SytazoParameters sytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

            // breadcrumb menu
            if ((bool)BCrumb_ChkBox_Composite.IsChecked)
            {
                sytaZoParams.BCrumbParams.IsCompositeElementsEnabled = true;
            }
            else
            {
                sytaZoParams.BCrumbParams.IsCompositeElementsEnabled = false;
            }

            if ((bool)BCrumb_ChkBox_Packages.IsChecked)
            {
                sytaZoParams.BCrumbParams.IsPackagesEnabled = true;
            }
            else
            {
                sytaZoParams.BCrumbParams.IsPackagesEnabled = false;
            }

            if ((bool)BCrumb_ChkBox_Hyperlinks.IsChecked)
            {
                sytaZoParams.BCrumbParams.IsHyperlinksEnabled = true;
            }
            else
            {
                sytaZoParams.BCrumbParams.IsHyperlinksEnabled = false;
            }

            if ((bool)BCrumb_ChkBox_NavCells.IsChecked)
            {
                sytaZoParams.BCrumbParams.IsNavCellsEnabled = true;
            }
            else
            {
                sytaZoParams.BCrumbParams.IsNavCellsEnabled = false;
            }

            // save settings
            try
            {
                _sytaZoParamsManager.SaveToEA(sytaZoParams);
            }
            catch (Exception exc)
            {
                LoggerManager.Instance.WriteException(exc);
                MsgBox.Instance.showExceptionMsgBox(exc);
            }
            // Hidden in every case; UpdateCurrentSettings then decides whether to show it again.
            stackSettings.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The summary panel is shown only when renderSettings returns text for this feature.
        /// </summary>
        private void UpdateCurrentSettings()
        {
            txtSettingsList.Text = _sytaZoParamsManager.renderSettings(_menu);
            if (txtSettingsList.Text.Length == 0)
            {
                stackSettings.Visibility = Visibility.Hidden;
            }
            else
            {
                stackSettings.Visibility = Visibility.Visible;
            }
        }
    }
}
