/*
 * Edits add-in settings in a WPF control hosted in a window. Three general switches come from an
 * AddinSettings file, while the sorting, alias and breadcrumb options are read from and written to
 * the EA repository through SytaZoParametersManager. Every constructor overload ends in the
 * three-argument one, which calls InitializeComponent and copies the stored values into the
 * controls. Save checks the alias and tagged-value text, builds a fresh parameter object from the
 * controls, writes the settings file only when a general switch changed, stores the parameters in
 * EA and closes the parent window. Default wipes both stores after the user confirms, and Cancel
 * only closes.
 */
using EA;
using sytazo.app;
using sytazo.common;
using sytazo.tools.configfile;
using sytazo.tools.gui;
using sytazo.tools.links;
using sytazo.tools.logger;
using sytazo.tools.msgbox;
using sytazo.tools.parameters;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace sytazo.gui.wpf
{
    /// <summary>
    /// Interaction logic for SettingsScreen.xaml
    /// </summary>
    public partial class SettingsScreen : UserControl
    {
        /// <summary>
        /// Repository used
        /// </summary>
        private Repository _repository;

        /// <summary>
        /// The host form and menu are set only by the overloads that take them. They are assigned
        /// after the chained three-argument constructor has already loaded the controls, so nothing
        /// in that load can read them.
        /// </summary>
        private UserControl _activeForm;
        private SytaZoFeaturesMenu _activeMenu;

        /// <summary>
        /// The package, element and index lists are filled only by the overloads that receive them
        /// and stay null otherwise.
        /// </summary>
        private Package _activeFormPkg = null;
        private Element _activeFormElt = null;
        private List<string> _indexNames = null;
        private List<int> _indexValues = null;

        /// <summary>
        /// Constructor called by the master form
        /// </summary>
        /// <param name="repo">EA Repository where sytazo is running</param>
        public SettingsScreen(Repository repo, int tabIndex, bool DonateEnabled, UserControl activeForm, Package activeFormPkg, SytaZoFeaturesMenu activeMenu)
          : this(repo, tabIndex, DonateEnabled, activeForm, activeMenu)
        {
            // Runs after the chained constructor, so the controls are already built and filled
            // when the package is recorded.
            _activeFormPkg = activeFormPkg;
        }

        public SettingsScreen(Repository repo, int tabIndex, UserControl activeForm, bool DonateEnabled, SytaZoFeaturesMenu activeMenu, List<string> indexNames, List<int> indexValues)
          : this(repo, tabIndex, DonateEnabled, activeForm, activeMenu)
        {
            // Both lists are stored as given, with no copy and no check that names and values have
            // the same length.
            _indexNames = indexNames;
            _indexValues = indexValues;
        }

        public SettingsScreen(Repository repo, int tabIndex, UserControl activeForm, bool DonateEnabled, Element activeFormElt, SytaZoFeaturesMenu activeMenu, List<string> indexNames, List<int> indexValues)
            : this(repo, tabIndex, activeForm, DonateEnabled, activeMenu, indexNames, indexValues)
        {
            // Chains through the index-list overload, so the lists are set before the element is
            // stored.
            _activeFormElt = activeFormElt;
        }

        public SettingsScreen(Repository repo, int tabIndex, bool DonateEnabled, UserControl activeForm, Package activeFormPkg, Element activeFormElt, SytaZoFeaturesMenu activeMenu, List<string> indexNames, List<int> indexValues)
            : this(repo, tabIndex, activeForm, DonateEnabled, activeMenu, indexNames, indexValues)
        {
            // Stores the package and element together; the index lists, form and menu come from
            // the chained overloads.
            _activeFormPkg = activeFormPkg;
            _activeFormElt = activeFormElt;
        }

        public SettingsScreen(Repository repo, int tabIndex, bool DonateEnabled, UserControl activeForm, SytaZoFeaturesMenu activeMenu)
          : this(repo, tabIndex, DonateEnabled)
        {
            // The chained three-argument constructor runs first, so the controls are built and
            // filled before the form and menu are stored.
            _activeForm = activeForm;
            _activeMenu = activeMenu;
        }

        /// <summary>
        /// Constructor called by default (e.g by EA)
        /// </summary>
        /// <param name="repo">EA Repository where sytazo is running</param>
        public SettingsScreen(Repository repo, bool DonateEnabled) : this(repo, 0, DonateEnabled)  // Call constructor with tabIndex = 0
        {
            // A tab index of 0 keeps whichever tab the XAML selects by default, because the
            // three-argument constructor changes the selection only for indexes above 0.
            LoggerManager.Instance.DebugWriteLn("New SettingsScreen called");
        }

        /// <summary>
        /// sytaZo current version
        /// </summary>
        private string _sytazoVersion = Constants.VERSION;

        /// <summary>
        /// sytaZo current build id
        /// </summary>
        private string _sytazoBuild = Constants.BUILD;

        /// <summary>
        /// Settings manager
        /// </summary>
        private AddinSettings _configFile = new AddinSettings();

        /// <summary>
        /// Links manager
        /// </summary>
        private LinksManager _linksManager = new LinksManager();

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="repo">EA Repository where sytazo is running</param>
        public SettingsScreen(Repository repo, int tabIndex, bool DonateEnabled)
        {
            // Repository
            _repository = repo;

            // Sytazo params
            SytaZoParametersManager sytaZoParamsManager = new SytaZoParametersManager(_repository);
            // This manager is used here only to read the current parameters; Save creates its own
            // instance for writing.
            LoggerManager.Instance.DebugWriteLn("sytaZoParamsManager created");
            // The parameters are read before InitializeComponent because reading them needs no
            // controls. They are copied into the controls only after that call.
            var sytaZoParams = (sytaZoParamsManager as ISytaZoParametersManager).GetSytazoParameters();

            // Init
            InitializeComponent();

            // App settings
            General_ChkBox_IsHotKeysEnabled.IsChecked = _configFile.IsHotKeyEnabled;
            // The three General checkboxes come from the AddinSettings file rather than from the
            // EA parameters, and Save writes them back to that file.
            General_ChkBox_IsSysMLEnabled.IsChecked = _configFile.IsSysMLEnabled;
            General_ChkBox_IsFindinDiagsFullPathEnabled.IsChecked = _configFile.IsFindInAllDiagramsFullPathEnabled;

            // Sorting by
            Sortby_ChkBox_SortIntInStringValues.IsChecked = sytaZoParams.SortByParams.IsSortIntInStringValues;
            Sortby_ChkBox_SortNumberingSeq.IsChecked = sytaZoParams.SortByParams.IsSortNumberingSeq;
            Sortby_ChkBox_IsSortingCaseSensitive.IsChecked = sytaZoParams.SortByParams.IsSortingCaseSensitive;
            Sortby_ChkBox_IncludePackageTree.IsChecked = sytaZoParams.SortByParams.IncludePackageTree;
            Sortby_ChkBox_SortSubElements.IsChecked = sytaZoParams.SortByParams.SortSubElements;
            // The two radio buttons are set as a pair so that exactly one is checked. Save reads
            // them back into IsCustomTVName.
            if (sytaZoParams.SortByParams.IsCustomTVName)
            {
                radioCustomTVLabel.IsChecked = true;
                radioDefaultTVLabel.IsChecked = false;
            }
            else
            {
                radioCustomTVLabel.IsChecked = false;
                radioDefaultTVLabel.IsChecked = true;
            }
            // The custom name is loaded even when the default label is chosen, so the text is
            // still there if the user switches to the custom label.
            customTVName.Text = sytaZoParams.SortByParams.CustomTVName;
            Sortby_ChkBox_IsIgnoreExternalEtsDiagSorting.IsChecked = sytaZoParams.SortByParams.IsIgnoreExternalEts;

            // Diagram sorting
            if (sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.CreatedDate_Asc)
            {
                // Combo indexes 0 to 3 stand for CreatedDate_Asc, CreatedDate_Desc,
                // ModifiedDate_Asc and ModifiedDate_Desc. Any other enum value leaves the XAML
                // selection unchanged. Save maps back by item text rather than by index, so the
                // item order and texts must stay in step with this mapping.
                ComboBox_DiagramOptions.SelectedIndex = 0;
            }
            else
            {
                if (sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.CreatedDate_Desc)
                {
                    ComboBox_DiagramOptions.SelectedIndex = 1;
                }
                else
                {
                    if (sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.ModifiedDate_Asc)
                    {
                        ComboBox_DiagramOptions.SelectedIndex = 2;
                    }
                    else
                    {
                        if (sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.ModifiedDate_Desc)
                        {
                            ComboBox_DiagramOptions.SelectedIndex = 3;
                        }
                    }
                }
            }
            // Logs the resulting index, which keeps its earlier value when no branch above
            // matched.
            LoggerManager.Instance.DebugWriteLn(String.Format("Loading Sorting Diagrams -> ComboBox_DiagramOptions.SelectedIndex = {0}", ComboBox_DiagramOptions.SelectedIndex));

            // Prefix Setting
            if (sytaZoParams.GenAliasParams.IsTextPrefixSelected == true)
            {
                // The prefix modes exclude each other: text is index 1, element type is 2, element
                // type plus text is 3, and 0 means no flag is set. The text box is visible only
                // for the two modes that use text. The flags are tested in this order, so if
                // several were true the text mode would win.
                ComboBox_PrefixSelect.SelectedIndex = 1;
                AliasPrefixText.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (sytaZoParams.GenAliasParams.IsElementTypePrefixSelected == true)
                {
                    ComboBox_PrefixSelect.SelectedIndex = 2;
                    AliasPrefixText.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    if (sytaZoParams.GenAliasParams.IsElementTypeAndTextPrefixSelected == true)
                    {
                        ComboBox_PrefixSelect.SelectedIndex = 3;
                        AliasPrefixText.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        ComboBox_PrefixSelect.SelectedIndex = 0;
                        AliasPrefixText.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
            }
            // The text is loaded whatever the mode, so a hidden text box still holds its earlier
            // value and Save stores it again.
            AliasPrefixText.Text = sytaZoParams.GenAliasParams.PrefixText;

            // Suffix Setting
            if (sytaZoParams.GenAliasParams.IsTextSuffixSelected == true)
            {
                // Uses the same index layout as the prefix combo: 1 is text, 2 is element type, 3
                // is element type plus text, and 0 is none.
                ComboBox_SuffixSelect.SelectedIndex = 1;
                AliasSuffixText.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (sytaZoParams.GenAliasParams.IsElementTypeSuffixSelected == true)
                {
                    ComboBox_SuffixSelect.SelectedIndex = 2;
                    AliasSuffixText.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    if (sytaZoParams.GenAliasParams.IsElementTypeAndTextSuffixSelected == true)
                    {
                        ComboBox_SuffixSelect.SelectedIndex = 3;
                        AliasSuffixText.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        ComboBox_SuffixSelect.SelectedIndex = 0;
                        AliasSuffixText.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
            }
            // As with the prefix, the stored suffix text stays in its box while the box is hidden.
            AliasSuffixText.Text = sytaZoParams.GenAliasParams.SuffixText;

            // Leading Zeros 
            ComboBox_LeadingZeros.SelectedIndex = sytaZoParams.GenAliasParams.LeadingZeros + 1;
            // The combo index is the stored count plus one, so index 0 stands for LeadingZeros -1.
            // For example, 3 leading zeros selects index 4, and Save subtracts one again.
            LoggerManager.Instance.DebugWriteLn(String.Format("Loading Gen Alias Leading zeros -> ComboBox_LeadingZeros.SelectedIndex = {0}", ComboBox_LeadingZeros.SelectedIndex));

            // Starting Number
            StartingNumber.Text = sytaZoParams.GenAliasParams.StartingNumber.ToString();
            // Save parses the starting number text back with Int32.TryParse, so the round trip
            // works only while the text stays a plain integer.
            GenAlias_ChkBox_IncrementStartingNumber.IsChecked = sytaZoParams.GenAliasParams.IncrementStartingNumber;

            // Source / Object Type
            ComboBox_ObjectType.SelectedValue = sytaZoParams.GenAliasParams.SelectedObjectType;
            // SelectedValue is matched against the items' selected-value path. If no item equals
            // the stored type, nothing is selected and this log line shows the mismatch; Save then
            // leaves SelectedObjectType at its default.
            LoggerManager.Instance.DebugWriteLn(String.Format("Loading Gen Alias Object Type -> ComboBox_ObjectType.SelectedValue  = {0} ? sytaZoParams.GenAliasParams.SelectedObjectType = {1}", ComboBox_ObjectType.SelectedValue, sytaZoParams.GenAliasParams.SelectedObjectType));

            // External Elements
            if (sytaZoParams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.ABORT)
            {
                // The external-element options map ABORT to 0, IGNORE to 1 and INCLUDE to 2. Save
                // converts back by comparing the lowercase item text.
                ComboBox_ExtEltOptions.SelectedIndex = 0;
            }
            else
            {
                if (sytaZoParams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.IGNORE)
                {
                    ComboBox_ExtEltOptions.SelectedIndex = 1;
                }
                else
                {
                    if (sytaZoParams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.INCLUDE)
                    {
                        ComboBox_ExtEltOptions.SelectedIndex = 2;
                    }
                }
            }
            // An unrecognised option leaves the combo's earlier selection, which this log line
            // shows.
            LoggerManager.Instance.DebugWriteLn(String.Format("Loading Gen Alias Filter -> ComboBox_ExtEltOptions.SelectedIndex = {0}", ComboBox_ExtEltOptions.SelectedIndex));

            // App
            if (sytaZoParams.BCrumbParams.IsCompositeElementsEnabled == true)
            {
                // Each breadcrumb checkbox mirrors one BCrumbParams flag. Select All and Select
                // None change only these four boxes, not the stored values.
                BCrumb_ChkBox_Composite.IsChecked = true;
            }
            else
            {
                BCrumb_ChkBox_Composite.IsChecked = false;
            }
            if (sytaZoParams.BCrumbParams.IsPackagesEnabled == true)
            {
                BCrumb_ChkBox_Packages.IsChecked = true;
            }
            else
            {
                BCrumb_ChkBox_Packages.IsChecked = false;
            }
            if (sytaZoParams.BCrumbParams.IsHyperlinksEnabled == true)
            {
                BCrumb_ChkBox_Hyperlinks.IsChecked = true;
            }
            else
            {
                BCrumb_ChkBox_Hyperlinks.IsChecked = false;
            }
            if (sytaZoParams.BCrumbParams.IsNavCellsEnabled == true)
            {
                BCrumb_ChkBox_NavCells.IsChecked = true;
            }
            else
            {
                BCrumb_ChkBox_NavCells.IsChecked = false;
            }

            // The donate button is only hidden, so it still keeps its space in the layout.
            if(DonateEnabled == false)
            {
                btnDonate.Visibility = Visibility.Hidden;
            }

            // Logo
            logo.Source = WPFHelper.Instance.ConvertImage(Properties.Resources.ea_utils_logo);


            // About  
            sytaZoVersion.Text = "sytaZo version " + _sytazoVersion + " (build " + _sytazoBuild + ")";

            // Repository
            _repository = repo;

            // TabIndexSelected
            if (tabIndex > 0)
            {
                // Only indexes above 0 change the selected tab; 0 or a negative value keeps the
                // XAML default.
                this.SettingsControls.SelectedIndex = tabIndex;
            }

        }

        /// <summary>
        /// Open HelpKeyboardShortcut
        /// </summary>
        private void OpenHelpKeyboardShortcut(object sender, MouseButtonEventArgs e)
        {
            // Each link handler asks LinksManager for the address of one enum entry and passes it
            // to Process.Start. Process.Start opens the address with the system handler for it.
            Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_KEYBOARD_SHORTCUTS));
        }

        /// <summary>
        /// Open Site
        /// </summary>
        private void OpenSite(object sender, MouseButtonEventArgs e)
        {
            Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HOME));
        }

        /// <summary>
        /// Open Help
        /// </summary>
        private void OpenHelp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP));
        }

        /// <summary>
        /// Open PayPal Link
        /// </summary>
        private void OpenPayPal(object sender, RoutedEventArgs e)
        {
            // Wired to a routed click event instead of a mouse-button event, but otherwise works
            // like the other link handlers.
            Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.PAYPAL));
        }

        /// <summary>
        /// Triggered when cancel button is clicked
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Close Window
            LoggerManager.Instance.DebugWriteLn("Cancel: close window");
            (Parent as Window)?.Close();
        }

        /// <summary>
        /// Triggered when save button is clicked
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {

            // ------------------------------
            //      Update params / save
            // ------------------------------

            // Checks before proceeding with update
            if ((ComboBox_SuffixSelect.SelectedItem.ToString().ToLower().Contains("text")) &&
                string.IsNullOrEmpty(AliasSuffixText.Text) &&
                (ComboBox_PrefixSelect.SelectedItem.ToString().ToLower().Contains("text")) &&
                string.IsNullOrEmpty(AliasPrefixText.Text))
            {
                // The combined case is checked first so that both missing values are reported in
                // one message. The two single checks below then catch each side alone. A mode
                // needs text when its item text contains "text", the same test that drives the
                // text boxes' visibility.
                MsgBox.Instance.showMsgBox("[Generate Alias Settings] The prefix and suffix text values must be provided.");
                return;
            }

            if ((ComboBox_SuffixSelect.SelectedItem.ToString().ToLower().Contains("text")) && string.IsNullOrEmpty(AliasSuffixText.Text))
            {
                MsgBox.Instance.showMsgBox("[Generate Alias Settings] The suffix text value must be provided.");
                return;
            }

            if ((ComboBox_PrefixSelect.SelectedItem.ToString().ToLower().Contains("text")) && string.IsNullOrEmpty(AliasPrefixText.Text))
            {
                MsgBox.Instance.showMsgBox("[Generate Alias Settings] The prefix text value must be provided.");
                return;
            }

            // A custom tagged-value label with an empty name is rejected. An empty name with the
            // default label is accepted and saved.
            if ((radioCustomTVLabel.IsChecked == true) && string.IsNullOrEmpty(customTVName.Text))
            {
                MsgBox.Instance.showMsgBox("[Sorting Settings] The Custom tagged Value name must be provided.");
                return;
            }

            // Variable init
            LoggerManager.Instance.DebugWriteLn("btnSave Clicked ");
            // The parameters are rebuilt from scratch rather than updated on the loaded object.
            // Any field not set below keeps whatever new SytazoParameters() gives it.
            SytazoParameters sytaZoParams = new SytazoParameters();
            // A new manager instance is used for writing; its SaveToEA call near the end is the
            // step that can throw.
            ISytaZoParametersManager sytaZoParamsManager = new SytaZoParametersManager(_repository);

            // Sorting
            if (Sortby_ChkBox_SortIntInStringValues.IsChecked == true)
            {
                // IsChecked is bool?, so comparing it with true treats both false and null as
                // false.
                sytaZoParams.SortByParams.IsSortIntInStringValues = true;
            }
            else
            {
                sytaZoParams.SortByParams.IsSortIntInStringValues = false;
            }

            if (Sortby_ChkBox_SortNumberingSeq.IsChecked == true)
            {
                sytaZoParams.SortByParams.IsSortNumberingSeq = true;
            }
            else
            {
                sytaZoParams.SortByParams.IsSortNumberingSeq = false;
            }

            if (Sortby_ChkBox_IsSortingCaseSensitive.IsChecked == true)
            {
                sytaZoParams.SortByParams.IsSortingCaseSensitive = true;
            }
            else
            {
                sytaZoParams.SortByParams.IsSortingCaseSensitive = false;
            }

            if (Sortby_ChkBox_IncludePackageTree.IsChecked == true)
            {
                sytaZoParams.SortByParams.IncludePackageTree = true;
            }
            else
            {
                sytaZoParams.SortByParams.IncludePackageTree = false;
            }

            if (Sortby_ChkBox_SortSubElements.IsChecked == true)
            {
                sytaZoParams.SortByParams.SortSubElements = true;
            }
            else
            {
                sytaZoParams.SortByParams.SortSubElements = false;
            }

            // The two radios are read independently. If neither were checked, IsCustomTVName would
            // keep its default.
            if (radioCustomTVLabel.IsChecked == true)
            {
                sytaZoParams.SortByParams.IsCustomTVName = true;
            }
            if (radioDefaultTVLabel.IsChecked == true)
            {
                sytaZoParams.SortByParams.IsCustomTVName = false;
            }
            // The name is stored even when the default label is chosen, matching how the
            // constructor loads it.
            sytaZoParams.SortByParams.CustomTVName = customTVName.Text;

            if (Sortby_ChkBox_IsIgnoreExternalEtsDiagSorting.IsChecked == true)
            {
                sytaZoParams.SortByParams.IsIgnoreExternalEts = true;
            }
            else
            {
                sytaZoParams.SortByParams.IsIgnoreExternalEts = false;
            }

            LoggerManager.Instance.DebugWriteLn("Saving Params with ComboBox_DiagramOptions.SelectedValue = " + ComboBox_DiagramOptions.SelectedValue.ToString());
            // Matching uses the lowercase item text. Any selected text other than the first three
            // falls through to ModifiedDate_Desc, and no selection keeps the default. For example,
            // "Modified Date (Ascending Order)" lowercases to a match for ModifiedDate_Asc.
            if (!(ComboBox_DiagramOptions.SelectedIndex < 0))
            {
                // Use of ToLower to avoid mistake due to Uppercase/Lowercase entries.
                if (ComboBox_DiagramOptions.SelectedValue.ToString().ToLower() == "created date (ascending order)")
                {
                    sytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.CreatedDate_Asc;
                }
                else
                {
                    if (ComboBox_DiagramOptions.SelectedValue.ToString().ToLower() == "created date (descending order)")
                    {
                        sytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.CreatedDate_Desc;
                    }
                    else
                    {
                        if (ComboBox_DiagramOptions.SelectedValue.ToString().ToLower() == "modified date (ascending order)")
                        {
                            sytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.ModifiedDate_Asc;
                        }
                        else
                        {
                            sytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.ModifiedDate_Desc;
                        }
                    }
                }

            }
            LoggerManager.Instance.DebugWriteLn(String.Format("-> UpdatedParam.SortByParams.DiagramSortingOption = {0}", sytaZoParams.SortByParams.DiagramSortingOption));

            // Generate alias
            sytaZoParams.GenAliasParams.PrefixText = AliasPrefixText.Text;
            sytaZoParams.GenAliasParams.SuffixText = AliasSuffixText.Text;
            // All six mode flags are cleared first, so at most one prefix flag and at most one
            // suffix flag end up set. Index 0 leaves one side all false, which the constructor
            // loads back as index 0.
            sytaZoParams.GenAliasParams.IsTextPrefixSelected = false;
            sytaZoParams.GenAliasParams.IsElementTypePrefixSelected = false;
            sytaZoParams.GenAliasParams.IsElementTypeAndTextPrefixSelected = false;
            sytaZoParams.GenAliasParams.IsTextSuffixSelected = false;
            sytaZoParams.GenAliasParams.IsElementTypeSuffixSelected = false;
            sytaZoParams.GenAliasParams.IsElementTypeAndTextSuffixSelected = false;
            // Saved by index, not by text, using the same 1, 2, 3 layout the constructor uses to
            // load.
            if (ComboBox_PrefixSelect.SelectedIndex == 1)
            {
                sytaZoParams.GenAliasParams.IsTextPrefixSelected = true;
            }
            else
            {
                if (ComboBox_PrefixSelect.SelectedIndex == 2)
                {
                    sytaZoParams.GenAliasParams.IsElementTypePrefixSelected = true;
                }
                else
                {
                    if (ComboBox_PrefixSelect.SelectedIndex == 3)
                    {
                        sytaZoParams.GenAliasParams.IsElementTypeAndTextPrefixSelected = true;
                    }
                }
            }

            // The suffix flags follow the same index layout as the prefix flags above.
            if (ComboBox_SuffixSelect.SelectedIndex == 1)
            {
                sytaZoParams.GenAliasParams.IsTextSuffixSelected = true;
            }
            else
            {
                if (ComboBox_SuffixSelect.SelectedIndex == 2)
                {
                    sytaZoParams.GenAliasParams.IsElementTypeSuffixSelected = true;
                }
                else
                {
                    if (ComboBox_SuffixSelect.SelectedIndex == 3)
                    {
                        sytaZoParams.GenAliasParams.IsElementTypeAndTextSuffixSelected = true;
                    }
                }
            }

            LoggerManager.Instance.DebugWriteLn("GenAliasParams Prefix Text = " + sytaZoParams.GenAliasParams.PrefixText);
            LoggerManager.Instance.DebugWriteLn("GenAliasParams Suffix Text = " + sytaZoParams.GenAliasParams.SuffixText);
            LoggerManager.Instance.DebugWriteLn("GenAliasParams Prefix selection Text = " + sytaZoParams.GenAliasParams.IsTextPrefixSelected + ", Elt Type = " + sytaZoParams.GenAliasParams.IsElementTypePrefixSelected + ", Elt Type + Text = " + sytaZoParams.GenAliasParams.IsElementTypeAndTextPrefixSelected);
            LoggerManager.Instance.DebugWriteLn("GenAliasParams Suffix selection Text = " + sytaZoParams.GenAliasParams.IsTextSuffixSelected + ", Elt Type = " + sytaZoParams.GenAliasParams.IsElementTypeSuffixSelected + ", Elt Type + Text = " + sytaZoParams.GenAliasParams.IsElementTypeAndTextSuffixSelected);

            // Reverses the load offset: index 0 saves -1 and index 4 saves 3.
            sytaZoParams.GenAliasParams.LeadingZeros = ComboBox_LeadingZeros.SelectedIndex - 1;
            int numberValue;
            // TryParse leaves 0 when parsing fails. An empty box, or a value beyond the Int32
            // range such as 99999999999, therefore saves 0, because the return value is not
            // checked.
            Int32.TryParse(StartingNumber.Text, out numberValue);
            sytaZoParams.GenAliasParams.StartingNumber = numberValue;

            if (GenAlias_ChkBox_IncrementStartingNumber.IsChecked == true)
            {
                sytaZoParams.GenAliasParams.IncrementStartingNumber = true;
            }
            else
            {
                sytaZoParams.GenAliasParams.IncrementStartingNumber = false;
            }

            if (ComboBox_ObjectType.SelectedIndex > -1)
            {
                // "All" is stored as an empty string, and any other type name is stored as shown.
                // With nothing selected, the field keeps its default.
                sytaZoParams.GenAliasParams.SelectedObjectType = ComboBox_ObjectType.SelectedValue.ToString() == "All" ? "" : ComboBox_ObjectType.SelectedValue.ToString();
            }

            LoggerManager.Instance.DebugWriteLn("Saving Params with ComboBox_ExtEltOptions.SelectedValue = " + ComboBox_ExtEltOptions.SelectedValue.ToString());
            // Unlike the diagram combo, there is no fall-through branch here. Text that matches
            // none of the three options leaves ElementsOption at its default.
            if (!(ComboBox_ExtEltOptions.SelectedIndex < 0))
            {
                // Use of ToLower to avoid mistake due to Uppercase/Lowercase entries.
                if (ComboBox_ExtEltOptions.SelectedValue.ToString().ToLower() == "abort if external elements found")
                {
                    sytaZoParams.GenAliasParams.ElementsOption = DiagramGenAliasFilteringOptions.ABORT;
                }
                else
                {
                    if (ComboBox_ExtEltOptions.SelectedValue.ToString().ToLower() == "ignore external elements")
                    {
                        sytaZoParams.GenAliasParams.ElementsOption = DiagramGenAliasFilteringOptions.IGNORE;
                    }
                    else
                    {
                        if (ComboBox_ExtEltOptions.SelectedValue.ToString().ToLower() == "update external elements")
                        {
                            // The "update" item maps to INCLUDE, so the enum name and the item
                            // text differ.
                            sytaZoParams.GenAliasParams.ElementsOption = DiagramGenAliasFilteringOptions.INCLUDE;
                        }
                    }
                }
            }
            LoggerManager.Instance.DebugWriteLn(String.Format("-> UpdatedParam.GenAliasParams.ElementsOption = {0}", sytaZoParams.GenAliasParams.ElementsOption));

            // App
            if (BCrumb_ChkBox_Composite.IsChecked == true)
            {
                // The breadcrumb flags are copied one to one from the four checkboxes.
                sytaZoParams.BCrumbParams.IsCompositeElementsEnabled = true;
            }
            else
            {
                sytaZoParams.BCrumbParams.IsCompositeElementsEnabled = false;
            }

            if (BCrumb_ChkBox_Packages.IsChecked == true)
            {
                sytaZoParams.BCrumbParams.IsPackagesEnabled = true;
            }
            else
            {
                sytaZoParams.BCrumbParams.IsPackagesEnabled = false;
            }

            if (BCrumb_ChkBox_Hyperlinks.IsChecked == true)
            {
                sytaZoParams.BCrumbParams.IsHyperlinksEnabled = true;
            }
            else
            {
                sytaZoParams.BCrumbParams.IsHyperlinksEnabled = false;
            }

            if (BCrumb_ChkBox_NavCells.IsChecked == true)
            {
                sytaZoParams.BCrumbParams.IsNavCellsEnabled = true;
            }
            else
            {
                sytaZoParams.BCrumbParams.IsNavCellsEnabled = false;
            }

            // Check if some params are different from config file
            if (General_ChkBox_IsHotKeysEnabled.IsChecked != _configFile.IsHotKeyEnabled ||
                General_ChkBox_IsSysMLEnabled.IsChecked != _configFile.IsSysMLEnabled ||
                General_ChkBox_IsFindinDiagsFullPathEnabled.IsChecked != _configFile.IsFindInAllDiagramsFullPathEnabled)
            {
                // The settings file is rewritten only when one of the three switches differs from
                // the loaded value. It is written before the EA save, so it stays changed even if
                // SaveToEA throws below.
                _configFile.IsHotKeyEnabled = (bool)General_ChkBox_IsHotKeysEnabled.IsChecked;
                _configFile.IsSysMLEnabled = (bool)General_ChkBox_IsSysMLEnabled.IsChecked;
                _configFile.IsFindInAllDiagramsFullPathEnabled = (bool)General_ChkBox_IsFindinDiagsFullPathEnabled.IsChecked;
                _configFile.SaveSettings();
            }

            try
            {
                // Render output is logged before saving, so the debug log holds the exact values
                // sent to EA.
                LoggerManager.Instance.DebugWriteLn(sytaZoParams.Render());
                sytaZoParamsManager.SaveToEA(sytaZoParams);

                // Close Window
                LoggerManager.Instance.DebugWriteLn("Save settings > close window");
                (Parent as Window)?.Close();
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown, and the window stays open with the
                // user's edits so Save can be tried again.
                LoggerManager.Instance.WriteException(ex);
                MsgBox.Instance.showExceptionMsgBox(ex);
            }
        }

        /// <summary>
        /// Triggered when default button is clicked
        /// </summary>
        private void BtnDefault_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is reset unless the user answers yes; answering no leaves the window open
            // and unchanged.
            if (MsgBox.Instance.bShowMsgBoxYesNo("This will DELETE all current sytaZo settings and close this window." + Environment.NewLine + "Would you like to proceed?"))
            {
                // Params
                ISytaZoParametersManager sytaZoParamsManager = new SytaZoParametersManager(_repository);
                try
                {
                    // A failed EA reset is only reported. The settings file below is still reset
                    // and the window still closes.
                    sytaZoParamsManager.ResetEASettings();
                }
                catch (Exception ex)
                {
                    MsgBox.Instance.showMsgBox("Error (exception) found with the following message: " + ex.Message + " - source : " + ex.Source);
                }

                // AppSettings
                _configFile.IsHotKeyEnabled = true;
                // All three general switches default to enabled, and these values are written
                // straight to the settings file.
                _configFile.IsSysMLEnabled = true;
                _configFile.IsFindInAllDiagramsFullPathEnabled = true;
                _configFile.SaveSettings();

                // Close Window
                LoggerManager.Instance.DebugWriteLn("Default & Save settings > close window");
                (Parent as Window)?.Close();
            }

            return;
        }

        /// <summary>
        /// Clicking into the custom tagged-value name box selects the custom label, so typing a
        /// name also selects that label. The name check keeps the handler from doing anything if it
        /// is attached to another text box.
        /// </summary>
        private void SelectRadioButton(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var textBox = sender as System.Windows.Controls.TextBox;

            if (textBox != null && textBox.Name == "customTVName")
            {
                radioCustomTVLabel.IsChecked = true;
                radioDefaultTVLabel.IsChecked = false;
            }
        }

        /// <summary>
        /// Blocks typed input that contains any non-digit. The pattern matches one or more
        /// characters outside 0 to 9, and marking the event handled stops that text from being
        /// inserted. Typing "7" passes, while "-" or "a" is rejected. Events already handled
        /// elsewhere are left alone.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            if (!e.Handled)
            {
                var regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
                e.Handled = regex.IsMatch(e.Text);
            }
           
        }

        /// <summary>
        /// SelectionChanged wrapper. The parameterless version below holds the logic, so it can
        /// also be called directly.
        /// </summary>
        private void UpdatePrefixTextVisibility(object sender, SelectionChangedEventArgs e)
        {
            UpdatePrefixTextVisibility();
        }

        private void UpdatePrefixTextVisibility()
        {
            // Uses the same "text" test as Save's validation, so a visible box is exactly one that
            // Save requires to be non-empty. Hidden keeps the box's layout space.
            if (ComboBox_PrefixSelect.SelectedItem.ToString().ToLower().Contains("text"))
            {
                AliasPrefixText.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                AliasPrefixText.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void UpdateSuffixTextVisibility(object sender, SelectionChangedEventArgs e)
        {
            UpdateSuffixTextVisibility();
        }
        private void UpdateSuffixTextVisibility()
        {
            // Mirrors the prefix logic for the suffix box.
            if (ComboBox_SuffixSelect.SelectedItem.ToString().ToLower().Contains("text"))
            {
                AliasSuffixText.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                AliasSuffixText.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Only ticks the four breadcrumb boxes; nothing is stored until Save.
            BCrumb_ChkBox_Composite.IsChecked = true;
            BCrumb_ChkBox_Packages.IsChecked = true;
            BCrumb_ChkBox_Hyperlinks.IsChecked = true;
            BCrumb_ChkBox_NavCells.IsChecked = true;
        }

        private void btnSelectNone_Click(object sender, RoutedEventArgs e)
        {
            // Clears the four breadcrumb boxes. Like Select All, this takes effect only when Save
            // is clicked.
            BCrumb_ChkBox_Composite.IsChecked = false;
            BCrumb_ChkBox_Packages.IsChecked = false;
            BCrumb_ChkBox_Hyperlinks.IsChecked = false;
            BCrumb_ChkBox_NavCells.IsChecked = false;
        }
    }
}
