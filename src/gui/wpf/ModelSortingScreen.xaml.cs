/*
 * Shows a screen for sorting the contents of a selected package, element or diagram in a model
 * repository. The user can pick a sorting option, view or edit the related stored settings, and
 * run the sort away from the UI thread. Each typed constructor first chains to the shared
 * constructor, which lays out the screen for the menu value, and then records which kind of object
 * is active. In the settings panel, UpdateEditSettings loads stored parameters into the edit
 * controls, SaveSettings writes them back, and UpdateCurrentSettings rebuilds the summary and
 * description. BtRun_Click reads the inputs on the UI thread, awaits RunProcess on a worker with a
 * cancellation token, and shares _isThreadRunning and _tokenSource with the cancel and close
 * paths.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using EA;
using sytazo.common;
using sytazo.tools.gui;

using sytazo.app;
using sytazo.tools.hotkey;
using sytazo.tools.logger;
using sytazo.tools.msgbox;
using sytazo.tools.parameters;
using sytazo.tools.links;
using sytazo.tools.messages;

namespace sytazo.gui.wpf
{
	/// <summary>
	/// Interaction logic for ModelSortingScreen.xaml
	/// </summary>
	public partial class ModelSortingScreen : UserControl
	{
		private Repository _repo;
		/// <summary>
		/// After a typed constructor, exactly one of _elt, _pkg and _diag is non-null, and
		/// _activeObjectType says which one RunProcess and UpdateCurrentSettings should use.
		/// </summary>
		private Element _elt;
		private Package _pkg;
		private Package _parentPkg;
		private Diagram _diag;
		private SytaZoFeaturesMenu _menu;
		/// <summary>
		/// _menu is fixed at construction, while _menuChoice holds the narrower value derived from
		/// the current combo selection; UpdateCurrentSettings and RunProcess both reset it to _menu
		/// before refining it.
		/// </summary>
		private SytaZoFeaturesMenu _menuChoice;
		private SytazoParameters _sytaZoParams;
		private ISytaZoParametersManager _sytaZoParamsManager;
		private IUIMessageManager _messageManager;
		private EAType _activeObjectType;
		/// <summary>
		/// These two strings are the combo item contents for the diagram-order directions;
		/// RunProcess and UpdateCurrentSettings compare the selected value against them.
		/// </summary>
		const String _dirTP = "Top to bottom";
		const String _dirLR = "Left to right";

		/// <summary>
		/// A new source is created for each run in BtRun_Click and disposed in its finally block;
		/// CloseScreen cancels it only while a run is flagged as active.
		/// </summary>
		private CancellationTokenSource _tokenSource;
		/// <summary>
		/// Set on the UI thread just before RunProcess starts; cleared by RunProcess before it
		/// returns and by the general exception handler in BtRun_Click.
		/// </summary>
		private bool _isThreadRunning;

		// Getter to bind properties (the second label at the bottom of the screen)
		private ScreenStatusViewModel DataContext
		{
			// Hides the inherited DataContext with a typed view; the cast throws if the bound
			// context is not a ScreenStatusViewModel.
			get { return (ScreenStatusViewModel)base.DataContext; }
		}
		/// <summary>
		/// The chained constructor runs first, so _repo, _menu and _messageManager are already set
		/// when this body uses them.
		/// </summary>
		public ModelSortingScreen(Repository repo, Element elt, SytaZoFeaturesMenu menu) : this(repo, menu)
		{
			_elt = elt;
			_pkg = null;
			_diag = null;

			_activeObjectType = EAType.Element;

			// The parent package is looked up from the element's PackageID and is used only for
			// the selection text.
			_parentPkg = _repo.GetPackageByID(_elt.PackageID);
			txtDescription.Text = _messageManager.getNotificationMessage(_elt, _menu);
			txtSelected.Text = "Selected element: [" + _elt.Name + "] under package [" + _parentPkg.Name + "]";
		}

		public ModelSortingScreen(Repository repo, Package pkg, SytaZoFeaturesMenu menu) : this(repo, menu)
		{
			_pkg = pkg;
			_elt = null;
			_diag = null;

			_activeObjectType = EAType.Package;

			// A ParentID of zero or less is treated as having no parent, so _parentPkg stays null
			// and the text drops the "under package" part.
			_parentPkg = _pkg.ParentID > 0 ? _repo.GetPackageByID(_pkg.ParentID) : null;
			txtDescription.Text = _messageManager.getNotificationMessage(_pkg, _menu);
			txtSelected.Text = "Selected package: [" + _pkg.Name + "]" + (_parentPkg != null ? " under package [" + _parentPkg.Name + "]" : "");
		}

		public ModelSortingScreen(Repository repo, Diagram diag, SytaZoFeaturesMenu menu) : this(repo, menu)
		{
			_diag = diag;
			_pkg = null;
			_elt = null;

			_activeObjectType = EAType.Diagram;

			// A diagram's own package is always looked up here, so the selection text always names
			// it.
			_parentPkg = _repo.GetPackageByID(_diag.PackageID);
			txtDescription.Text = _messageManager.getNotificationMessage(_diag, _menu);
			txtSelected.Text = "Selected diagram: [" + _diag.Name + "] under package [" + _parentPkg.Name + "]";
		}

		/// <summary>
		/// Field initialisers run before any constructor body, so this manager exists before the
		/// constructors run.
		/// </summary>
		readonly LinksManager _linksManager = new LinksManager();
		/// <summary>
		/// Shared setup for all three object kinds. InitializeComponent must run before any named
		/// control is touched. The layout offsets then depend on the menu: the default is help 290
		/// and status 305, CLEAR_SORTING_ORDER gives 120 and 315, and SORT_DIAGRAM_BY_ORDER gives
		/// 155 and 305.
		/// </summary>
		public ModelSortingScreen(Repository repo, SytaZoFeaturesMenu menu)
		{
			_repo = repo;
			_menu = menu;
			InitializeComponent();
			modelSorting_screenHeader.screenMenu = _menu;
			_sytaZoParamsManager = new SytaZoParametersManager(_repo);
			_sytaZoParams = _sytaZoParamsManager.GetSytazoParameters();
			_messageManager = new UIMessageManager(_repo);

			int decreaseWidthHeaderIfButtonCloseHidden = 305;
			int helpPos = 290;
			// All three edit panels start hidden; only UpdateEditSettings makes one visible.
			EltSortBySettings.Visibility = Visibility.Hidden;
			DiagSortBySettings.Visibility = Visibility.Hidden;
			EltDiagOrderSortBySettings.Visibility = Visibility.Hidden;

            LoggerManager.Instance.DebugWriteLn("menu = " + menu.ToString());
            // SORT_DIAGRAMS and CLEAR_SORTING_ORDER need no sorting option, so the option combo is
            // hidden and Run is enabled at once.
            if (_menu == SytaZoFeaturesMenu.SORT_DIAGRAMS)
			{
				modelSorting_screenHeader.screenTitle.Text = "Sort Diagrams";
				ComboOptionTitle.Visibility = Visibility.Hidden;
				ComboOptionList.Visibility = Visibility.Hidden;
				txtSettingsList.Text = _sytaZoParamsManager.renderSettings(_menu);
				btnSave.IsEnabled = true;
				txtDescription.Margin = new Thickness(0, -10, 0, 0);
				refreshStack.Margin = new Thickness(-145, -3, 0, 0);
			}
			else
			{
				modelSorting_screenHeader.screenTitle.Text = "Sort Elements";
				txtSettingsList.Text = _sytaZoParamsManager.renderSettings(_menu);

				if (_menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
				{
					modelSorting_screenHeader.screenTitle.Text += ": Apply the Default Order";
					helpPos = 120;                                             
					decreaseWidthHeaderIfButtonCloseHidden += 10;
					txtDescription.Margin = new Thickness(0, -10, 0, 0);
					ComboOptionTitle.Visibility = Visibility.Hidden;
					ComboOptionList.Visibility = Visibility.Hidden;
					btnSave.IsEnabled = true;
					refreshStack.Margin = new Thickness(-145, -3, 0, 0);
				}
			}

			// The option list is refilled with the two direction items, and Run stays disabled
			// until UpdateCurrentSettings sees a selection.
			if (_menu == SytaZoFeaturesMenu.SORT_DIAGRAM_BY_ORDER)
			{
				modelSorting_screenHeader.screenTitle.Text = "Sort Elements (diagram position)";
				helpPos = 155;
				ComboOptionTitle.Text = "Direction";

				ComboOptionList.Items.Clear();
				ComboBoxItem topToBottomItem = new ComboBoxItem();
				ComboBoxItem leftToRightItem = new ComboBoxItem();
				topToBottomItem.Content = _dirTP;
				leftToRightItem.Content = _dirLR;

				ComboOptionList.Items.Add(topToBottomItem);
				ComboOptionList.Items.Add(leftToRightItem);
				ComboOptionList.Visibility = Visibility.Visible;
				btnSave.IsEnabled = false;
			}

			// An empty rendered summary means the menu has no settings to show, so the settings
			// stack is hidden.
			if (txtSettingsList.Text.Length == 0)
			{
				stackSettings.Visibility = Visibility.Hidden;
			}

			// default value
			ChkBox_RefreshBrowser.IsChecked = true;

			// setting the header
			modelSorting_screenHeader.Uid = _menu.ToString().ToLower();
			// Fixed header widths. Only the help button and status label offsets vary with the
			// menu, as computed above.
			modelSorting_screenHeader.headerDock.Width = 580;
			modelSorting_screenHeader.statusStack.Width = 460;
			modelSorting_screenHeader.titleStack.Width = 459;
			modelSorting_screenHeader.btnHelp.Margin = new Thickness(helpPos, 5, 0, 0);
			modelSorting_screenHeader.lblStatusReady.Margin = new Thickness(decreaseWidthHeaderIfButtonCloseHidden, 5, 0, 0);
			modelSorting_screenHeader.lblStatusBusy.Margin = new Thickness(decreaseWidthHeaderIfButtonCloseHidden, 5, 0, 0);
			modelSorting_screenHeader.UpdateLayout();

			// This is the control's own view model, reached through the typed property;
			// BtRun_Click toggles the header's view model instead.
			DataContext.Status.ReadyVisibility = Visibility.Visible;
		}
		/// <summary>
		/// Disabling the button blocks repeat clicks. The host window's Name records whether a run
		/// was in progress when cancel was pressed, with "cancel" for yes and empty for no.
		/// </summary>
		void BtCancel_Click(object sender, RoutedEventArgs e)
		{
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click *************************************");
			btnCancel.IsEnabled = false;

			if (_isThreadRunning)
				(Parent as Window).Name = "cancel";
			else
				(Parent as Window).Name = "";
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click: window name = " + (Parent as Window).Name);
			// Singleton dlg does not stay opened when executing a program (as it is the case for most of the other plugin features)
			if (WindowLock.GetInstance().IsWindowOpened)
			{
				// The screen is closed only when WindowLock reports the window as open; otherwise
				// the click only disables the button and sets the name.
				CloseScreen();
			}
		}
		// CLOSE UP
		private void CloseScreen()
		{
            // Cancels the current token only while a run is flagged, then closes the host window;
            // with no Window parent, nothing is closed.
            LoggerManager.Instance.DebugWriteLn("CloseScreen");

            if (_isThreadRunning && _tokenSource != null)
			{
                LoggerManager.Instance.DebugWriteLn("CloseScreen: release lock & close token cancelled --");
                _tokenSource?.Cancel();
			}

			(Parent as Window)?.Close();
		}

		// SETTINGS
		private void BtSettings_Click(object sender, RoutedEventArgs e)
		{
			if (btnSettings.Content.ToString() == "Edit Settings")
			{
				// only edition on settings file is allowed
				// classical settings are not changeable since they are shared among several features
				txtSettingsList.Text = "";
				// Entering edit mode clears the summary, loads stored values into the edit panel,
				// and disables Run and the option list while editing.
				btnSettings.IsEnabled = false;
				UpdateEditSettings();

				btnSettings.Content = "Save Settings";
				btnSettings.IsEnabled = true;

				btnCancelSettings.Visibility = Visibility.Visible;
				txtSettingsList.Visibility = Visibility.Hidden;

				btnSave.IsEnabled = false;
				ComboOptionList.IsEnabled = false;
			}
			else
			{
				if (btnSettings.Content.ToString() == "Save Settings")
				{
					btnSettings.IsEnabled = false;
					// SaveSettings must run before UpdateCurrentSettings so the rebuilt summary
					// shows the values just written.
					SaveSettings();
					UpdateCurrentSettings();

					btnSettings.Content = "Edit Settings";
					btnSettings.IsEnabled = true;
					txtSettingsList.Visibility = Visibility.Visible;

					EltSortBySettings.Visibility = Visibility.Hidden;
					DiagSortBySettings.Visibility = Visibility.Hidden;
					btnCancelSettings.Visibility = Visibility.Hidden;

					// Run is re-enabled only when no option is needed or one is already selected.
					if (ComboOptionList.Visibility == Visibility.Visible)
					{
						if (ComboOptionList.SelectedIndex > -1)
							btnSave.IsEnabled = true;

						ComboOptionList.IsEnabled = true;
					}
					else
						btnSave.IsEnabled = true;
				}
			}
		}

		/// <summary>
		/// Leaves edit mode without saving. UpdateCurrentSettings re-renders the summary from
		/// stored parameters, so the unsaved edits are dropped.
		/// </summary>
		private void BtCancelSettings_Click(object sender, RoutedEventArgs e)
		{
			btnSettings.IsEnabled = false;

			btnSettings.Content = "Edit Settings";
			txtSettingsList.Visibility = Visibility.Visible;
			EltDiagOrderSortBySettings.Visibility = Visibility.Hidden;
			EltSortBySettings.Visibility = Visibility.Hidden;
			DiagSortBySettings.Visibility = Visibility.Hidden;
			btnCancelSettings.Visibility = Visibility.Hidden;

			UpdateCurrentSettings();

			btnSettings.IsEnabled = true;

			if (ComboOptionList.Visibility == Visibility.Visible)
			{
				if (ComboOptionList.SelectedIndex > -1)
					btnSave.IsEnabled = true;

				ComboOptionList.IsEnabled = true;
			}
			else
				btnSave.IsEnabled = true;
		}

		// RUN
		private async void BtRun_Click(object sender, RoutedEventArgs e)
		{
			(Parent as Window)?.Activate();
            LoggerManager.Instance.DebugWriteLn("BtRun_Click");

			modelSorting_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Hidden;
			// Awaiting this small background job lets the dispatcher process the hidden ready
			// status before the code below continues.
			await Task.Run(() => { for (int i = 0; i <= 1; i++) { LoggerManager.Instance.DebugWriteLn(i.ToString()); } });

            if (ComboOptionList.SelectedIndex > -1 || _menu == SytaZoFeaturesMenu.SORT_DIAGRAMS || _menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
            {
				_tokenSource = new CancellationTokenSource();
				var ct = _tokenSource.Token;

				_isThreadRunning = true;
				txtError.Text = "";
				ComboOptionList.IsEnabled = false;
				btnSave.IsEnabled = false;
				btnSettings.IsEnabled = false;

				String sortingOption = "";
				bool refreshBrowser = false;
				ChkBox_RefreshBrowser.IsEnabled = false;
				// IsChecked is nullable, and an indeterminate state counts as false.
				if (ChkBox_RefreshBrowser.IsChecked.GetValueOrDefault())	
					refreshBrowser = true;

				// The option is read only when both its stack and the combo are visible; otherwise
				// it stays empty, which RunProcess reports as an error wherever an option is
				// required.
				if ((stackOptions.Visibility == Visibility.Visible) && (ComboOptionList.Visibility == Visibility.Visible))
					sortingOption = ComboOptionList.SelectedValue.ToString();
                LoggerManager.Instance.DebugWriteLn("Calling RunProcess with sortingOption = " + sortingOption + ", refresh = " + refreshBrowser.ToString());

				String msg = "";
				try
				{
					// The token goes both to Task.Run and into RunProcess, so a cancel before or
					// during the work surfaces here as OperationCanceledException.
					msg = await Task.Run(() => RunProcess(sortingOption, refreshBrowser, ct), ct);
				}
				catch (OperationCanceledException ex)
				{
                    LoggerManager.Instance.WriteException(ex);
					// A cancelled run leaves msg empty, so the result block below shows nothing
					// else.
					txtError.Text = "Process CANCELLED during the execution.";
					msg = "";
					txtError.Visibility = Visibility.Visible;
				}
				catch (Exception ex)
				{
                    LoggerManager.Instance.WriteException(ex);
					msg = "Error: " + ex.Message;
					_isThreadRunning = false;
				}
				finally {
					_tokenSource.Dispose();
				}

                // An empty msg shows nothing. A msg starting with "Error" goes to the error label.
                // Anything else is treated as the confirmation and replaces the description.
                if (msg != "")
				{
					if (msg.StartsWith("Error"))
					{
						txtError.Text = msg;
						txtError.Visibility = Visibility.Visible;
						txtDescription.Text = "";
					}
					else
					{
						if (!refreshBrowser)
							msg += Environment.NewLine + "Reload the package content to get the new sorting order in the Browser (right click on the package > Content > Reload Current Package)";
						txtError.Text = "";
						ComboOptionList.IsEnabled = false;
						btnSettings.IsEnabled = false;
						txtDescription.Text = msg;
					}
				}

				// Both success and failure reach this point, so the screen allows a single run and
				// then offers only CLOSE.
				btnSave.Visibility = Visibility.Hidden;
				btnCancel.Content = "CLOSE";
			}
			else
			{
				txtError.Text = "You must select a sorting option from the above drop down list.";
				txtError.Visibility = Visibility.Visible;
			}
			// The ready status is restored in both the run branch and the prompt branch.
			modelSorting_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Visible;
		}
		/// <summary>
		/// Runs on a worker thread and reads no controls; the option and refresh flag arrive as
		/// values read on the UI thread. It dispatches on the active object type and menu, then
		/// returns a confirmation or an "Error" message.
		/// </summary>
		private String RunProcess(String sortingOption, bool refreshBrowser, CancellationToken ct)
		{
			String msg = "";
			// For packages and elements, _menuChoice stays equal to _menu, so the confirmation is
			// keyed by the menu rather than by the chosen sort option.
			_menuChoice = _menu;
            if (this._activeObjectType == EAType.Package)
			{
				SytaZoPackage eaPkg = new SytaZoPackage();

				if (_menu == SytaZoFeaturesMenu.SORT_DIAGRAMS)
				{
					eaPkg.getPackageSorting().sortDiagrams(_repo, _pkg, refreshBrowser, ct);
				}
				else if (_menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
				{
					eaPkg.getPackageSorting().clearSortingOrder(_repo, _pkg, refreshBrowser, ct);
				}
				else
				{
					// The option strings are matched exactly. A non-empty option that matches none
					// of them runs no sort but still returns the confirmation.
					if (sortingOption == "")
					{
						_isThreadRunning = false;
						return "Error: sorting option not selected.";
					}

					if (sortingOption == "Alias")
						eaPkg.getPackageSorting().sortElementsByAlias(_repo, _pkg, refreshBrowser, ct);
					else if (sortingOption == "Name")
						eaPkg.getPackageSorting().sortElementsByName(_repo, _pkg, refreshBrowser, ct);
					else if (sortingOption == "Object ID")
						eaPkg.getPackageSorting().sortElementsByObjectID(_repo, _pkg, refreshBrowser, ct);
					else if (sortingOption == "Stereotype")
						eaPkg.getPackageSorting().sortElementsByStereotype(_repo, _pkg, refreshBrowser, ct);
					else if (sortingOption == "Tagged Value")
						eaPkg.getPackageSorting().sortElementsByTV(_repo, _pkg, refreshBrowser, ct);
				}
				eaPkg = null;
				msg = _messageManager.getConfirmationMessage(_pkg, _menuChoice);
			}
			else if (_activeObjectType == EAType.Element)
            {
				SytaZoElement eaElt = new SytaZoElement();

				if (_menu == SytaZoFeaturesMenu.SORT_DIAGRAMS)
				{
					eaElt.getElementSorting().sortDiagrams(_repo, _elt, refreshBrowser, ct);
				}
				else if (_menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
				{
					eaElt.getElementSorting().clearSortingOrder(_repo, _elt, refreshBrowser, ct);
				}
				else
				{
					if (sortingOption == "")
					{
						_isThreadRunning = false;
						return "Error: sorting option not selected.";
					}

					if (sortingOption == "Alias")
						eaElt.getElementSorting().sortElementsByAlias(_repo, _elt, refreshBrowser, ct);
					else if (sortingOption == "Name")
						eaElt.getElementSorting().sortElementsByName(_repo, _elt, refreshBrowser, ct);
					else if (sortingOption == "Object ID")
						eaElt.getElementSorting().sortElementsByObjectID(_repo, _elt, refreshBrowser, ct);
					else if (sortingOption == "Stereotype")
						eaElt.getElementSorting().sortElementsByStereotype(_repo, _elt, refreshBrowser, ct);
					else if (sortingOption == "Tagged Value")
						eaElt.getElementSorting().sortElementsByTV(_repo, _elt, refreshBrowser, ct);
				}
				eaElt = null;
				msg = _messageManager.getConfirmationMessage(_elt, _menuChoice);
			}
			else if (_activeObjectType == EAType.Diagram)
			{
				// The diagram branch ignores _menu. res stays false when the sort reports failure
				// or when a non-empty option matches neither direction, and both cases return the
				// same-package error.
				SytaZoDiagram eaDiag = new SytaZoDiagram();
				bool res = false;
				if (sortingOption == _dirTP)
				{
					res = eaDiag.getDiagramSorting().sortElementsByDiagramOrder(_repo, _diag, "top", refreshBrowser, ct);
					// The direction picks the menu value used for the confirmation text:
					// SORT_DIAGRAM_ORDER for top to bottom, SORT_DIAGRAM_ORDER_1 for left to
					// right.
					_menuChoice = SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER;
				}
				else if (sortingOption == _dirLR)
				{
					res = eaDiag.getDiagramSorting().sortElementsByDiagramOrder(_repo, _diag, "left", refreshBrowser, ct);
					_menuChoice = SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER_1;
				}
				else if (sortingOption == "")
				{
					_isThreadRunning = false;
					return "Error: sorting option not selected.";
				}

				if (!res)
				{
					_isThreadRunning = false;
					return "Error: all elements must be in the same package. Enable 'Ignore external elements in a diagram sorting' in sytaZo settings if needed.";
				}

				eaDiag = null;
				msg = _messageManager.getConfirmationMessage(_diag, _menuChoice);
			}
			// Reached only after a successful dispatch; the early returns above clear the flag
			// themselves.
			_isThreadRunning = false;

			return msg;
		}
		/// <summary>
		/// A selection-changed handler that simply recomputes the current choice and its texts.
		/// </summary>
		private void UpdateSettings(Object sender, SelectionChangedEventArgs e)
		{
			UpdateCurrentSettings();
		}
		private void UpdateEditSettings()
		{
			// Reads the stored parameters afresh rather than using the _sytaZoParams cached at
			// construction.
			SytazoParameters tempSytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

			if (_menu == SytaZoFeaturesMenu.SORT_DIAGRAMS)
			{
				// The enum maps to combo indexes 0 to 3 in the same order that SaveSettings
				// matches text back to values; any other value leaves the selection unchanged.
				if (tempSytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.CreatedDate_Asc)
					ComboBox_DiagramOptions.SelectedIndex = 0;
				else if (tempSytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.CreatedDate_Desc)
					ComboBox_DiagramOptions.SelectedIndex = 1;
				else if (tempSytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.ModifiedDate_Asc)
					ComboBox_DiagramOptions.SelectedIndex = 2;
				else if (tempSytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.ModifiedDate_Desc)
					ComboBox_DiagramOptions.SelectedIndex = 3;

				SortbyDiag_ChkBox_TreePkg.IsChecked = tempSytaZoParams.SortByParams.IncludePackageTree;

				DiagSortBySettings.Visibility = Visibility.Visible;
				EltSortBySettings.Visibility = Visibility.Hidden;
				EltDiagOrderSortBySettings.Visibility = Visibility.Hidden;
			}
			else if (_menu == SytaZoFeaturesMenu.SORT_DIAGRAM_BY_ORDER)
			{
				Sortby_ChkBox_IsIgnoreExternalEtsDiagSorting.IsChecked = tempSytaZoParams.SortByParams.IsIgnoreExternalEts;

				EltDiagOrderSortBySettings.Visibility = Visibility.Visible;
				DiagSortBySettings.Visibility = Visibility.Hidden;
				EltSortBySettings.Visibility = Visibility.Hidden;
			}
			else if (_menu == SytaZoFeaturesMenu.SORT_BY || _menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
			{
				Sortby_ChkBox_SortSubElements.IsChecked = tempSytaZoParams.SortByParams.SortSubElements;
				Sortby_ChkBox_TreePkg.IsChecked = tempSytaZoParams.SortByParams.IncludePackageTree;

				Sortby_ChkBox_SortSubElements.Visibility = Visibility.Visible;
				if (_menu == SytaZoFeaturesMenu.SORT_BY)
				{
					// This depends on _menuChoice having been refined by UpdateCurrentSettings, so
					// the tag-name and name options follow the option currently selected.
					if (_menuChoice == SytaZoFeaturesMenu.SORT_TGV)
					{
						if (tempSytaZoParams.SortByParams.IsCustomTVName)
							Elt_TV_Name.Text = tempSytaZoParams.SortByParams.CustomTVName;
						else
							Elt_TV_Name.Text = "BrowserOrder";
						TagSettings.Visibility = Visibility.Visible;
					}
					else
						TagSettings.Visibility = Visibility.Hidden;

					if (_menuChoice == SytaZoFeaturesMenu.SORT_OBJECTID)
					{
						// With the three text-sorting checkboxes hidden, the panel is shifted 40
						// units up to close the gap.
						EltSortBySettings.Margin = new Thickness(-452, -40, 0, 0); // move to top
						Sortby_ChkBox_SortIntInStringValues.Visibility = Visibility.Hidden;
						Sortby_ChkBox_SortNumberingSeq.Visibility = Visibility.Hidden;
						Sortby_ChkBox_IsSortingCaseSensitive.Visibility = Visibility.Hidden;
					}
					else
					{
						// Name sorting options
						Sortby_ChkBox_SortIntInStringValues.Visibility = Visibility.Visible;
						Sortby_ChkBox_SortNumberingSeq.Visibility = Visibility.Visible;
						Sortby_ChkBox_IsSortingCaseSensitive.Visibility = Visibility.Visible;
						EltSortBySettings.Margin = new Thickness(-452, 0, 0, 0);
						Sortby_ChkBox_SortIntInStringValues.IsChecked = tempSytaZoParams.SortByParams.IsSortIntInStringValues;
						Sortby_ChkBox_SortNumberingSeq.IsChecked = tempSytaZoParams.SortByParams.IsSortNumberingSeq;
						Sortby_ChkBox_IsSortingCaseSensitive.IsChecked = tempSytaZoParams.SortByParams.IsSortingCaseSensitive;
					}
				}
				// clear all the parameters except SortSubElements and NotSortPackageTree for 'Clear Sorting Order' screen
				else if (_menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
				{
					Sortby_ChkBox_SortIntInStringValues.Visibility = Visibility.Hidden;
					Sortby_ChkBox_SortNumberingSeq.Visibility = Visibility.Hidden;
					Sortby_ChkBox_IsSortingCaseSensitive.Visibility = Visibility.Hidden;
					TagSettings.Visibility = Visibility.Hidden;
					EltSortBySettings.Margin = new Thickness(-452, -40, 0, 0); // move to top	
				}
				EltSortBySettings.Visibility = Visibility.Visible;
				DiagSortBySettings.Visibility = Visibility.Hidden;
				EltDiagOrderSortBySettings.Visibility = Visibility.Hidden;
			}
		}
		private void SaveSettings()
		{
			// Starts from freshly stored parameters, overwrites only the fields belonging to the
			// current menu, and saves the whole object, so settings for other menus keep their
			// stored values.
			SytazoParameters tempSytaZoParams = _sytaZoParamsManager.GetSytazoParameters();

			if (_menu == SytaZoFeaturesMenu.SORT_DIAGRAMS)
			{
				// With no diagram option selected, the stored diagram option is kept. Any selected
				// text that matches none of the first three becomes ModifiedDate_Desc.
				if (ComboBox_DiagramOptions.SelectedIndex > -1)
				{
					if (ComboBox_DiagramOptions.SelectedValue.ToString().ToLower() == "created date (ascending order)")
						tempSytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.CreatedDate_Asc;
					else if (ComboBox_DiagramOptions.SelectedValue.ToString().ToLower() == "created date (descending order)")
						tempSytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.CreatedDate_Desc;
					else if (ComboBox_DiagramOptions.SelectedValue.ToString().ToLower() == "modified date (ascending order)")
						tempSytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.ModifiedDate_Asc;
					else
						tempSytaZoParams.SortByParams.DiagramSortingOption = DiagramSortingOptions.ModifiedDate_Desc;
				}

				if (SortbyDiag_ChkBox_TreePkg.IsChecked.Value)
					tempSytaZoParams.SortByParams.IncludePackageTree = true;
				else
					tempSytaZoParams.SortByParams.IncludePackageTree = false;
			}
			else if (_menu == SytaZoFeaturesMenu.SORT_DIAGRAM_BY_ORDER)
			{
				if (Sortby_ChkBox_IsIgnoreExternalEtsDiagSorting.IsChecked.Value)
					tempSytaZoParams.SortByParams.IsIgnoreExternalEts = true;
				else
					tempSytaZoParams.SortByParams.IsIgnoreExternalEts = false;
			}
			else if (_menu == SytaZoFeaturesMenu.SORT_BY || _menu == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
			{
				if (Sortby_ChkBox_SortSubElements.IsChecked.Value)
					tempSytaZoParams.SortByParams.SortSubElements = true;
				else
					tempSytaZoParams.SortByParams.SortSubElements = false;

				if (_menu == SytaZoFeaturesMenu.SORT_BY)
				{
					// The three text-sorting flags are not saved for Object ID sorting, because
					// UpdateEditSettings hides them in that case.
					if (_menuChoice != SytaZoFeaturesMenu.SORT_OBJECTID)
					{
						// Name sorting options
						if (Sortby_ChkBox_SortIntInStringValues.IsChecked.Value)
							tempSytaZoParams.SortByParams.IsSortIntInStringValues = true;
						else
							tempSytaZoParams.SortByParams.IsSortIntInStringValues = false;

						if (Sortby_ChkBox_SortNumberingSeq.IsChecked.Value)
							tempSytaZoParams.SortByParams.IsSortNumberingSeq = true;
						else
							tempSytaZoParams.SortByParams.IsSortNumberingSeq = false;

						if (Sortby_ChkBox_IsSortingCaseSensitive.IsChecked.Value)
							tempSytaZoParams.SortByParams.IsSortingCaseSensitive = true;
						else
							tempSytaZoParams.SortByParams.IsSortingCaseSensitive = false;
					}

					if (_menuChoice == SytaZoFeaturesMenu.SORT_TGV)
					{
						// The comparison is case-sensitive. Entering exactly "BrowserOrder"
						// switches back to the default name and leaves any earlier CustomTVName as
						// stored.
						if (Elt_TV_Name.Text == "BrowserOrder")
							tempSytaZoParams.SortByParams.IsCustomTVName = false;
						else
						{
							tempSytaZoParams.SortByParams.IsCustomTVName = true;
							tempSytaZoParams.SortByParams.CustomTVName = Elt_TV_Name.Text;
						}
					}
				}
				if (Sortby_ChkBox_TreePkg.IsChecked.Value)
					tempSytaZoParams.SortByParams.IncludePackageTree = true;
				else
					tempSytaZoParams.SortByParams.IncludePackageTree = false;
			}
			
			// A failed save is logged and shown in a message box. The edit panels are still hidden
			// afterwards, and BtSettings_Click then rebuilds the summary from whatever is stored.
			try
			{
				_sytaZoParamsManager.SaveToEA(tempSytaZoParams);
			}
			catch (Exception e)
			{
                LoggerManager.Instance.WriteException(e);
                MsgBox.Instance.showExceptionMsgBox(e);
			}
			EltSortBySettings.Visibility = Visibility.Hidden;
			DiagSortBySettings.Visibility = Visibility.Hidden;
			EltDiagOrderSortBySettings.Visibility = Visibility.Hidden;
		}
		/// <summary>
		/// Recomputes _menuChoice from the combo selection, then refreshes the settings summary,
		/// the description and the settings stack visibility.
		/// </summary>
		private void UpdateCurrentSettings()
		{
			_menuChoice = _menu;
			txtDescription.Text = "";
			if (ComboOptionList.SelectedIndex > -1)
			{
				// update the settings description
				if (_menu == SytaZoFeaturesMenu.SORT_BY)
				{
					if (ComboOptionList.SelectedValue.ToString() != "")
					{
						txtError.Text = "";

						// The selected value is lower-cased and its spaces removed before
						// matching, so "Object ID" compares as "objectid" and "Tagged Value" as
						// "taggedvalue".
						if (ComboOptionList.SelectedValue.ToString().ToLower().Replace(" ", "") == "alias")
						{
							_menuChoice = SytaZoFeaturesMenu.SORT_ALIAS;
						}
						else if (ComboOptionList.SelectedValue.ToString().ToLower().Replace(" ", "") == "name")
						{
							_menuChoice = SytaZoFeaturesMenu.SORT_NAME;
						}
						else if (ComboOptionList.SelectedValue.ToString().ToLower().Replace(" ", "") == "objectid")
						{
							_menuChoice = SytaZoFeaturesMenu.SORT_OBJECTID;
						}
						else if (ComboOptionList.SelectedValue.ToString().ToLower().Replace(" ", "") == "stereotype")
						{
							_menuChoice = SytaZoFeaturesMenu.SORT_STEREOTYPE;
						}
						else if (ComboOptionList.SelectedValue.ToString().ToLower().Replace(" ", "") == "taggedvalue")
						{
							_menuChoice = SytaZoFeaturesMenu.SORT_TGV;
							txtDescription.Margin = new Thickness(0, -5, 0, 0);
						}

                        // The header Uid follows the refined choice, replacing the menu-based
                        // value set in the constructor.
                        modelSorting_screenHeader.Uid = _menuChoice.ToString().ToLower();
					}
				}
				// Any selection enables Run, including for the diagram-order menu, where the
				// constructor left Run disabled.
				btnSave.IsEnabled = true;
			}
			txtSettingsList.Text = _sytaZoParamsManager.renderSettings(_menuChoice);

			if (_activeObjectType == EAType.Package)
			{
				txtDescription.Text = _messageManager.getNotificationMessage(_pkg, _menuChoice);
			}
			else if (_activeObjectType == EAType.Element)
			{
				txtDescription.Text = _messageManager.getNotificationMessage(_elt, _menuChoice);
			}
			else if (_activeObjectType == EAType.Diagram)
			{
				// For a diagram, the description follows the chosen direction; with nothing
				// selected, it falls back to the menu's own notification.
				if (ComboOptionList.SelectedIndex > -1)
				{
					if (ComboOptionList.SelectedValue.ToString() == _dirTP)
						_menuChoice = SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER;
					else if (ComboOptionList.SelectedValue.ToString() == _dirLR)
						_menuChoice = SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER_1;
					txtDescription.Text = _messageManager.getNotificationMessage(_diag, _menuChoice);
				}
				else
					txtDescription.Text = _messageManager.getNotificationMessage(_diag, _menu);
			}

			// The settings stack is shown or hidden to match whether the rendered summary for the
			// current choice is empty.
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
