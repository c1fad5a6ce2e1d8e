namespace sytazo.tools.links
{
    /// <summary>
    /// Gives the web address behind each link of the add-in (site help pages, social links, support, donation)
    /// </summary>
    internal class LinksManager : ILinksManager
    {
        private const string SITE = "http://www.modeltools.example/en/";
        /// <summary>
        /// ORIGIN starts the query string, so a page slug must not carry its own '?'.
        /// </summary>
        private const string ORIGIN = "?orig=addin";

        public LinksManager()
        {
        }

        /// <summary>
        /// Never returns null. Values not listed here get the home page. For example,
        /// SITE_HELP_SORT_NAME gives SITE + "sort-by-name" + ORIGIN.
        /// </summary>
        public string GetLinkfromItem(LinksListEnum linkItem)
        {
            switch (linkItem)
            {
                case LinksListEnum.SITE_HOME: return SITE + "sytazo" + ORIGIN;
                case LinksListEnum.SITE_HELP: return SITE + "sytazo-help" + ORIGIN;
                case LinksListEnum.SITE_HELP_FINDINDIAGRAMS: return SITE + "find-in-all-diagrams" + ORIGIN;
                case LinksListEnum.SITE_HELP_UPDATENOTES: return SITE + "update-notes" + ORIGIN;
                case LinksListEnum.SITE_HELP_KEYBOARD_SHORTCUTS: return SITE + "keyboard-shortcuts" + ORIGIN;
                case LinksListEnum.SITE_HELP_SORT: return SITE + "sort-elements" + ORIGIN;
                case LinksListEnum.SITE_HELP_SORT_ALIAS: return SITE + "sort-by-alias" + ORIGIN;
                case LinksListEnum.SITE_HELP_SORT_NAME: return SITE + "sort-by-name" + ORIGIN;
                case LinksListEnum.SITE_HELP_SORT_OBJECTID: return SITE + "sort-by-object-id" + ORIGIN;
                case LinksListEnum.SITE_HELP_SORT_STEREOTYPE: return SITE + "sort-by-stereotype" + ORIGIN;
                case LinksListEnum.SITE_HELP_SORT_TGV: return SITE + "sort-by-tagged-value" + ORIGIN;
                case LinksListEnum.SITE_HELP_SORT_DIAGRAMS: return SITE + "sort-diagrams" + ORIGIN;
                case LinksListEnum.SITE_HELP_SORT_PKG_TREE: return SITE + "sort-package-tree" + ORIGIN;
                case LinksListEnum.SITE_HELP_CLEAR_SORTING_ORDER: return SITE + "reset-sort-order" + ORIGIN;
                case LinksListEnum.SITE_HELP_SORT_DIAGRAM_BY_ORDER: return SITE + "sort-by-diagram-position" + ORIGIN;
                case LinksListEnum.SITE_HELP_GENALIAS: return SITE + "generate-aliases" + ORIGIN;
                case LinksListEnum.SITE_HELP_BCRUMB: return SITE + "breadcrumb-trail" + ORIGIN;
                case LinksListEnum.SITE_HELP_SYSML: return SITE + "sysml-helpers" + ORIGIN;
                case LinksListEnum.SITE_HELP_SYSML_SYNC: return SITE + "sysml-sync-part-stereotypes" + ORIGIN;
                case LinksListEnum.SITE_HELP_SYSML_CLEAR: return SITE + "sysml-clear-part-stereotypes" + ORIGIN;
                case LinksListEnum.SITE_HELP_VISIBLE_RELATIONS: return SITE + "visible-relations" + ORIGIN;
                // This entry uses a different host from SITE but still appends ORIGIN.
                case LinksListEnum.SITE_HELP_COMPARE_DIAGRAMS: return "http://www.diagram-tools.example/en/compare-diagrams" + ORIGIN;
                case LinksListEnum.LINKEDIN: return SITE + "author" + ORIGIN;
                case LinksListEnum.UMLCHANNEL: return SITE + "uml-blog" + ORIGIN;
                case LinksListEnum.TWITTER: return SITE + "twitter" + ORIGIN;
                case LinksListEnum.YOUTUBE: return SITE + "youtube" + ORIGIN;
                case LinksListEnum.EMAIL_SUPPORT: return "mailto:support@vendor.example";
                case LinksListEnum.PAYPAL: return SITE + "donate" + ORIGIN;
                // Enum values with no case here, including new ones, open the home page instead of
                // failing.
                default: return SITE + "sytazo" + ORIGIN;
            }
        }
    }
}
