/*
 * Maps each LinksListEnum entry to a link string through a single lookup method.
 */
namespace sytazo.tools.links
{
    internal interface ILinksManager
    {
        string GetLinkfromItem(LinksListEnum linkItem);
    }

    /// <summary>
    /// Keys for GetLinkfromItem. The SITE_HELP entries name help topics for individual features,
    /// and the last six entries are not site pages.
    /// </summary>
    enum LinksListEnum
    {
        SITE_HOME,
        SITE_HELP,
        SITE_HELP_FINDINDIAGRAMS,
        SITE_HELP_UPDATENOTES,
        SITE_HELP_KEYBOARD_SHORTCUTS,
        SITE_HELP_SORT,
        SITE_HELP_SORT_ALIAS,
        SITE_HELP_SORT_NAME,
        SITE_HELP_SORT_OBJECTID,
        SITE_HELP_SORT_STEREOTYPE,
        SITE_HELP_SORT_TGV,
        SITE_HELP_SORT_DIAGRAMS,
        SITE_HELP_SORT_PKG_TREE,
        SITE_HELP_CLEAR_SORTING_ORDER,
        SITE_HELP_SORT_DIAGRAM_BY_ORDER,
        SITE_HELP_GENALIAS,
        SITE_HELP_BCRUMB,
        SITE_HELP_SYSML,
        SITE_HELP_SYSML_SYNC,
        SITE_HELP_SYSML_CLEAR,
        SITE_HELP_VISIBLE_RELATIONS,
        SITE_HELP_COMPARE_DIAGRAMS,
        LINKEDIN,
        UMLCHANNEL,
        EMAIL_SUPPORT,
        TWITTER,
        YOUTUBE,
        PAYPAL
    }
}
