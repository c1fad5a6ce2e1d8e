/*
 * A WPF user control shows a repository package and its nested sub-packages as a tick-box tree,
 * then runs one sorting or clear-order operation on each ticked package in turn. The constructor
 * sets up the screen for the menu it was opened with, builds the tree and renders the current
 * settings. Tick-box clicks and the select-all and select-none buttons keep `_selectedPkgItems` up
 * to date, and that list decides whether the run button is enabled. `BtRun_Click` first resolves
 * `_menuChoice` from the drop-down. It then runs `RunProcess` for each selected package on a
 * background task, all sharing one cancellation token, and can afterwards refresh each package's
 * view. The settings button uses its own caption as an edit/save state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Threading;
using sytazo.app;
using sytazo.common;
using sytazo.tools.msgbox;
using sytazo.tools.parameters;
using sytazo.tools.links;
using sytazo.tools.messages;
using sytazo.tools.gui;
using sytazo.tools.logger;
using sytazo.tools.hotkey;
using EA;

namespace sytazo.gui.wpf
{
    public partial class PackageTreeModelSorting : System.Windows.Controls.UserControl
    {
        private ScreenStatusViewModel DataContext => (ScreenStatusViewModel)base.DataContext;

        private EA.Repository _repo;
        private EA.Package _pkg;
        private EA.Package _parentPkg;
        private SytaZoFeaturesMenu _menu;
        /// <summary>
        /// The concrete operation `RunProcess` switches on. It equals `_menu` except when `_menu`
        /// is SORT_BY and the drop-down has a recognised key, in which case `UpdateMenuChoice`
        /// narrows it (for example to SORT_NAME).
        /// </summary>
        private SytaZoFeaturesMenu _menuChoice;
        private SytazoParameters _sytaZoParams;
        private ISytaZoParametersManager _sytaZoParamsManager;
        private LinksManager _linksManager = new LinksManager();
        private IUIMessageManager _messageManager;
        private EAType _activeObjectType;
        /// <summary>
        /// Tree node for `_pkg` itself at level 0; select, expand and collapse all start from here.
        /// </summary>
        private WPFTreeViewItem _rootDiagNode;

        /// <summary>
        /// Used both for lock checks while building the tree and, through `getPackageSorting`, for
        /// the sorting work itself.
        /// </summary>
        private SytaZoPackage _ps;

        /// <summary>
        /// A new one is created for every run in `BtRun_Click`. `CloseScreen` cancels it and the
        /// end of a completed run disposes it; it stays null until the first run.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// Packages are processed in the order they were added here. The `Contains` checks before
        /// every `Add` keep entries unique. A parent and its child can both be present, and each is
        /// then processed on its own.
        /// </summary>
        private List<WPFTreeViewItem> _selectedPkgItems = new List<WPFTreeViewItem>();
        /// <summary>
        /// True while `BtRun_Click` is processing or reloading. `BtCancel_Click` and `CloseScreen`
        /// read it to decide whether to signal cancellation.
        /// </summary>
        private bool _isThreadRunning = false;

        // messages
        private const string _done = " (DONE)";
        /// <summary>
        /// Status suffixes are appended to node text. Later steps find a node's state with
        /// `EndsWith` on these exact strings, so changing one changes that detection.
        /// </summary>
        private const string _updated = " (PROCESSED)";
        private const string _skipped = " (SKIPPED)";
        private const string _cancelled = " (CANCELLED)";
        /// <summary>
        /// Added to locked package titles in `PopulateTreeNode`. `SelectAllNodes` and the refresh
        /// loop recognise locked nodes only by this text suffix.
        /// </summary>
        private const string _locked = " (Locked)";

        public PackageTreeModelSorting(Repository repo, Package pkg, SytaZoFeaturesMenu menu)
        {
            _repo = repo;
            _menu = menu;
            _menuChoice = _menu;
            _pkg = pkg;
            _activeObjectType = EAType.Package;
            _parentPkg = _pkg.ParentID > 0 ? _repo.GetPackageByID(_pkg.ParentID) : null;

            // Must run before any named XAML control is touched below, because those fields are
            // only assigned by it.
            InitializeComponent();

            _ps = new SytaZoPackage();
            this.modelSortingTree_screenHeader.screenMenu = _menu;

            _sytaZoParamsManager = new SytaZoParametersManager(_repo);
            // Loaded once for the initial view. `UpdateEditSettings` and `SaveSettings` each fetch
            // a fresh copy instead of using this field.
            _sytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

            _messageManager = new UIMessageManager(_repo);

            this.txtDescription.Text = GetTreePackageDescriptionMessage();

            // For example, package "Req" under "Model" gives "Current package: [Req] under package
            // [Model]".
            this.txtSelected.Text = "Current package: [" + _pkg.Name + "]" + (_parentPkg != null ? " under package [" + _parentPkg.Name + "]" : "");

            int ready_left = 310;
            int help_left = 300;

            // Both settings panels stay hidden until Edit Settings is pressed;
            // `UpdateEditSettings` then shows the one that matches the menu.
            EltSortBySettings.Visibility = System.Windows.Visibility.Collapsed;
            DiagSortBySettings.Visibility = System.Windows.Visibility.Collapsed;

            LoggerManager.Instance.DebugWriteLn("menu = " + menu.ToString());

            //configure the screen based on the menu
            if ((_menu == SytaZoFeaturesMenu.SORT_DIAGRAMS) || (_menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER))
            {
                this.UpdateFormState(true);
                ComboOptionTitle.Visibility = System.Windows.Visibility.Collapsed;
                ComboOptionList.Visibility = System.Windows.Visibility.Collapsed;

                if (_menu == SytaZoFeaturesMenu.SORT_DIAGRAMS)
                {
                    this.modelSortingTree_screenHeader.screenTitle.Text = "Sort Diagrams";
                }
                else if (_menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
                {
                    this.modelSortingTree_screenHeader.screenTitle.Text = "Sort Elements: Apply the Default Order";
                    help_left = 115;
                    // In clear-order mode the settings block is hidden, and a negative left margin
                    // pulls the refresh option into the space it leaves.
                    this.stackSettings.Visibility = System.Windows.Visibility.Collapsed;
                    this.StackRefreshBrowser.Margin = new Thickness(-155, -3, 10, 0);
                }
            }
            else
            {
                this.modelSortingTree_screenHeader.screenTitle.Text = "Sort Elements";
                // Disabled until a sort key is picked. `UpdateCurrentSettings` re-enables the tree
                // when the drop-down has a non-empty value.
                UpdateFormState(false);
                txtSettingsList.Text = _sytaZoParamsManager.renderSettings(_menu);
                if (txtSettingsList.Text.Length == 0) this.stackSettings.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Ticked by default, so a run normally ends by reloading each processed package's
            // view.
            this.ChkBox_RefreshBrowser.IsChecked = true;
            // Set to the lower-cased menu name; `UpdateCurrentSettings` later replaces it with the
            // chosen sort key's name.
            modelSortingTree_screenHeader.Uid = _menu.ToString().ToLower();
            modelSortingTree_screenHeader.headerDock.Width = 570;
            modelSortingTree_screenHeader.statusStack.Width = 460;
            modelSortingTree_screenHeader.titleStack.Width = 459;

            modelSortingTree_screenHeader.btnHelp.Margin = new Thickness(help_left, 5, 0, 0);
            modelSortingTree_screenHeader.Margin = new Thickness(0, 5, 0, 0);
            modelSortingTree_screenHeader.lblStatusReady.Margin = new Thickness(ready_left, 5, 0, 0);
            modelSortingTree_screenHeader.lblStatusBusy.Margin = new Thickness(ready_left, 5, 0, 0);
            modelSortingTree_screenHeader.UpdateLayout();

            // The tree is built before the settings refresh. `UpdateCurrentSettings` may call
            // `updateBtnSave` and `UpdateFormState(true)`, which act on the selection list and on
            // the tree.
            this.InitializeAndPopulateTreeNode();
            this.UpdateCurrentSettings();

            // Nothing is selected yet. `updateBtnSave` enables this button once
            // `_selectedPkgItems` holds at least one node.
            this.btnSave.IsEnabled = false;
            this.DataContext.Status.ReadyVisibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Rewords the single-package notification for several packages. `Replace` leaves the text
        /// unchanged when the phrase is absent. For example, "...within the package " becomes
        /// "...within the selected packages ".
        /// </summary>
        private string GetTreePackageDescriptionMessage()
        {
            string mess = "";
            if (this._menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
            {
                // The message is built from `_menuChoice`, so it follows the sort key currently
                // chosen, not only the menu.
                mess = this._messageManager.getNotificationMessage(this._pkg, this._menuChoice).Replace("of the elements", "of the elements within the selected packages ");
            }
            else
            {
                mess = this._messageManager.getNotificationMessage(this._pkg, this._menuChoice).Replace("within the package ", "within the selected packages ");
            }

            return mess;
        }

        /// <summary>
        /// Switches the tree and its four helper buttons together. The run button, drop-down and
        /// settings controls are handled separately by the callers.
        /// </summary>
        private void UpdateFormState(bool bIsEnabled)
        {
            this.btnSelectAll.IsEnabled = bIsEnabled;
            this.btnSelectNone.IsEnabled = bIsEnabled;
            this.btnExpandAll.IsEnabled = bIsEnabled;
            this.btnCollapseAll.IsEnabled = bIsEnabled;
            this.TreeVisible.IsEnabled = bIsEnabled;
        }

        /// <summary>
        /// The root node represents the opened package itself. Its sub-packages are added below it
        /// only when the package is neither a model root nor locked.
        /// </summary>
        private void InitializeAndPopulateTreeNode()
        {
            _rootDiagNode = new WPFTreeViewItem(this);
            _rootDiagNode.PopulateNode("root", "TreeItem", "", _pkg.PackageGUID, _pkg.PackageID, _pkg.Name, 0, false);

            // A model root or a locked package gets a root node with no children and a disabled
            // tree. The root is still added below, so the screen shows it.
            if (_pkg.IsModel || (_ps.checkPackageLocks(_repo, _pkg, true, false) != LockedTypes.NoLock))
            {
                UpdateFormState(false);
            }
            else
            {
                this.PopulateTreeNode(_pkg, _rootDiagNode, 0);
            }

            this.TreeVisible.Items.Add(_rootDiagNode);
            // Only the root's tick box is wired here; `PopulateTreeNode` wires each unlocked child
            // as it is created.
            _rootDiagNode.CBox.Click += new RoutedEventHandler(cBox_Clicked);
            _rootDiagNode.ExpandAll(false);
        }

        /// <summary>
        /// Depth-first and recursive: one node per sub-package, with `level` rising by one for each
        /// nesting step. Each node is attached to its parent only after its own subtree is built.
        /// </summary>
        private void PopulateTreeNode(Package parentPkg, WPFTreeViewItem parentPkgNode, int level)
        {
            foreach (Package subPkg in parentPkg.Packages)
            {
                string nodeTitle = subPkg.Name;
                bool bIsLocked = false;
                // A locked package gets the locked suffix, is disabled and has no click handler.
                // Clicking therefore never adds it to `_selectedPkgItems`, but its sub-packages
                // are still built below it.
                if (_ps.checkPackageLocks(_repo, subPkg, true, false) != LockedTypes.NoLock)
                {
                    bIsLocked = true;
                    nodeTitle += _locked;
                }

                WPFTreeViewItem subPkgNode = new WPFTreeViewItem(this, parentPkgNode);
                subPkgNode.PopulateNode("", "TreeItem", "", subPkg.PackageGUID, subPkg.PackageID, nodeTitle, level, false);

                if (bIsLocked)
                {
                    subPkgNode.IsEnabled = false;
                }
                else
                {
                    subPkgNode.CBox.Click += new RoutedEventHandler(cBox_Clicked);
                }

                // Recursion happens only when sub-packages exist; otherwise the node is flagged as
                // a leaf.
                if (subPkg.Packages.Count > 0)
                {
                    PopulateTreeNode(subPkg, subPkgNode, level + 1);
                }
                else
                {
                    subPkgNode.IsLeafNode = true;
                }

                parentPkgNode.Items.Add(subPkgNode);
            }
        }

        /// <summary>
        /// Renames the hosting window to "cancel" while a run is active and to an empty name
        /// otherwise. This cast assumes the control is a Window's direct content.
        /// </summary>
        private void BtCancel_Click(object sender, RoutedEventArgs e)
        {
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click *************************************");
            // Disabled immediately so a second click cannot repeat the close while this one runs.
            this.btnCancel.IsEnabled = false;

            if (this._isThreadRunning)
            {
                (this.Parent as Window).Name = "cancel";
            }
            else
            {
                (this.Parent as Window).Name = "";
            }
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click: window name = " + (this.Parent as Window).Name);

            // The screen is closed only while `WindowLock` reports a window open; otherwise the
            // button simply stays disabled.
            if (WindowLock.GetInstance().IsWindowOpened)
            {
                CloseScreen();
            }
        }

        /// <summary>
        /// Cancels the shared token only while a run is active, then closes the window in every
        /// case. The awaiting `BtRun_Click` sees the cancellation as an
        /// `OperationCanceledException` and marks the current node cancelled.
        /// </summary>
        private void CloseScreen()
        {
            LoggerManager.Instance.DebugWriteLn("CloseScreen");
            if (_isThreadRunning)
            {
                if (this._tokenSource != null)
                {
                    LoggerManager.Instance.DebugWriteLn("CloseScreen: release lock & close token cancelled --");
                    this._tokenSource?.Cancel();
                }
            }
            (Parent as Window)?.Close();
        }

        /// <summary>
        /// The button caption is the state: "Edit Settings" opens editing and "Save Settings"
        /// saves. Both checks compare the exact caption text, so the captions set below must match
        /// them.
        /// </summary>
        private void BtSettings_Click(object sender, RoutedEventArgs e)
        {
            if (this.btnSettings.Content.ToString() == "Edit Settings")
            {
                this.txtSettingsList.Text = "";
                this.btnSettings.IsEnabled = false;
                // The edit controls are filled from the stored parameters before they are shown.
                this.UpdateEditSettings();
                this.btnSettings.Content = "Save Settings";
                this.btnSettings.IsEnabled = true;
                this.btnCancelSettings.Visibility = System.Windows.Visibility.Visible;
                this.txtSettingsList.Visibility = System.Windows.Visibility.Collapsed;
                // While editing, the tree, run button and drop-down are disabled, so neither a run
                // nor a key change can happen until settings are saved or cancelled.
                this.UpdateFormState(false);
                this.btnSave.IsEnabled = false;
                this.ComboOptionList.IsEnabled = false;
                return;
            }

            if (this.btnSettings.Content.ToString() == "Save Settings")
            {
                this.btnSettings.IsEnabled = false;
                // Saves first, then re-renders, so the text shown reflects what was just stored.
                SaveSettings();
                this.UpdateCurrentSettings();
                this.btnSettings.Content = "Edit Settings";
                this.txtSettingsList.Visibility = System.Windows.Visibility.Visible;
                this.EltSortBySettings.Visibility = System.Windows.Visibility.Collapsed;
                this.DiagSortBySettings.Visibility = System.Windows.Visibility.Collapsed;
                this.btnCancelSettings.Visibility = System.Windows.Visibility.Collapsed;
                this.UpdateFormState(true);
                this.btnSettings.IsEnabled = true;
                // Re-enables the run button only if packages are still selected, instead of
                // enabling it unconditionally.
                updateBtnSave();
                this.ComboOptionList.IsEnabled = true;
            }
        }

        /// <summary>
        /// Discards edits by not saving; `UpdateCurrentSettings` re-renders the text from stored
        /// parameters, and the edit controls are hidden.
        /// </summary>
        private void BtCancelSettings_Click(object sender, RoutedEventArgs e)
        {
            this.btnSettings.IsEnabled = false;
            this.btnSettings.Content = "Edit Settings";
            this.txtSettingsList.Visibility = System.Windows.Visibility.Visible;
            this.EltSortBySettings.Visibility = System.Windows.Visibility.Collapsed;
            this.DiagSortBySettings.Visibility = System.Windows.Visibility.Collapsed;
            this.btnCancelSettings.Visibility = System.Windows.Visibility.Collapsed;
            this.UpdateCurrentSettings();
            this.UpdateFormState(true);
            this.btnSettings.IsEnabled = true;
            updateBtnSave();
            this.ComboOptionList.IsEnabled = true;
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // The root is added first, then every unlocked descendant. The locked suffix is passed
            // to the node so it can leave locked items unticked.
            _rootDiagNode.SelectAll(false, _locked);
            if (!_selectedPkgItems.Contains(_rootDiagNode)) _selectedPkgItems.Add(_rootDiagNode);
            if (_rootDiagNode.Items.Count > 0)
            {
                SelectAllNodes(_rootDiagNode);
            }
            updateBtnSave();
        }

        /// <summary>
        /// Walks the visual tree and adds every node whose text lacks the locked suffix. It does
        /// not descend into a locked node, so that node's sub-packages are not selected here.
        /// </summary>
        void SelectAllNodes(WPFTreeViewItem node)
        {
            foreach (WPFTreeViewItem node_subPkg in node.Items)
            {
                if (!node_subPkg.NodeTxtBlockText.EndsWith(_locked))
                {
                    if (!_selectedPkgItems.Contains(node_subPkg)) _selectedPkgItems.Add(node_subPkg);
                    if (node_subPkg.Items.Count > 0)
                    {
                        SelectAllNodes(node_subPkg);
                    }
                }
                else
                {
                    // Drops a locked node if an earlier selection had added it.
                    if (_selectedPkgItems.Contains(node_subPkg)) _selectedPkgItems.Remove(node_subPkg); // remove locked packages
                }
            }
        }

        private void btnSelectNone_Click(object sender, RoutedEventArgs e)
        {
            // The list is cleared before the visual untick, so the run button state comes only
            // from the now-empty list.
            _selectedPkgItems.Clear();
            _rootDiagNode.SelectNone(false);
            updateBtnSave();
        }

        private void btnExpandAll_Click(object sender, RoutedEventArgs e)
        {
            _rootDiagNode.ExpandAll(false);
        }

        private void btnCollapseAll_Click(object sender, RoutedEventArgs e)
        {
            _rootDiagNode.CollapseAll(false);
        }

        void cBox_Clicked(object sender, RoutedEventArgs e)
        {
            LoggerManager.Instance.DebugWriteLn("cBox_Clicked");
            CheckBox cbox = e.OriginalSource as CheckBox;
            StackPanel stack = (StackPanel)cbox.Parent;

            if (stack.Parent is WPFTreeViewItem)
            {
                WPFTreeViewItem nodePkg = (WPFTreeViewItem)stack.Parent;
                // Casting `IsChecked` to bool assumes a two-state tick box; a null value would
                // throw. Only the clicked node is added to or removed from the list here.
                nodePkg.ShowNodeVisibility((bool)cbox.IsChecked);
                if ((bool)cbox.IsChecked)
                {
                    if (!_selectedPkgItems.Contains(nodePkg)) _selectedPkgItems.Add(nodePkg);
                }
                else
                {
                    if (_selectedPkgItems.Contains(nodePkg)) _selectedPkgItems.Remove(nodePkg);
                }
                updateBtnSave();
            }
        }

        private void updateBtnSave()
        {
            if (_selectedPkgItems.Count == 0)
            {
                this.btnSave.IsEnabled = false;
            }
            else
            {
                this.btnSave.IsEnabled = true;
            }
        }

        /// <summary>
        /// Async void event handler: each await returns control to the WPF dispatcher and resumes
        /// on the UI thread, which is why node text and style can be changed between awaits.
        /// </summary>
        private async void BtRun_Click(object sender, RoutedEventArgs e)
        {
            Window window = Parent as Window;
            window?.Activate();

            // Expands the whole tree first, so every selected node's status change is in view
            // during the run.
            _rootDiagNode.ExpandAll(true);

            LoggerManager.Instance.DebugWriteLn("BtRun_Click");

            modelSortingTree_screenHeader.DataContext.Status.ReadyVisibility = System.Windows.Visibility.Hidden;
            await Task.Run(() =>
            {
                // warning without a task delay the spinner content is not visible
                for (int i = 0; i < 2; i++)
                {
                    LoggerManager.Instance.DebugWriteLn(i.ToString());
                }
            });

            if ((_selectedPkgItems.Count > 0) && ((this.ComboOptionList.SelectedIndex > -1) || (this._menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER) || (this._menu == SytaZoFeaturesMenu.SORT_DIAGRAMS)))
            {
                bool refreshBrowser = false;
                this.ChkBox_RefreshBrowser.IsEnabled = false;
                // The refresh choice is read once and its tick box is disabled, so it cannot
                // change partway through the run.
                if (this.ChkBox_RefreshBrowser.IsChecked.GetValueOrDefault()) refreshBrowser = true;

                this.ComboOptionList.IsEnabled = false;
                this.btnSave.IsEnabled = false;
                this.btnSettings.IsEnabled = false;
                UpdateFormState(false);

                _menuChoice = _menu;
                if ((this.ComboOptionTitle.Visibility == System.Windows.Visibility.Visible) && (this.ComboOptionList.Visibility == System.Windows.Visibility.Visible) && (this.ComboOptionList.Visibility == System.Windows.Visibility.Visible))
                {
                    string menuChoice = this.ComboOptionList.SelectedValue.ToString();
                }
                // One token for the whole run, so a single cancel stops both the current package
                // and every one not yet started.
                _tokenSource = new CancellationTokenSource();
                CancellationToken ct = _tokenSource.Token;
                UpdateMenuChoice();
                // Packages are processed one at a time in selection order; each task is awaited
                // before the next starts. A node whose Uid resolves to no package is skipped and
                // keeps its processing style.
                foreach (WPFTreeViewItem pkgItem in _selectedPkgItems)
                {
                    // highlight current package being processed
                    pkgItem.SetNodeStyle("REL_TreeItem_Processing");

                    Package currentPkg = _repo.GetPackageByGuid(pkgItem.Uid);

                    if (currentPkg != null)
                    {
                        try
                        {
                            _isThreadRunning = true;
                            // If the token is already cancelled, `Task.Run` does not start the
                            // work and the await throws. Once work has started, stopping depends
                            // on the sorting call honouring `ct`.
                            await Task.Run(() => RunProcess(currentPkg, ct), ct);
                            if (refreshBrowser)
                            {
                                // "PROCESSED" marks packages that still await a reload, and the
                                // refresh loop below turns that suffix into "DONE". For example,
                                // "Req" becomes "Req (PROCESSED)", then "Req (DONE)".
                                pkgItem.SetNodeAsUpdated("REL_TreeItem_Updated", _updated);
                            }
                            else
                            {
                                pkgItem.SetNodeAsUpdated("REL_TreeItem_Done", _done);
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            pkgItem.SetNodeAsUpdated("REL_TreeItem_Cancelled", _cancelled);
                            _isThreadRunning = false;
                            // On cancel the handler returns at once. Later packages stay
                            // untouched, the refresh pass is skipped and the buttons disabled
                            // above stay disabled.
                            return;
                        }

                        // warning without a task delay the spinner content is not visible
                        await Task.Run(() =>
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                LoggerManager.Instance.DebugWriteLn(i.ToString());
                            }
                        });
                    }
                }

                // refresh the tree package nodes with new element sorting order if it's required
                if (refreshBrowser)
                {
                    this.TxtRefreshBrowser.Visibility = System.Windows.Visibility.Visible;

                    foreach (WPFTreeViewItem pkgItem in _selectedPkgItems)
                    {
                        if (!pkgItem.NodeTxtBlockText.EndsWith(_locked)) // a locked package cannot be reloaded
                        {
                            try
                            {
                                _isThreadRunning = true;
                                // Reloads by the node's integer `UniqueID`, whereas processing
                                // looked the package up by its Uid as a GUID. Cancellation here
                                // acts only through the token passed to `Task.Run`.
                                await Task.Run(() => ReloadPackage(pkgItem.UniqueID, ct), ct);

                                string txt = pkgItem.NodeTxtBlockText;

                                // Whichever status suffix the node carries is swapped for "DONE",
                                // giving "Req (PROCESSED)" becomes "Req (DONE)". Text with neither
                                // suffix is left as it is.
                                if (txt.EndsWith(_skipped))
                                {
                                    pkgItem.SetTxtBlockText(txt.Replace(_skipped,_done));
                                }

                                if (txt.EndsWith(_updated))
                                {
                                    pkgItem.SetTxtBlockText(txt.Replace(_updated, _done));
                                }

                                pkgItem.SetNodeStyle("REL_TreeItem_Done");
                            }
                            catch (OperationCanceledException)
                            {
                                // A cancel during reload swaps the same suffixes for "CANCELLED",
                                // restyles the node and stops, leaving the remaining nodes
                                // unreloaded.
                                string txt = pkgItem.NodeTxtBlockText;

                                if (txt.EndsWith(_skipped))
                                {
                                    pkgItem.SetTxtBlockText(txt.Replace(_skipped, _cancelled));
                                }

                                if (txt.EndsWith(_updated))
                                {
                                    pkgItem.SetTxtBlockText(txt.Replace(_updated, _cancelled));
                                }
                                pkgItem.SetNodeStyle("REL_TreeItem_Cancelled");
                                _isThreadRunning = false;
                                return;
                            }
                        }
                    }
                    // Appended only after every unlocked selected package has been reloaded.
                    TxtRefreshBrowser.Text+=" [DONE]";
                }
                else
                {
                    this.TxtRefreshBrowser.Visibility = System.Windows.Visibility.Visible;
                    // Without a refresh, the browser still shows the old order, so the text tells
                    // the user to reload.
                    this.TxtRefreshBrowser.Text = "RELOAD THE EA PROJECT OR PACKAGES";
                }

                _isThreadRunning = false;
                // The count is every selected node, including any skipped for a locked suffix or
                // an unresolved package.
                string mess = this._messageManager.getConfirmationMessagePkgTree(_selectedPkgItems.Count, _menuChoice);
                if (!refreshBrowser)
                {
                    mess += Environment.NewLine + "Reload the project or restart EA to get the new sorting order in the Browser";
                }
                txtDescription.Text = mess;

                // Disposed after a completed run; `_isThreadRunning` is already false, so a later
                // `CloseScreen` will not call `Cancel` on it.
                _tokenSource.Dispose();

                // The run button is hidden and Cancel becomes CLOSE, so each screen instance
                // performs at most one completed run.
                this.btnSave.Visibility = System.Windows.Visibility.Collapsed;
                this.btnCancel.Content = "CLOSE";
                modelSortingTree_screenHeader.DataContext.Status.ReadyVisibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (_selectedPkgItems.Count == 0)
                {
                    this.txtDescription.Text = "You must select at least one package.";
                }
                else
                {
                    this.txtDescription.Text = "You must select a sorting option from the above drop down list.";
                }
            }
        }

        private void ReloadPackage(int pkgId, CancellationToken ct)
        {
            _repo.RefreshModelView(pkgId);
        }

        /// <summary>
        /// Runs on a thread-pool thread and dispatches on `_menuChoice`. A value not listed, such
        /// as SORT_BY when no drop-down text matched, does nothing, yet the caller still marks the
        /// node processed.
        /// </summary>
        private void RunProcess(Package currentPkg, CancellationToken ct)
        {
            switch (_menuChoice)
            {
                case SytaZoFeaturesMenu.CLEAR_SORTING_ORDER:
                    this._ps.getPackageSorting().clearSortingOrder(this._repo, currentPkg, false, ct);
                    break;

                case SytaZoFeaturesMenu.SORT_DIAGRAMS:
                    this._ps.getPackageSorting().sortDiagrams(this._repo, currentPkg, false, ct);
                    break;

                case SytaZoFeaturesMenu.SORT_ALIAS:
                    this._ps.getPackageSorting().sortElementsByAlias(this._repo, currentPkg, false, ct);
                    break;

                case SytaZoFeaturesMenu.SORT_NAME:
                    this._ps.getPackageSorting().sortElementsByName(this._repo, currentPkg, false, ct);
                    break;

                case SytaZoFeaturesMenu.SORT_OBJECTID:
                    this._ps.getPackageSorting().sortElementsByObjectID(this._repo, currentPkg, false, ct);
                    break;

                case SytaZoFeaturesMenu.SORT_STEREOTYPE:
                    this._ps.getPackageSorting().sortElementsByStereotype(this._repo, currentPkg, false, ct);
                    break;

                case SytaZoFeaturesMenu.SORT_TGV:
                    this._ps.getPackageSorting().sortElementsByTV(this._repo, currentPkg, false, ct);
                    break;
            }
        }

        /// <summary>
        /// Shows the edit panel for the menu and fills it from freshly loaded parameters. The local
        /// `_sytaZoParams` shadows the field, which stays untouched here.
        /// </summary>
        private void UpdateEditSettings()
        {
            SytazoParameters _sytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

            if (_menu == SytaZoFeaturesMenu.SORT_DIAGRAMS)
            {
                // Maps the stored option to drop-down index 0–3. These indexes must match the
                // order of the drop-down items and the text `SaveSettings` compares. A value
                // outside the four leaves the selection unchanged.
                if (_sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.CreatedDate_Asc)
                {
                    this.ComboBox_DiagramOptions.SelectedIndex = 0;
                }
                else if (_sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.CreatedDate_Desc)
                {
                    this.ComboBox_DiagramOptions.SelectedIndex = 1;
                }
                else if (_sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.ModifiedDate_Asc)
                {
                    this.ComboBox_DiagramOptions.SelectedIndex = 2;
                }
                else if (_sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.ModifiedDate_Desc)
                {
                    this.ComboBox_DiagramOptions.SelectedIndex = 3;
                }
                this.SortbyDiag_ChkBox_TreePkg.IsChecked = _sytaZoParams.SortByParams.IncludePackageTree;

                this.DiagSortBySettings.Margin = new Thickness(20, 0, 0, 0);
                this.DiagSortBySettings.Visibility = System.Windows.Visibility.Visible;
                this.EltSortBySettings.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if ((_menu == SytaZoFeaturesMenu.SORT_BY) || (_menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER))
            {
                this.EltSortBySettings.Visibility = System.Windows.Visibility.Visible;
                this.DiagSortBySettings.Visibility = System.Windows.Visibility.Collapsed;
                this.Sortby_ChkBox_TreePkg.Margin = new Thickness(0, 0, 0, 0);

                // The tag-name field appears only for tagged-value sorting. Without a custom name
                // it shows "BrowserOrder", which `SaveSettings` treats as "not custom".
                if (_menuChoice == SytaZoFeaturesMenu.SORT_TGV)
                {
                    if (_sytaZoParams.SortByParams.IsCustomTVName == true)
                    {
                        this.Elt_TV_Name.Text = _sytaZoParams.SortByParams.CustomTVName;
                    }
                    else
                    {
                        this.Elt_TV_Name.Text = "BrowserOrder";
                    }
                    this.TagSettings.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.TagSettings.Visibility = System.Windows.Visibility.Collapsed;
                }

                // Object ID sorting and clear order hide the three text-comparison options. A -70
                // top margin then moves the package-tree option up into their space.
                if ((_menuChoice == SytaZoFeaturesMenu.SORT_OBJECTID) || (_menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER))
                {
                    this.Sortby_ChkBox_SortIntInStringValues.Visibility = System.Windows.Visibility.Collapsed;
                    this.Sortby_ChkBox_SortNumberingSeq.Visibility = System.Windows.Visibility.Collapsed;
                    this.Sortby_ChkBox_IsSortingCaseSensitive.Visibility = System.Windows.Visibility.Collapsed;

                    this.Sortby_ChkBox_TreePkg.Margin = new Thickness(0, -70, 0, 0);
                    this.Sortby_ChkBox_TreePkg.IsChecked = _sytaZoParams.SortByParams.IncludePackageTree;
                }
                else
                {
                    this.Sortby_ChkBox_SortIntInStringValues.Visibility = System.Windows.Visibility.Visible;
                    this.Sortby_ChkBox_SortNumberingSeq.Visibility = System.Windows.Visibility.Visible;
                    this.Sortby_ChkBox_IsSortingCaseSensitive.Visibility = System.Windows.Visibility.Visible;

                    this.Sortby_ChkBox_SortIntInStringValues.IsChecked = (_sytaZoParams.SortByParams.IsSortIntInStringValues);
                    this.Sortby_ChkBox_SortNumberingSeq.IsChecked = (_sytaZoParams.SortByParams.IsSortNumberingSeq);
                    this.Sortby_ChkBox_IsSortingCaseSensitive.IsChecked = (_sytaZoParams.SortByParams.IsSortingCaseSensitive);

                    this.Sortby_ChkBox_TreePkg.IsChecked = _sytaZoParams.SortByParams.IncludePackageTree;
                }
            }
        }

        /// <summary>
        /// Reloads the stored parameters, overwrites only the fields that belong to the current
        /// menu and key, and saves the whole set.
        /// </summary>
        private void SaveSettings()
        {
            SytazoParameters _sytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

            if (_menu == SytaZoFeaturesMenu.SORT_DIAGRAMS)
            {
                if (this.ComboBox_DiagramOptions.SelectedIndex > -1)
                {
                    // Matching is done on the lower-cased item text. Any selected text other than
                    // the first three falls through to ModifiedDate_Desc; with no selection, the
                    // stored option is kept.
                    if (this.ComboBox_DiagramOptions.SelectedValue.ToString().ToLower() == "created date (ascending order)")
                    {
                        _sytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.CreatedDate_Asc;
                    }
                    else if (this.ComboBox_DiagramOptions.SelectedValue.ToString().ToLower() == "created date (descending order)")
                    {
                        _sytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.CreatedDate_Desc;
                    }
                    else if (this.ComboBox_DiagramOptions.SelectedValue.ToString().ToLower() == "modified date (ascending order)")
                    {
                        _sytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.ModifiedDate_Asc;
                    }
                    else
                    {
                        _sytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.ModifiedDate_Desc;
                    }
                }
                if ((bool)this.SortbyDiag_ChkBox_TreePkg.IsChecked)
                {
                    _sytaZoParams.SortByParams.IncludePackageTree = true;
                }
                else
                {
                    _sytaZoParams.SortByParams.IncludePackageTree = false;
                }
            }
            else if ((_menu == SytaZoFeaturesMenu.SORT_BY) || (_menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER))
            {
                // With no sort key chosen, `_menuChoice` is still SORT_BY and no element setting
                // is written. Object ID skips the three text-comparison flags.
                if (_menuChoice != SytaZoFeaturesMenu.SORT_BY)
                {
                    if (_menuChoice != SytaZoFeaturesMenu.SORT_OBJECTID)
                    {
                        if ((bool)this.Sortby_ChkBox_SortIntInStringValues.IsChecked)
                        {
                            _sytaZoParams.SortByParams.IsSortIntInStringValues = true;
                        }
                        else
                        {
                            _sytaZoParams.SortByParams.IsSortIntInStringValues = false;
                        }
                        if ((bool)this.Sortby_ChkBox_SortNumberingSeq.IsChecked)
                        {
                            _sytaZoParams.SortByParams.IsSortNumberingSeq = true;
                        }
                        else
                        {
                            _sytaZoParams.SortByParams.IsSortNumberingSeq = false;
                        }
                        if ((bool)this.Sortby_ChkBox_IsSortingCaseSensitive.IsChecked)
                        {
                            _sytaZoParams.SortByParams.IsSortingCaseSensitive = true;
                        }
                        else
                        {
                            _sytaZoParams.SortByParams.IsSortingCaseSensitive = false;
                        }
                    }

                    if (_menuChoice == SytaZoFeaturesMenu.SORT_TGV)
                    {
                        // Exactly "BrowserOrder" clears the custom flag and leaves the stored
                        // custom name as it was. Any other text, empty included, is saved as the
                        // custom name; for example "Rank" sets the flag and stores "Rank".
                        if (this.Elt_TV_Name.Text == "BrowserOrder")
                        {
                            _sytaZoParams.SortByParams.IsCustomTVName = false;
                        }
                        else
                        {
                            _sytaZoParams.SortByParams.IsCustomTVName = true;
                            _sytaZoParams.SortByParams.CustomTVName = this.Elt_TV_Name.Text;
                        }
                    }

                    if ((bool)this.Sortby_ChkBox_TreePkg.IsChecked)
                    {
                        _sytaZoParams.SortByParams.IncludePackageTree = true;
                    }
                    else
                    {
                        _sytaZoParams.SortByParams.IncludePackageTree = false;
                    }
                }
            }

            // A failed save is logged and shown in a message box. The panels are still hidden, and
            // the caller goes on to re-render from whatever is stored.
            try
            {
                _sytaZoParamsManager.SaveToEA(_sytaZoParams);
            }
            catch (Exception ex)
            {
                LoggerManager.Instance.WriteException(ex);
                MsgBox.Instance.showExceptionMsgBox(ex);
            }

            this.EltSortBySettings.Visibility = System.Windows.Visibility.Collapsed;
            this.DiagSortBySettings.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Selection-change handler; it re-derives the key and refreshes the settings text for the
        /// new choice.
        /// </summary>
        private void UpdateSettings(object sender, SelectionChangedEventArgs e)
        {
            UpdateCurrentSettings();
        }

        /// <summary>
        /// Re-derives `_menuChoice` and enables the tree only when an element-sort key is chosen.
        /// It then renders that key's settings, drops the sub-element lines and rebuilds the
        /// description.
        /// </summary>
        private void UpdateCurrentSettings()
        {
            UpdateMenuChoice();
            this.txtDescription.Text = "";
            if ((this.ComboOptionList.SelectedValue != null) && (_menu == SytaZoFeaturesMenu.SORT_BY) && (ComboOptionList.SelectedValue.ToString() != ""))
            {
                this.modelSortingTree_screenHeader.Uid = this._menuChoice.ToString().ToLower();
                this.UpdateFormState(true);
                this.updateBtnSave();
            }

            string txt = _sytaZoParamsManager.renderSettings(_menuChoice);
            // Only lines that follow a newline are removed. For example, "Sort by: Name" + NewLine
            // + "Sort sub elements: Enabled" becomes "Sort by: Name", but the same text on the
            // first line would stay.
            txt = txt.Replace(Environment.NewLine + "Sort sub elements: Enabled", "");
            txt = txt.Replace(Environment.NewLine + "Sort sub elements: Disabled", "");
            this.txtSettingsList.Text = txt;

            this.txtDescription.Text = GetTreePackageDescriptionMessage();

            // An empty rendering hides the settings block; any text shows it again, so this also
            // reverses the hiding done in the constructor.
            if (this.txtSettingsList.Text.Length == 0)
            {
                this.stackSettings.Visibility = System.Windows.Visibility.Collapsed;
            }
            else this.stackSettings.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Lower-cases the drop-down text and removes its spaces before matching. For example,
        /// "Object ID" becomes "objectid" and maps to SORT_OBJECTID, and "Tagged Value" maps to
        /// SORT_TGV. Unmatched text leaves `_menuChoice` as SORT_BY.
        /// </summary>
        private void UpdateMenuChoice()
        {
            _menuChoice = _menu;
            if ((_menuChoice == SytaZoFeaturesMenu.SORT_BY) && (this.ComboOptionList.SelectedIndex > -1))
            {
                string selectedText = this.ComboOptionList.SelectedValue.ToString().ToLower().Replace(" ", "");
                switch (selectedText)
                {
                    case "alias":
                        _menuChoice = SytaZoFeaturesMenu.SORT_ALIAS;
                        break;

                    case "name":
                        _menuChoice = SytaZoFeaturesMenu.SORT_NAME;
                        break;

                    case "objectid":
                        _menuChoice = SytaZoFeaturesMenu.SORT_OBJECTID;
                        break;

                    case "stereotype":
                        _menuChoice = SytaZoFeaturesMenu.SORT_STEREOTYPE;
                        break;

                    case "taggedvalue":
                        _menuChoice = SytaZoFeaturesMenu.SORT_TGV;
                        break;
                }
            }
        }
    }
}
