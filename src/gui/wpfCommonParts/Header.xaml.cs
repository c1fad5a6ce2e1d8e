/*
 * Shows a screen header with the product logo and sends its site and help actions to URLs from
 * LinksManager. Each header instance picks its help page from its own Name. On the SysML and
 * sorting screens it also uses its Uid, so one control serves every feature screen. Any Name not
 * matched falls back to the home site.
 */
namespace sytazo.gui.wpfCommonParts {
    using System.Windows;
    using System.Windows.Controls;
    using sytazo.common;
    using sytazo.tools.gui;
    using sytazo.tools.links;
    using sytazo.tools.logger;
    using Logger = sytazo.tools.logger.LoggerManager;

    /// <summary>
    /// Logique d'interaction pour Header.xaml
    /// </summary>
    public partial class Header : UserControl {

        /// <summary>
        /// Created once in the constructor and reused by both click handlers to look up URLs by
        /// LinksListEnum key.
        /// </summary>
        LinksManager _linksManager;



        /// <summary>
        /// Hides UserControl.DataContext with a typed getter that only casts the inherited value.
        /// The cast fails at run time if something other than a ScreenStatusViewModel was assigned,
        /// and there is no typed setter.
        /// </summary>
        public new ScreenStatusViewModel DataContext {
            get {
                return (ScreenStatusViewModel)base.DataContext;
            }
        }

        public SytaZoFeaturesMenu screenMenu { get; set; }

        public Header() {
            InitializeComponent();
            _linksManager = new LinksManager();

            // Converts the embedded logo resource into an image source for the logo element, which
            // exists only after InitializeComponent.
            logo.Source = WPFHelper.Instance.ConvertImage(Properties.Resources.ea_utils_logo);
        }

        private void OpenSite(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HOME));
        }

        /// <summary>
        /// Opens the help page for wherever this header is placed; the log line records Name and
        /// Uid, the only inputs to the choice.
        /// </summary>
        private void OpenHelp(object sender, RoutedEventArgs e) {
            Logger.Instance.DebugWriteLn("Header OpenHelp " + this.Name + " - uid = " + this.Uid);
            // Name is matched with case-sensitive string equality, so it must exactly equal the
            // name given to the header instance.
            if (this.Name == "updateNotes_screenHeader") {
                System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_UPDATENOTES));
            } else if (this.Name == "genAlias_screenHeader" || this.Name == "clearAlias_screenHeader") {
                System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_GENALIAS));
            } else if (this.Name == "compareDiagrams_screenHeader") {
                System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_COMPARE_DIAGRAMS));
            } else if (this.Name == "visibleRelations_screenHeader") {
                System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_VISIBLE_RELATIONS));
            } else if (this.Name == "sysmlHelper_screenHeader") {
                // Uid is compared with the lower-cased enum member name, e.g. SYSML_IBD_SYNC gives
                // "sysml_ibd_sync", so the Uid must be set in that form; any other Uid opens the
                // general SysML help.
                if (this.Uid == SytaZoFeaturesMenu.SYSML_IBD_SYNC.ToString().ToLower()) {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SYSML_SYNC));
                } else if (this.Uid == SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR.ToString().ToLower()) {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SYSML_CLEAR));
                } else {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SYSML));
                }             
            } else if (this.Name == "breadcrumb_screenHeader") {
                System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_BCRUMB));
            } else if (this.Name == "modelSortingTree_screenHeader") {
                System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SORT_PKG_TREE));
            } else if (this.Name == "modelSorting_screenHeader") {
                // Uses the same Uid scheme as the SysML branch, e.g. SORT_ALIAS must arrive as
                // "sort_alias"; an unmatched Uid opens the general sorting help.
                if (this.Uid == SytaZoFeaturesMenu.SORT_DIAGRAMS.ToString().ToLower()) {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SORT_DIAGRAMS));
                } else if (this.Uid == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER.ToString().ToLower()) {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_CLEAR_SORTING_ORDER));
                } else if (this.Uid == SytaZoFeaturesMenu.SORT_DIAGRAM_BY_ORDER.ToString().ToLower()) {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SORT_DIAGRAM_BY_ORDER));
                } else if (this.Uid == SytaZoFeaturesMenu.SORT_ALIAS.ToString().ToLower()) {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SORT_ALIAS));
                } else if (this.Uid == SytaZoFeaturesMenu.SORT_NAME.ToString().ToLower()) {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SORT_NAME));
                } else if (this.Uid == SytaZoFeaturesMenu.SORT_OBJECTID.ToString().ToLower()) {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SORT_OBJECTID));
                } else if (this.Uid == SytaZoFeaturesMenu.SORT_STEREOTYPE.ToString().ToLower()) {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SORT_STEREOTYPE));
                } else if (this.Uid == SytaZoFeaturesMenu.SORT_TGV.ToString().ToLower()) {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SORT_TGV));
                } else {
                    System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_SORT));
                }
            } else {
                // Any header whose Name is not listed above links to the home site instead of a
                // help page.
                System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HOME));
            }

        }
    }
}
