/*
 * Shows a screen that generates element aliases for one diagram, in either top-to-bottom or
 * left-to-right order, and lets the user view or edit the alias-generation settings. The
 * constructor loads the stored parameters and the diagram's element stereotypes, then sets up the
 * header and the initial control states. The settings button toggles between a read-only summary
 * and an edit panel; UpdateEditSettings loads the panel from stored parameters and SaveSettings
 * writes it back. BtRun_Click validates the selections on the UI thread, then runs RunProcess on a
 * worker task with a fresh cancellation token. _isThreadRunning and _tokenSource are shared with
 * the cancel and close path, which cancels the token while a run is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Text.RegularExpressions;

using sytazo.gui.wpfCommonParts;
using sytazo.common;
using sytazo.tools.links;
using sytazo.tools.parameters;
using sytazo.tools.messages;
using sytazo.tools.logger;
using sytazo.app;
using sytazo.tools.msgbox;
using sytazo.tools.gui;
using System.Diagnostics;
using System.Linq;

namespace sytazo.gui.wpf
{
    public partial class GenAliasScreen : UserControl
    {
        LinksManager _linksManager = new LinksManager();
        EA.Repository _repo;
        EA.Package _parentPkg;
        EA.Diagram _diag;
        /// <summary>
        /// Supplies the diagram's stereotype list and the diagram-sorting object that performs
        /// alias generation.
        /// </summary>
        SytaZoDiagram _sytaZoDiag = new SytaZoDiagram();
        SytaZoFeaturesMenu _menu;
        /// <summary>
        /// Menu value derived from the chosen direction; it selects which notification or
        /// confirmation message is shown. UpdateCurrentSettings resets it to _menu before deriving
        /// it again.
        /// </summary>
        SytaZoFeaturesMenu _menuChoice;
        SytazoParameters _sytaZoParams;
        ISytaZoParametersManager _sytaZoParamsManager;
        IUIMessageManager _messageManager;
        /// <summary>
        /// These two labels are compared with the direction combo's selected value in RunProcess
        /// and UpdateCurrentSettings. A value matching neither leaves the direction untranslated
        /// and _menuChoice unchanged.
        /// </summary>
        private const string _dirTP = "Top to bottom";
        private const string _dirLR = "Left to right";

        /// <summary>
        /// A new source is created for each run that passes validation and is disposed when the run
        /// ends. CloseScreen cancels it only while _isThreadRunning is true.
        /// </summary>
        CancellationTokenSource _tokenSource;
        /// <summary>
        /// Set true just before the worker starts; RunProcess sets it false on each of its return
        /// paths, and the generic exception handler in BtRun_Click also clears it.
        /// </summary>
        bool _isThreadRunning = false;

        /// <summary>
        /// Hides the inherited DataContext with a typed view; the cast throws if the data context
        /// is not a ScreenStatusViewModel.
        /// </summary>
        private ScreenStatusViewModel DataContext { get { return (ScreenStatusViewModel)base.DataContext; } }

        public GenAliasScreen(EA.Repository repo, EA.Diagram diag, SytaZoFeaturesMenu menu)
        {
            _repo = repo;
            _diag = diag;
            _menu = menu;
            InitializeComponent();
            this.genAlias_screenHeader.screenMenu = _menu;
            // The header's Uid is the lowercased menu name.
            this.genAlias_screenHeader.Uid = _menu.ToString().ToLower();

            // Parameters are read once here for the screen. UpdateEditSettings and SaveSettings
            // each fetch a fresh copy instead of reusing this one.
            _sytaZoParamsManager = new SytaZoParametersManager(_repo);
            _sytaZoParams = _sytaZoParamsManager.GetSytazoParameters();
            _messageManager = new UIMessageManager(_repo);

            genAlias_screenHeader.screenTitle.Text = "Generate elements Aliases";

            // get diagram info - get package
            _parentPkg = _repo.GetPackageByID(_diag.PackageID);

            // diagram's notification message
            txtDescription.Text = _messageManager.getNotificationMessage(_diag, _menu);

            // Header: show diagram name and parent package name
            txtSelected.Text = "Selected diagram: [" + _diag.Name + "] under package [" + _parentPkg.Name + "]";

            // Initial state: the summary text is shown and the edit panel is hidden. The save
            // button stays disabled until updateBtnSave finds a direction selected.
            GenAliasSettings.Visibility = System.Windows.Visibility.Collapsed;
            txtSettingsList.Text = _sytaZoParamsManager.renderSettings(_menu);
            btnSave.IsEnabled = false;
            btnCancelSettings.Visibility = System.Windows.Visibility.Collapsed;

            // Stereotypes
            List<string> eltStereotypes = _sytaZoDiag.getElementStereotypes(_repo, _diag);
            LoggerManager.Instance.DebugWrite("eltStereotypes count = " + eltStereotypes.Count.ToString());
            ComboStereotype.Items.Clear();
            // Exactly one stereotype hides the combo, so no stereotype choice is required and
            // RunProcess uses the unfiltered overload. Zero or several stereotypes show it. With
            // zero stereotypes the combo is visible but empty, so BtRun_Click always stops at the
            // stereotype check.
            if (eltStereotypes.Count == 1)
            {
                StereotypeTitle.Visibility = System.Windows.Visibility.Collapsed;
                ComboStereotype.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                StereotypeTitle.Visibility = System.Windows.Visibility.Visible;
                ComboStereotype.Visibility = System.Windows.Visibility.Visible;
                for (int i = 0; i < eltStereotypes.Count; i++)
                {
                    ComboBoxItem stereo = new ComboBoxItem();
                    stereo.Content = eltStereotypes[i];
                    ComboStereotype.Items.Add(stereo);
                }
            }


            // Fixed header widths and margins for this screen. UpdateLayout applies them before
            // the ready status is made visible.
            genAlias_screenHeader.headerDock.Width = 580;
            genAlias_screenHeader.statusStack.Width = 460;
            genAlias_screenHeader.titleStack.Width = 459;
            genAlias_screenHeader.btnHelp.Margin = new Thickness(210, 5, 0, 0);
            genAlias_screenHeader.lblStatusReady.Margin = new Thickness(305, 5, 0, 0);
            genAlias_screenHeader.lblStatusBusy.Margin = new Thickness(305, 5, 0, 0);

            genAlias_screenHeader.UpdateLayout();
            DataContext.Status.ReadyVisibility = Visibility.Visible;
        }


        private void BtCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The cancel button is disabled first, so a second click cannot close the window
            // twice.
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click *************************************");
            btnCancel.IsEnabled = false;

            // While a run is active, the window's Name is set to "cancel" as a marker; otherwise
            // it is cleared.
            if (_isThreadRunning)
            {
                (this.Parent as Window).Name = "cancel";
            }
            else
            {
                (this.Parent as Window).Name = "";
            }
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click: window name = " + (this.Parent as Window).Name);
            // The screen closes only when the hotkey WindowLock reports the window open. Otherwise
            // the cancel button stays disabled and the window stays open.
            if (sytazo.tools.hotkey.WindowLock.GetInstance().IsWindowOpened)
            {
                CloseScreen();
            }
        }
        /// <summary>
        /// Cancellation is cooperative: Cancel only sets the token, which RunProcess passes on to
        /// the generation call. The window then closes at once, and the awaiting BtRun_Click
        /// resumes after the worker returns or throws.
        /// </summary>
        private void CloseScreen()
        {
            LoggerManager.Instance.DebugWriteLn("CloseScreen");

            if (_isThreadRunning)
            {
                if (_tokenSource != null)
                {
                    LoggerManager.Instance.DebugWriteLn("CloseScreen: release lock & close token cancelled --");
                    _tokenSource?.Cancel();
                }
            }
            (this.Parent as Window)?.Close();
        }

        /// <summary>
        /// The button's Content string holds the mode. "Edit Settings" opens the edit panel and
        /// "Save Settings" saves it, so both literals must match the text the code assigns. While
        /// editing, the run inputs and save button are disabled, so no run can start until the edit
        /// is saved or cancelled.
        /// </summary>
        private void BtSettings_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (btnSettings.Content.ToString() == "Edit Settings")
            {
                txtSettingsList.Text = "";
                UpdateEditSettings();
                btnSettings.Content = "Save Settings";
                txtSettingsList.Visibility = System.Windows.Visibility.Collapsed;
                GenAliasSettings.Visibility = System.Windows.Visibility.Visible;
                btnCancelSettings.Visibility = System.Windows.Visibility.Visible;

                btnSave.IsEnabled = false;
                ComboOptionList.IsEnabled = false;
                ComboStereotype.IsEnabled = false;
                return;
            }
            else
            {
                if (btnSettings.Content.ToString() == "Save Settings")
                {
                    // SaveSettings reports validation failure only by filling txtError. Any error
                    // text keeps the screen in edit mode, with the button still reading "Save
                    // Settings".
                    SaveSettings();
                    if (txtError.Text.Length > 0)
                    {
                        return;
                    }
                    UpdateCurrentSettings();

                    btnSettings.Content = "Edit Settings";
                    txtSettingsList.Visibility = System.Windows.Visibility.Visible;
                    GenAliasSettings.Visibility = System.Windows.Visibility.Collapsed;
                    btnCancelSettings.Visibility = System.Windows.Visibility.Collapsed;

                    updateBtnSave();
                    ComboOptionList.IsEnabled = true;
                    ComboStereotype.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Leaves edit mode without saving; the panel's values are dropped, and the next edit
        /// reloads them from stored parameters through UpdateEditSettings.
        /// </summary>
        private void BtCancelSettings_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnSettings.Content = "Edit Settings";
            UpdateCurrentSettings();

            txtSettingsList.Visibility = System.Windows.Visibility.Visible;
            GenAliasSettings.Visibility = System.Windows.Visibility.Collapsed;
            btnCancelSettings.Visibility = System.Windows.Visibility.Collapsed;

            updateBtnSave();
            ComboOptionList.IsEnabled = true;
            ComboStereotype.IsEnabled = true;
        }
        /// <summary>
        /// The save button depends only on the direction combo having a selection; index -1 means
        /// nothing is chosen.
        /// </summary>
        private void updateBtnSave()
        {
            // enable save button if an option is selected
            if (ComboOptionList.SelectedIndex > -1)
            {
                btnSave.IsEnabled = true;
                return;
            }
            btnSave.IsEnabled = false;
        }

        /// <summary>
        /// When "Run" button is pressed
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private async void BtRun_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.Parent as Window)?.Activate();

            // All control values are read before the first await so the worker never touches
            // controls, because WPF controls may only be accessed from their UI thread.
            LoggerManager.Instance.DebugWriteLn("BtRun_Click");

            string selectedDirection = "";
            // The direction is read only when its combo is visible. Otherwise it stays empty, and
            // the check below rejects the run.
            if (ComboOptionList.Visibility == Visibility.Visible)
            {
                selectedDirection = ComboOptionList.SelectedValue.ToString();
            }

            // check if items returned only 1 stereotype - 
            // if multiple stereotypes are found then the stereotype must be selected in the stereotype drop down list
            bool isStereotypeSelected = false;
            string selectedStereotype = "";
            // Inside this branch, isStereotypeSelected is true whenever the combo is visible,
            // meaning a stereotype is required. selectedStereotype stays empty if nothing is
            // picked.
            if (ComboStereotype.Visibility == Visibility.Visible)
            {
                isStereotypeSelected = ComboStereotype.Visibility == Visibility.Visible;
                if (ComboStereotype.SelectedIndex > -1)
                {
                    selectedStereotype = ComboStereotype.SelectedValue.ToString();
                }
            }

            string msg = "";
            bool refreshBrowser = false;

            // hide screen header status
            this.genAlias_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Hidden;

            // mockup a dummy process so that UI can change state to busy
            await Task.Run(() =>
            {
                for (int i = 0; i <= 1; i++)
                {
                    LoggerManager.Instance.DebugWriteLn(i.ToString());
                }
            });

            // Validation runs after the first await. Each failure restores the ready status and
            // returns before any token exists, so _isThreadRunning stays false.
            if (string.IsNullOrEmpty(selectedDirection))
            {
                msg = "Error: You must select a direction from the drop down list.";
                txtError.Text = msg;
                this.genAlias_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Visible;
                return;
            }
            // When a stereotype is required, a run without one is rejected. For example, several
            // stereotypes with none chosen give index -1 and this error.
            if (ComboStereotype.SelectedIndex < 0 & isStereotypeSelected)
            {
                msg = "Error: You must select a stereotype from the drop down list.";
                txtError.Text = msg;
                this.genAlias_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Visible;
                return;
            }
            else
            {
                txtError.Text = "";
            }

            // To use in case we need to force cancellation
            _tokenSource = new CancellationTokenSource();
            CancellationToken ct = _tokenSource.Token;
            _isThreadRunning = true;

            LoggerManager.Instance.DebugWriteLn("Calling RunProcess...");
            try
            {

                // RunProcess runs on the thread pool. Passing ct to Task.Run only prevents the
                // task from starting if it is already cancelled; once the task is running,
                // cancellation surfaces only if the generation call throws
                // OperationCanceledException.
                msg = await Task.Run<string>(() => {
                    return msg = RunProcess(selectedDirection, isStereotypeSelected, selectedStereotype, refreshBrowser, ct);
                }, ct);
            }
            catch (OperationCanceledException E)
            {
                LoggerManager.Instance.WriteException(E);
                txtError.Text = "Process CANCELLED during the execution. Some elements alias may have been updated.";
                msg = "";
                txtError.Visibility = System.Windows.Visibility.Visible;
            }
            catch (Exception E)
            {
                LoggerManager.Instance.WriteException(E);
                msg = "Error: " + E.Message;
                _isThreadRunning = false;
            }
            finally
            {
                // Disposed on every outcome. The field keeps pointing at the disposed source until
                // the next run replaces it.
                _tokenSource.Dispose();
            }

            // The outcome is classified by prefix: RunProcess's error strings and the generic
            // catch all start with "Error". Any other non-empty text is the confirmation message,
            // which locks the inputs and replaces the description.
            if (msg != "")
            {
                if (msg.StartsWith("Error"))
                {
                    txtError.Text = msg;
                    txtError.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    txtError.Text = "";

                    ComboOptionList.IsEnabled = false;
                    ComboStereotype.IsEnabled = false;
                    btnSave.IsEnabled = false;
                    btnSettings.IsEnabled = false;
                    txtDescription.Text = msg; // the notification now displays the final confirmation message
                }
            }
            // Whatever the outcome, the save button is hidden and the cancel button becomes CLOSE.
            // So only one run attempt that gets past validation is allowed per screen.
            btnSave.Visibility = System.Windows.Visibility.Collapsed;
            btnCancel.Content = "CLOSE";

            // show screen header status - ready
            this.genAlias_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs on a worker thread and touches no controls, only the fields _menuChoice and
        /// _isThreadRunning. It returns either an "Error"-prefixed string or the confirmation
        /// message. Example: "Left to right" becomes "left" with GENERATE_ALIAS_DIAGRAM_ORDER_1;
        /// "Top to bottom" becomes "top" with GENERATE_ALIAS_DIAGRAM_ORDER.
        /// </summary>
        private string RunProcess(string selectedDirection, bool stereotypeVisible, string selectedStereotype, bool refreshBrowser, 
            CancellationToken ct)
        {
            string msg = "";
            bool boolReturn = false;
            // check the direction
            if (selectedDirection == "")
            {
                _isThreadRunning = false;
                return "Error: You must select a direction from the drop down list.";
            }
            // if Direction Combo list is selected, get values to dotnet
            if (selectedDirection == _dirTP)
            {
                selectedDirection = "top";
                _menuChoice = SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER;
            }
            else
            {
                if (selectedDirection == _dirLR)
                {
                    selectedDirection = "left";
                    _menuChoice = SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER_1;
                }
            }

            // check we have a stereotype selected if it must be visible
            if (stereotypeVisible && !String.IsNullOrEmpty(selectedStereotype))
            {
                boolReturn = _sytaZoDiag.getDiagramSorting().generateElementAliasByDiagramOrder(_repo, _diag, selectedDirection, selectedStereotype, refreshBrowser, ct);
            }
            else
            {
                boolReturn = _sytaZoDiag.getDiagramSorting().generateElementAliasByDiagramOrder(_repo, _diag, selectedDirection, refreshBrowser, ct);
            }
            // Any false result from the generation call maps to this one fixed same-package
            // message.
            if (boolReturn == false)
            {
                _isThreadRunning = false;
                return "Error: all elements must be in the same package. Enable 'Ignore external elements' in the Generate Alias if needed.";
            }
            // The confirmation text depends on _menuChoice as set from the direction above.
            msg = _messageManager.getConfirmationMessage(_diag, _menuChoice);
            _isThreadRunning = false;

            return msg;
        }
        /// <summary>
        /// Selection-change handler that refreshes the description, the save-button state and the
        /// settings summary.
        /// </summary>
        private void UpdateSettings(object sender, SelectionChangedEventArgs e)
        {
            UpdateCurrentSettings();
        }

        private void UpdateEditSettings()
        {
            // Every stored flag and value is loaded into the edit panel from a freshly fetched
            // parameters copy.
            SytazoParameters tempSytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

            // Flags are checked in a fixed priority: text, then element type, then element type
            // and text, else index 0. If both the text and element-type flags are true, index 1
            // wins. The prefix text box is shown only for indices 1 and 3.
            if (tempSytaZoParams.GenAliasParams.IsTextPrefixSelected)
            { 
                ComboBox_PrefixSelect.SelectedIndex = 1;
                AliasPrefixText.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (tempSytaZoParams.GenAliasParams.IsElementTypePrefixSelected)
                {
                    ComboBox_PrefixSelect.SelectedIndex = 2;
                    AliasPrefixText.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    if (tempSytaZoParams.GenAliasParams.IsElementTypeAndTextPrefixSelected)
                    {
                        ComboBox_PrefixSelect.SelectedIndex = 3;
                        AliasPrefixText.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        ComboBox_PrefixSelect.SelectedIndex = 0;
                        AliasPrefixText.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }
            AliasPrefixText.Text = tempSytaZoParams.GenAliasParams.PrefixText;

            // The suffix uses the same priority order and index mapping as the prefix above.
            if (tempSytaZoParams.GenAliasParams.IsTextSuffixSelected)
            {
                ComboBox_SuffixSelect.SelectedIndex = 1;
                AliasSuffixText.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (tempSytaZoParams.GenAliasParams.IsElementTypeSuffixSelected)
                {
                    ComboBox_SuffixSelect.SelectedIndex = 2;
                    AliasSuffixText.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    if (tempSytaZoParams.GenAliasParams.IsElementTypeAndTextSuffixSelected)
                    {
                        ComboBox_SuffixSelect.SelectedIndex = 3;
                        AliasSuffixText.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        ComboBox_SuffixSelect.SelectedIndex = 0;
                        AliasSuffixText.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }
            AliasSuffixText.Text = tempSytaZoParams.GenAliasParams.SuffixText;

            // Leading zeros are stored one below the combo index. A stored -1 selects index 0 and
            // a stored 2 selects index 3; SaveSettings subtracts 1 to reverse this.
            ComboBox_LeadingZeros.SelectedIndex = tempSytaZoParams.GenAliasParams.LeadingZeros+1;

            StartingNumber.Text = tempSytaZoParams.GenAliasParams.StartingNumber.ToString();
            GenAlias_ChkBox_IncrementStartingNumber.IsChecked = tempSytaZoParams.GenAliasParams.IncrementStartingNumber;

            // The object type is matched by value. SaveSettings stores the "All" choice as an
            // empty string.
            ComboBox_ObjectType.SelectedValue = tempSytaZoParams.GenAliasParams.SelectedObjectType;

            // A stored value of 0 maps to index 0, IGNORE to 1 and INCLUDE to 2. Any other value
            // leaves the combo's current index unchanged.
            switch(tempSytaZoParams.GenAliasParams.ElementsOption)
            {
                case 0:
                    ComboBox_ExtEltOptions.SelectedIndex = 0;
                    break;
                case DiagramGenAliasFilteringOptions.IGNORE:
                    ComboBox_ExtEltOptions.SelectedIndex = 1;
                    break;
                case DiagramGenAliasFilteringOptions.INCLUDE:
                    ComboBox_ExtEltOptions.SelectedIndex = 2;
                    break;
            }
        }

        /// <summary>
        /// Fills txtError on a validation failure and saves nothing; BtSettings_Click reads that
        /// text to decide whether to leave edit mode. An option counts as text-based when its
        /// item's string form contains "text" in any case.
        /// </summary>
        private void SaveSettings()
        {
            txtError.Text = "";

            // check if complete and return error
            bool notifyError = false;
            // The combined case is checked first, so missing both texts gives a single message.
            // Example: both combos on a text option with both boxes empty reports "prefix and
            // suffix".
            if (ComboBox_SuffixSelect.SelectedItem.ToString().ToLower().Contains("text")
                && string.IsNullOrEmpty(AliasSuffixText.Text)
                && ComboBox_PrefixSelect.SelectedItem.ToString().ToLower().Contains("text")
                && string.IsNullOrEmpty(AliasPrefixText.Text))
            {
                txtError.Text = "The prefix and suffix text values must be provided.";
                notifyError = true;
            }
            else
            {
                if (ComboBox_SuffixSelect.SelectedItem.ToString().ToLower().Contains("text")
                    && string.IsNullOrEmpty(AliasSuffixText.Text))
                {
                    txtError.Text = "The suffix text value must be provided.";
                    notifyError = true;
                }
                else
                {
                    if (ComboBox_PrefixSelect.SelectedItem.ToString().ToLower().Contains("text")
                        && string.IsNullOrEmpty(AliasPrefixText.Text))
                    {
                        txtError.Text = "The prefix text value must be provided.";
                        notifyError = true;
                    }
                }
            }
            if (notifyError == false)
            {
                // A fresh copy is edited. All six prefix and suffix flags are cleared, then at
                // most one of each is set from the combo index; index 0 leaves them all false.
                SytazoParameters tempSytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

                tempSytaZoParams.GenAliasParams.PrefixText = AliasPrefixText.Text;
                tempSytaZoParams.GenAliasParams.SuffixText = AliasSuffixText.Text;

                tempSytaZoParams.GenAliasParams.IsTextPrefixSelected = false;
                tempSytaZoParams.GenAliasParams.IsElementTypePrefixSelected = false;
                tempSytaZoParams.GenAliasParams.IsElementTypeAndTextPrefixSelected = false;
                tempSytaZoParams.GenAliasParams.IsTextSuffixSelected = false;
                tempSytaZoParams.GenAliasParams.IsElementTypeSuffixSelected = false;
                tempSytaZoParams.GenAliasParams.IsElementTypeAndTextSuffixSelected = false;

                if (ComboBox_PrefixSelect.SelectedIndex == 1)
                {
                    tempSytaZoParams.GenAliasParams.IsTextPrefixSelected = true;
                }
                else
                {
                    if (ComboBox_PrefixSelect.SelectedIndex == 2)
                    {
                        tempSytaZoParams.GenAliasParams.IsElementTypePrefixSelected = true;
                    }
                    else
                    {
                        if (ComboBox_PrefixSelect.SelectedIndex == 3)
                        {
                            tempSytaZoParams.GenAliasParams.IsElementTypeAndTextPrefixSelected = true;
                        }
                    }
                }
                
                if (ComboBox_SuffixSelect.SelectedIndex == 1)
                {
                    tempSytaZoParams.GenAliasParams.IsTextSuffixSelected = true;
                }
                else
                {
                    if (ComboBox_SuffixSelect.SelectedIndex == 2)
                    {
                        tempSytaZoParams.GenAliasParams.IsElementTypeSuffixSelected = true;
                    }
                    else
                    {
                        if (ComboBox_SuffixSelect.SelectedIndex == 3)
                        {
                            tempSytaZoParams.GenAliasParams.IsElementTypeAndTextSuffixSelected = true;
                        }
                    }
                }
                // Reverses the offset used in UpdateEditSettings: index 0 stores -1 and index 3
                // stores 2.
                tempSytaZoParams.GenAliasParams.LeadingZeros = ComboBox_LeadingZeros.SelectedIndex - 1;

                int sn = 0;
                // If parsing fails, for example on empty text, sn stays 0, so 0 is stored as the
                // starting number.
                Int32.TryParse(StartingNumber.Text, out sn);
                tempSytaZoParams.GenAliasParams.StartingNumber = sn;

                if (GenAlias_ChkBox_IncrementStartingNumber.IsChecked == true)
                {
                    tempSytaZoParams.GenAliasParams.IncrementStartingNumber = true;
                }
                else
                {
                    tempSytaZoParams.GenAliasParams.IncrementStartingNumber = false;
                }
                if (ComboBox_ObjectType.SelectedIndex > -1)
                {
                    // The "All" choice is stored as an empty string; any other value is stored as
                    // shown.
                    tempSytaZoParams.GenAliasParams.SelectedObjectType = ComboBox_ObjectType.SelectedValue.ToString() == "All" ? "" : ComboBox_ObjectType.SelectedValue.ToString();
                }
                if (ComboBox_ExtEltOptions.SelectedIndex > -1)
                {
                    // Matching uses exact lowercased option text. Text that matches none of the
                    // three leaves the previously stored option unchanged.
                    if (ComboBox_ExtEltOptions.SelectedValue.ToString().ToLower() == "abort if external elements found")
                    {
                        tempSytaZoParams.GenAliasParams.ElementsOption = DiagramGenAliasFilteringOptions.ABORT;
                    }
                    if (ComboBox_ExtEltOptions.SelectedValue.ToString().ToLower() == "ignore external elements")
                    {
                        tempSytaZoParams.GenAliasParams.ElementsOption = DiagramGenAliasFilteringOptions.IGNORE;
                    }
                    if (ComboBox_ExtEltOptions.SelectedValue.ToString().ToLower() == "update external elements")
                    {
                        tempSytaZoParams.GenAliasParams.ElementsOption = DiagramGenAliasFilteringOptions.INCLUDE;
                    }
                }
                // A save failure is logged and shown in a message box, but txtError stays empty.
                // BtSettings_Click therefore still leaves edit mode.
                try
                {
                    _sytaZoParamsManager.SaveToEA(tempSytaZoParams);
                }
                catch (Exception E)
                {
                    LoggerManager.Instance.WriteException(E);
                    MsgBox.Instance.showExceptionMsgBox(E);
                }
                GenAliasSettings.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Rebuilds the non-edit view: resets _menuChoice, clears the description and error, and
        /// picks the notification for the chosen direction or for _menu when none is chosen. The
        /// summary is always rendered for _menu, and its panel is hidden when the summary is empty.
        /// </summary>
        private void UpdateCurrentSettings()
        {
            _menuChoice = _menu;
            txtDescription.Text = "";
            txtError.Text = "";

            if (ComboOptionList.SelectedIndex > -1)
            {
                if (ComboOptionList.SelectedValue.ToString() == _dirTP)
                {
                    _menuChoice = SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER;
                }
                else if (ComboOptionList.SelectedValue.ToString() == _dirLR)
                {
                    _menuChoice = SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER_1;
                }
                LoggerManager.Instance.DebugWriteLn("++ UpdateCurrentSettings _menuChoice = " + _menuChoice.ToString());
                txtDescription.Text = _messageManager.getNotificationMessage(_diag, _menuChoice);
            }
            else
            {
                txtDescription.Text = _messageManager.getNotificationMessage(_diag, _menu);
            }
            updateBtnSave();

            txtSettingsList.Text = _sytaZoParamsManager.renderSettings(_menu);
            LoggerManager.Instance.DebugWriteLn("++ txtSettingsList " + txtSettingsList.Text);
            if (txtSettingsList.Text.Length == 0)
            { 
                stackSettings.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                stackSettings.Visibility = Visibility.Visible;
            }
        }

        // validate for integers only
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Input already handled by another handler is left alone. Otherwise any non-digit
            // marks it handled, which blocks it: "12" passes and "1a" is rejected.
            if (!e.Handled)
            {
                Regex regex = new Regex("[^0-9]+");
                e.Handled = regex.IsMatch(e.Text);
            }
        }

        // update prefix text visibility regarding the selected option
        private void UpdatePrefixTextVisibility(object sender, SelectionChangedEventArgs e)
        {
            UpdatePrefixTextVisibility();
        }
        // update prefix text visibility regarding the selected option
        private void UpdatePrefixTextVisibility()
        {
            // Any prefix option whose item text contains "text" shows the prefix text box; all
            // other options hide it.
            if (ComboBox_PrefixSelect.SelectedItem.ToString().ToLower().Contains("text"))
            {
                AliasPrefixText.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            else
            {
                AliasPrefixText.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
        }

        // update suffix text visibility regarding the selected option
        private void UpdateSuffixTextVisibility(object sender, SelectionChangedEventArgs e)
        {
            UpdateSuffixTextVisibility();
        }
        // update suffix text visibility regarding the selected option
        private void UpdateSuffixTextVisibility()
        {
            
            // Same rule as the prefix: a suffix option containing "text" shows the suffix text
            // box, otherwise it is hidden.
            if (ComboBox_SuffixSelect.SelectedItem.ToString().ToLower().Contains("text"))
            {
                AliasSuffixText.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            else
            {
                AliasSuffixText.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
        }
    }
}
