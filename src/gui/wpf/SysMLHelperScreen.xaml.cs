/*
 * Shows a WPF panel that rewrites or clears SysML part stereotypes in the model repository for one
 * selected diagram, element or package, depending on the menu value. Each selection constructor
 * chains to the shared constructor, which builds the title and description from the menu and
 * mapping; the constructor's own body then records the target and the package that holds it.
 * BtRun_Click runs RunProcess on a worker task with a cancellation token and shows the
 * confirmation text it returns. BtCancel_Click and CloseScreen cancel that token if a run is
 * active and close the host window, using _isThreadRunning and _tokenSource as the state shared
 * with the run path.
 */
using EA;
using sytazo.app;
using sytazo.common;
using sytazo.tools.hotkey;
using sytazo.tools.gui;
using sytazo.tools.logger;
using sytazo.tools.messages;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace sytazo.gui.wpf
{
    public partial class SysMLHelperScreen : UserControl
    {
        private Repository _repo;
        /// <summary>
        /// Each public selection constructor sets exactly one of _elt, _pkg and _diag; RunProcess
        /// checks them in element, package, diagram order to pick its target.
        /// </summary>
        private Element _elt = null;
        private Package _pkg = null;
        /// <summary>
        /// Package holding the selection, looked up by ID; in the shown code it is only used for
        /// the text in txtSelected.
        /// </summary>
        private Package _parentPkg = null;
        private Diagram _diag = null;
        private SytaZoFeaturesMenu _menu;
        private IUIMessageManager _messageManager;
        /// <summary>
        /// Keyed by SysML block name; each value's Stereotype is shown in the description. The
        /// constructors without a mapping pass an empty dictionary, so it is never null here.
        /// </summary>
        private Dictionary<string, Element> _sysmlMapping = null;
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Set at the start of a run and cleared when RunProcess returns or a non-cancel error is
        /// caught; the cancel and close paths read it to decide whether to signal the token.
        /// </summary>
        private bool _isThreadRunning = false;

        /// <summary>
        /// Hides the inherited DataContext with a typed view; the cast throws if the XAML assigns
        /// any type other than ScreenStatusViewModel.
        /// </summary>
        private ScreenStatusViewModel DataContext { get { return (ScreenStatusViewModel) base.DataContext; } }

        public SysMLHelperScreen(Repository repo, Diagram diag, SytaZoFeaturesMenu menu, Dictionary<string,Element> sysmlMapping)
        : this(repo,menu,sysmlMapping)
        {
            _diag = diag;
            _pkg = null;
            _elt = null;
            // A diagram carries the ID of its own package, so that package is treated as the
            // parent.
            _parentPkg = _repo.GetPackageByID(_diag.PackageID);

            // The chained constructor has already run InitializeComponent, so txtSelected exists
            // here and the selection text is appended to whatever it already holds.
            txtSelected.Text += "Selected diagram: [" + _diag.Name + "]";
        }

        public SysMLHelperScreen(Repository repo, Element elt, SytaZoFeaturesMenu menu, Dictionary<string,Element> sysmlMapping)
        : this(repo,menu,sysmlMapping)
        {
            _diag = null;
            _pkg = null;
            _elt = elt;
            _parentPkg = _repo.GetPackageByID(_elt.PackageID);
            
            txtSelected.Text += "Selected element: [" + _elt.Name + "] under package [" + _parentPkg.Name + "]";
        }

        public SysMLHelperScreen(Repository repo, Package pkg, SytaZoFeaturesMenu menu, Dictionary<string,Element> sysmlMapping)
        : this(repo,menu,sysmlMapping)
        {
            _diag = null;
            _pkg = pkg;
            _elt = null;
            // For a package, the parent is looked up through ParentID, one level above the
            // selected package itself.
            _parentPkg = _repo.GetPackageByID(_pkg.ParentID);

            txtSelected.Text += "Selected package: [" + _pkg.Name + "] under package [" + _parentPkg.Name + "]";
        }

        /// <summary>
        /// Same as the mapped diagram constructor but with an empty mapping, so the IBD sync
        /// description shows EMPTY.
        /// </summary>
        public SysMLHelperScreen(Repository repo, Diagram diag, SytaZoFeaturesMenu menu)
        : this(repo,menu,new Dictionary<string, Element>())
        {
            _diag = diag;
            _pkg = null;
            _elt = null;
            _parentPkg = _repo.GetPackageByID(_diag.PackageID);

            txtSelected.Text += "Selected diagram: [" + _diag.Name + "] under package [" + _parentPkg.Name + "]";
        }
		
		private sytazo.tools.links.LinksManager _linksManager = new sytazo.tools.links.LinksManager();

        public SysMLHelperScreen(Repository repo, Element elt, SytaZoFeaturesMenu menu)
        : this(repo, menu, new Dictionary<string, Element>())
        {
            _diag = null;
            _pkg = null;
            _elt = elt;
            _parentPkg = _repo.GetPackageByID(_elt.PackageID);

            txtSelected.Text += "Selected element: [" + _elt.Name + "] under package [" + _parentPkg.Name + "]";
        }

        public SysMLHelperScreen(Repository repo, Package pkg, SytaZoFeaturesMenu menu)
        : this(repo,menu,new Dictionary<string, Element>())
        {
            _diag = null;
            _pkg = pkg;
            _elt = null;
            _parentPkg = _repo.GetPackageByID(_pkg.ParentID);

            txtSelected.Text += "Selected package: [" + _pkg.Name + "] under package [" + _parentPkg.Name + "]";
        }

        /// <summary>
        /// Shared setup that every selection constructor chains to. It runs before the caller's
        /// body, so no target is set yet and the text depends only on the menu and mapping.
        /// </summary>
        public SysMLHelperScreen(Repository repo, SytaZoFeaturesMenu menu, Dictionary<string,Element> sysmlMapping)
        {
            // Left margin for btnHelp: 130 by default, 110 for the IBD sync menu.
            int helpButtonLeft = 130;

            _repo = repo;
            _menu = menu;
            _sysmlMapping = sysmlMapping;

            LoggerManager.Instance.DebugWriteLn("SysMLHelperScreen repo & menu & mapping init"); 

            InitializeComponent();
            
            this._messageManager = new UIMessageManager(this._repo);

            sysmlHelper_screenHeader.screenMenu = this._menu;
            // The header's Uid is the menu value's name in lower case.
            sysmlHelper_screenHeader.Uid = this._menu.ToString().ToLower();
            string screenTitle = "SysML Helper";
            string screenDesc = "";

            // Any menu value other than the two handled here leaves the base title and an empty
            // description.
            if (this._menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC)
            {
                helpButtonLeft = 110;
                screenTitle += ": Parts Stereotypes Update";
                screenDesc = "The SysML parts stereotypes will be updated according to the current mapping:"
                        + Environment.NewLine + Environment.NewLine;

                // For a mapping of "A" to an element whose Stereotype is "P", the loop adds the
                // line SysML Block [A] <-> Part [P]. An empty mapping adds EMPTY instead.
                if(_sysmlMapping.Count>0)
                {
                    foreach(string sysmlBlock in _sysmlMapping.Keys)
                    {
                        screenDesc += "SysML Block [" + sysmlBlock + "]";
                        screenDesc += " <-> Part [" + _sysmlMapping[sysmlBlock].Stereotype + "]" + Environment.NewLine;
                    }
                }
                else
                {
                    screenDesc += "EMPTY";
                }
            }
            else if (this._menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR)
            {
                screenTitle += ": Clear Parts Stereotypes";
                screenDesc = "The SysML parts stereotypes will be cleared.";
            }

            sysmlHelper_screenHeader.screenTitle.Text = screenTitle;
            txtDescription.Text = screenDesc + Environment.NewLine + " Click OK to proceed.";

            sysmlHelper_screenHeader.headerDock.Width = 580;
            sysmlHelper_screenHeader.statusStack.Width = 460;
            sysmlHelper_screenHeader.titleStack.Width = 459;
            sysmlHelper_screenHeader.btnHelp.Margin = new Thickness(helpButtonLeft, 5, 0, 0);
            sysmlHelper_screenHeader.lblStatusReady.Margin = new Thickness(320, 5, 0, 0);
            sysmlHelper_screenHeader.lblStatusBusy.Margin = new Thickness(320, 5, 0, 0);

            sysmlHelper_screenHeader.UpdateLayout();

            // The ready indicator is shown last, after layout, and stays visible until BtRun_Click
            // hides it.
            DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        private void BtCancel_Click(object sender, RoutedEventArgs e)
        {
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click *************************************");
			
            // Disabled at once so a second click cannot run the cancel and close steps again.
            btnCancel.IsEnabled = false;
            
            // The host window's Name records whether a run was active when the user cancelled:
            // "cancel" if so, empty otherwise.
            if (_isThreadRunning)
            { 
                ((Window)this.Parent).Name = "cancel";
            }
            else
            {
                ((Window)this.Parent).Name = "";
            }
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click: window name = " + ((Window)this.Parent).Name);
            // The window is closed only while WindowLock reports it as open.
            if(WindowLock.GetInstance().IsWindowOpened)
            {
                this.CloseScreen();
            }
        }

        //
        // CloseScreen()
        //
        private void CloseScreen()
        {                
            LoggerManager.Instance.DebugWriteLn("CloseScreen");

            // Cancelling only requests a stop. The worker observes it through the token passed to
            // Task.Run and to the helper calls.
            if (_isThreadRunning && _tokenSource != null)
            {
                LoggerManager.Instance.DebugWriteLn("CloseScreen: release lock & close token cancelled --");
                _tokenSource?.Cancel();
            }

            ((Window)this.Parent)?.Close();
        }

        //
        // BtRun_Click()
        //
        private async void BtRun_Click(object sender, RoutedEventArgs e)
        {
            ((Window)this.Parent)?.Activate();

            LoggerManager.Instance.DebugWriteLn("BtRun_Click");

            // Hidden while working, and shown again at the end of this method whether the run
            // succeeded, failed or was cancelled.
            sysmlHelper_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Hidden;
			
            await Task.Run(() =>
            {
                for (int i=0;i<=1;i++)
                {
                    LoggerManager.Instance.DebugWriteLn(i.ToString());
                }
            });
            
            // Save is disabled before the worker starts so the same screen cannot start a second
            // run.
            btnSave.IsEnabled = false;

            LoggerManager.Instance.DebugWriteLn("Calling RunProcess...");
            
            string msg = "";
            // A fresh source is created for each run and disposed in the finally block below once
            // the worker has finished.
            _tokenSource = new CancellationTokenSource();
            CancellationToken ct = _tokenSource.Token;

            _isThreadRunning = true;
            
            try
            {
                // RunProcess runs off the UI thread. Passing ct to Task.Run also cancels the task
                // if the token is signalled before it starts.
                msg = await Task.Run(() =>
                {
                    return msg = RunProcess(ct);
                }, ct);
            }
            catch (OperationCanceledException ex)
            {
                // On cancellation the error line is shown and msg is emptied, so the description
                // keeps its previous text.
                LoggerManager.Instance.WriteException(ex);
                txtError.Text = "Process CANCELLED during the execution.";
                msg = "";
                txtError.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                // Any other failure shows its message; msg is still empty, so the description is
                // also left unchanged.
                LoggerManager.Instance.WriteException(ex);
                txtError.Text = "Error: " + ex.Message;
                txtError.Visibility = Visibility.Visible;
                _isThreadRunning = false;
            }
            finally
            {
                _tokenSource.Dispose();
            }

            // Only a non-empty confirmation replaces the description.
            if (msg != "")
            {
                txtDescription.Text = msg;
            }
            
            // Whatever the outcome, the run button is hidden and Cancel becomes CLOSE, so the
            // screen cannot run again.
            btnSave.Visibility = Visibility.Hidden;
            btnCancel.Content = "CLOSE";

            sysmlHelper_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        //
        // RunProcess()
        //
        private string RunProcess(CancellationToken ct)
        {
            // Runs on the worker thread. It calls the matching helper's update or clear on the
            // target, passing the token, and then gets the confirmation text. A menu value that
            // matches neither branch still yields a confirmation.
            string reportMsg = "";
            if (_elt != null)
            {
                SytaZoElement sytaZoElement = new sytazo.app.SytaZoElement();
                if (this._menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC)
                {
                    sytaZoElement.updateSysMLstereotypes(this._repo, _elt, _sysmlMapping, ct);
                }
                else if (this._menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR)
                {
                    sytaZoElement.clearPartStereotypes(this._repo, _elt, ct);
                }
                sytaZoElement = null;
                reportMsg = _messageManager.getConfirmationMessage(_elt, _menu);
            }
            else if (_pkg != null)
            {
                SytaZoPackage sytaZoPackage = new sytazo.app.SytaZoPackage();
                if (this._menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC)
                {
                    sytaZoPackage.updateSysMLstereotypes(this._repo, _pkg, _sysmlMapping, ct);
                }
                else if (this._menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR)
                {
                    sytaZoPackage.clearPartStereotypes(this._repo,_pkg, ct);
                }
                sytaZoPackage = null;
                reportMsg = _messageManager.getConfirmationMessage(_pkg, _menu);
            }
            else if (_diag != null)
            {
                SytaZoDiagram sytaZoDiagram = new sytazo.app.SytaZoDiagram();
                if (this._menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC)
                {
                    sytaZoDiagram.updateSysMLstereotypes(this._repo, _diag, _sysmlMapping, ct);
                }
                else if (this._menu == SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR)
                {
                    sytaZoDiagram.clearPartStereotypes(this._repo, _diag, ct);
                }
                sytaZoDiagram = null;
                reportMsg = _messageManager.getConfirmationMessage(_diag, _menu);
            }
            // Reached only on success; an exception from a helper skips this line and leaves the
            // flag to the caller's catch blocks.
            _isThreadRunning = false;
            return reportMsg; 
        }
    }
}
