/*
 * Builds the user-facing text for sytaZo menu actions: notification texts that ask the user to
 * confirm before an action, and confirmation texts reported after it. Each method picks its
 * sentence by comparing the menu value in an if-else chain, with package, element, diagram and
 * package-tree variants. Notification texts start with a line break and end with " Click OK to
 * proceed."; confirmation texts have neither. Methods that can mention the tagged value reread the
 * sytaZo parameters from the repository on every call, so a changed custom tag name shows up at
 * once.
 */
using sytazo.app;
using sytazo.common;
using sytazo.tools.parameters;

namespace sytazo.tools.messages
{
    /// <summary>
    /// Keeps no state between calls besides the repository, which it uses to load the sort
    /// parameters.
    /// </summary>
    internal class UIMessageManager : IUIMessageManager
    {
        /// <summary>
        /// Used only to build a SytaZoParametersManager for each parameter read.
        /// </summary>
        private EA.Repository _repo;

        public UIMessageManager(EA.Repository repo)
        {
            _repo = repo;
        }

        /// <summary>
        /// Package notification: the shared prefix ends in "according to " and most branches append
        /// only the subject, while SORT_DIAGRAMS and CLEAR_SORTING_ORDER replace the whole
        /// sentence. A menu value with no branch leaves the prefix as it is before the closing
        /// text.
        /// </summary>
        public string getNotificationMessage(EA.Package pkg, SytaZoFeaturesMenu menuTitle)
        {
            string message;

            // Loaded here even for menu values that never use it, so every call reads the
            // parameters from the repository.
            SytazoParameters sortBy = new SytaZoParametersManager(_repo).GetSytazoParameters();

            message = "The order of the elements within the package will be modified according to ";
            if (menuTitle == SytaZoFeaturesMenu.SORT_TGV)
            {
                message = message + "Tagged Value ";
                // The custom tag name is used only when the option is on and the name is
                // non-empty; otherwise the text falls back to BrowserOrder. With the option on and
                // the name Rank, the text reads ...according to Tagged Value "Rank". With the
                // option on and an empty name, it reads ...Tagged Value BrowserOrder.
                if (sortBy.SortByParams.IsCustomTVName && (!string.IsNullOrEmpty(sortBy.SortByParams.CustomTVName)))
                {
                    message = message + "\"" + sortBy.SortByParams.CustomTVName + "\".";
                }
                else
                {
                    message = message + "BrowserOrder.";
                }
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_STEREOTYPE)
            {
                message = message + "the Stereotype.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_ALIAS)
            {
                message = message + "the Alias.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_NAME)
            {
                message = message + "the Name.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_OBJECTID)
            {
                message = message + "the Object ID (creation order).";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_BY)
            {
                message = message + "the selected sorting option.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAMS)
            {
                // This assigns rather than appends, so the element prefix is dropped.
                message = "The order of diagrams will be modified according to current diagram sorting settings.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
            {
                message = "The custom order of the elements will be reverted to EA default order.";
            }
            // Every branch gets a leading line break and the closing text. For SORT_NAME the
            // result is NewLine + "The order of the elements within the package will be modified
            // according to the Name. Click OK to proceed."
            message = System.Environment.NewLine + message + " Click OK to proceed.";
            return message;
        }

        /// <summary>
        /// Diagram notification: every branch assigns a full sentence instead of extending a
        /// prefix. A menu value with no branch leaves the message empty, so the result is a line
        /// break followed by " Click OK to proceed.".
        /// </summary>
        public string getNotificationMessage(EA.Diagram diag, SytaZoFeaturesMenu menuTitle)
        {
            string message = "";

            // Goes through LoggerManager, so a logger must have been set there first, or this line
            // throws.
            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("getNotificationMessage diag menu = " + menuTitle.ToString());

            if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAM_BY_ORDER)
            {
                message = "The order of the elements will be modified according to their position in diagram and the selected direction.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER)
            {
                message = "The order of the elements will be modified according to their position in diagram from top to bottom.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER_1)
            {
                message = "The order of the elements will be modified according to their position in diagram from left to right.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.GENERATE_ALIAS_BY_DIAGRAM_ORDER)
            {
                // The three GENERATE_ALIAS texts differ only in the direction they name: none for
                // the plain one, top to bottom for DIAGRAM_ORDER, and left to right for
                // DIAGRAM_ORDER_1.
                message = "The alias of ALL the elements from this diagram will be generated according to their position, current sytaZo settings, and the above selection.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER)
            {
                message = "The alias of ALL the elements from this diagram will be generated according to their position from top to bottom, current sytaZo settings, and the above selection.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER_1)
            {
                message = "The alias of ALL the elements from this diagram will be generated according to their position from left to right, current sytaZo settings, and the above selection.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.CLEAR_ALIAS)
            {
                message = "The alias of the elements from this diagram will be DELETED.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.BREADCRUMB)
            {
                message = "Hyperlinks back to calling diagrams will be added.";
            }

            message = System.Environment.NewLine + message + " Click OK to proceed.";
            return message;
        }

        /// <summary>
        /// Element notification: unlike the package version, each sort branch writes the whole tail
        /// itself and names the element in brackets. SORT_NAME on an element called Order gives
        /// "The order of the elements within element [Order] will be modified according to the
        /// Name." Menu values without a branch keep only the prefix "The order of the elements
        /// within " before the closing text.
        /// </summary>
        public string getNotificationMessage(EA.Element elt, SytaZoFeaturesMenu menuTitle)
        {
            string message = "";

            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("getNotificationMessage elt menu = " + menuTitle.ToString());

            SytazoParameters sortBy = new SytaZoParametersManager(_repo).GetSytazoParameters();

            message = "The order of the elements within ";
            if (menuTitle == SytaZoFeaturesMenu.SORT_TGV)
            {
                // Same rule as the package version: the custom name is used only when enabled and
                // non-empty, and it is quoted in the text.
                if (sortBy.SortByParams.IsCustomTVName && (!string.IsNullOrEmpty(sortBy.SortByParams.CustomTVName)))
                {
                    message = message + "element [" + elt.Name + "] will be modified according to the Tagged Value \"" + sortBy.SortByParams.CustomTVName + "\".";
                }
                else
                {
                    message = message + "element [" + elt.Name + "] will be modified according to the Tagged Value BrowserOrder.";
                }
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_STEREOTYPE)
            {
                message = message + "element [" + elt.Name + "] will be modified according to the Stereotype.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_ALIAS)
            {
                message = message + "element [" + elt.Name + "] will be modified according to the Alias.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_NAME)
            {
                message = message + "element [" + elt.Name + "] will be modified according to the Name.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_BY)
            {
                message = message + "element [" + elt.Name + "] will be modified according to the selected sorting option.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAMS)
            {
                // SORT_DIAGRAMS and CLEAR_SORTING_ORDER discard the prefix and build their own
                // sentence in two parts around the element name.
                message = "The order of diagrams within element [" + elt.Name;
                message += "] will be modified according to the diagrams sorting options.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
            {
                message = "The custom order of the elements within element [" + elt.Name;
                message += "] is going to be reverted to EA default order.";
            }
            message = System.Environment.NewLine + message + " Click OK to proceed.";
            return message;
        }

        /// <summary>
        /// Notification for a multi-package selection. It takes no package, so the text speaks of
        /// each selected package. Unlike the single-package text, the custom tag name is added
        /// without quotes, so Rank gives "...according to the Tagged Value Rank.".
        /// </summary>
        public string getNotificationMessagePkgTree(SytaZoFeaturesMenu menuTitle)
        {
            string message;

            SytazoParameters sortBy = new SytaZoParametersManager(_repo).GetSytazoParameters();

            message = "The order of the elements within each selected package will be modified according to ";
            if (menuTitle == SytaZoFeaturesMenu.SORT_TGV)
            {
                if (sortBy.SortByParams.IsCustomTVName && (!string.IsNullOrEmpty(sortBy.SortByParams.CustomTVName)))
                {
                    message = message + "the Tagged Value " + sortBy.SortByParams.CustomTVName + ".";
                }
                else
                {
                    message = message + "the Tagged Value BrowserOrder.";
                }
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_STEREOTYPE)
            {
                message = message + "the Stereotype.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_ALIAS)
            {
                message = message + "the Alias.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_NAME)
            {
                message = message + "the Name.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_BY)
            {
                message = message + "the selected sort by option.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
            {
                message = "The custom order of the elements within each selected package is going to be reverted to EA default order.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAMS)
            {
                message = "The order of diagrams within each selected package will be modified according to the diagrams sorting options.";
            }
            message = System.Environment.NewLine + message + " Click OK to proceed.";
            return message;
        }

        /// <summary>
        /// Package confirmation: pkg.Name is read before the menu value is checked, so a package is
        /// needed for every menu value. Sort branches append "by ..." to the prefix, while
        /// CLEAR_SORTING_ORDER, SORT_DIAGRAMS and the two SYSML_IBD values replace it. A value
        /// without a branch returns the prefix ending in "sorted ", and no line break or closing
        /// text is added.
        /// </summary>
        public string getConfirmationMessage(EA.Package pkg, SytaZoFeaturesMenu menuTitle)
        {
            string message = "Elements within package [" + pkg.Name + "] have been sorted ";
            if (menuTitle == SytaZoFeaturesMenu.SORT_TGV)
            {
                message = message + "by tagged value.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_STEREOTYPE)
            {
                message = message + "by stereotype.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_ALIAS)
            {
                message = message + "by alias.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_NAME)
            {
                message = message + "by name.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_OBJECTID)
            {
                message = message + "by object id (creation order).";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_BY)
            {
                message = message + "by the selected sorting option.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
            {
                message = "sytaZo default sorting order has been applied on the elements in package [" + pkg.Name + "].";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAMS)
            {
                message = "Diagrams within package [" + pkg.Name + "] have been sorted according to the sorting option.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SYSML_IBD_SYNC)
            {
                // The SYSML_IBD texts do not name the package, even though its name was already
                // read for the prefix.
                message = "The parts stereotypes in this package have been updated according to the mapping definition.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR)
            {
                message = "The parts stereotypes in this package have been cleared.";
            }
            return message;
        }

        /// <summary>
        /// Element confirmation follows the package version branch for branch, without
        /// SORT_OBJECTID, and names the element instead of the package. elt.Name is likewise read
        /// before any branch.
        /// </summary>
        public string getConfirmationMessage(EA.Element elt, SytaZoFeaturesMenu menuTitle)
        {
            string message = "Elements within element [" + elt.Name + "] have been sorted ";
            if (menuTitle == SytaZoFeaturesMenu.SORT_TGV)
            {
                message = message + "by tagged value.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_STEREOTYPE)
            {
                message = message + "by stereotype.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_ALIAS)
            {
                message = message + "by alias.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_NAME)
            {
                message = message + "by name.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_BY)
            {
                message = message + "by the selected sorting option.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
            {
                message = "sytaZo default sorting order has been applied on the elements in element [" + elt.Name + "].";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAMS)
            {
                message = "Diagrams within element [" + elt.Name + "] have been sorted according to the diagrams sorting options.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SYSML_IBD_SYNC)
            {
                message = "The parts stereotypes in this element have been updated according to the mapping definition.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR)
            {
                message = "The parts stereotypes in this element have been cleared.";
            }
            return message;
        }

        /// <summary>
        /// Diagram confirmation starts from an empty string, so a menu value with no branch returns
        /// empty text. Each paired ORDER and ORDER_1 value shares a sentence stem and then adds its
        /// direction.
        /// </summary>
        public string getConfirmationMessage(EA.Diagram diag, SytaZoFeaturesMenu menuTitle)
        {
            string message = "";

            if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER || menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER_1)
            {
                message = "Elements have been sorted in the Project Browser according to their order in the diagram";

                // The two inner checks exclude each other, so exactly one direction is appended.
                // SORT_DIAGRAM_ORDER_1 gives "...order in the diagram from left to right."
                if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER)
                {
                    message += " from top to bottom.";
                }
                if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAM_ORDER_1)
                {
                    message += " from left to right.";
                }
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAM_BY_ORDER)
            {
                message = "Elements have been sorted in the Project Browser according to their order in the diagram.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER || menuTitle == SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER_1)
            {
                message = "The alias values of the elements have been updated according to their order in the diagram";
                // Here an else picks the direction, so GENERATE_ALIAS_DIAGRAM_ORDER_1 gets left to
                // right.
                if (menuTitle == SytaZoFeaturesMenu.GENERATE_ALIAS_DIAGRAM_ORDER)
                {
                    message += " from top to bottom.";
                }
                else
                {
                    message += " from left to right.";
                }
            }
            else if (menuTitle == SytaZoFeaturesMenu.CLEAR_ALIAS)
            {
                message = "Elements aliases have been deleted.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.BREADCRUMB)
            {
                message = "Hyperlinks back to calling diagrams have been created.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SYSML_IBD_SYNC)
            {
                message = "The parts stereotypes in this diagram have been updated according to the mapping definition.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SYSML_IBD_SYNC_CLEAR)
            {
                message = "The parts stereotypes in this diagram have been cleared.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SYSML_IBD_UPDATE_PARTS)
            {
                // Only this confirmation text ends with a line break, placed after the sentence.
                message = "The parts in this SysML Internal Block Diagram (ibd) have been updated according to the selected options."+ System.Environment.NewLine;
            }
            return message;
        }

        /// <summary>
        /// Package-tree confirmation: countpkg is shown in brackets, so three packages sorted by
        /// name give "Elements within the selected packages (3) have been sorted by name." Menu
        /// values outside the six listed ones, SORT_BY among them, return the prefix ending in
        /// "sorted ".
        /// </summary>
        public string getConfirmationMessagePkgTree(int countpkg, SytaZoFeaturesMenu menuTitle)
        {
            string message = "Elements within the selected packages (" + countpkg.ToString() + ") have been sorted ";
            if (menuTitle == SytaZoFeaturesMenu.SORT_TGV)
            {
                message = message + "by tagged value.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_STEREOTYPE)
            {
                message = message + "by stereotype.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_ALIAS)
            {
                message = message + "by alias.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_NAME)
            {
                message = message + "by name.";
            }
            else if (menuTitle == SytaZoFeaturesMenu.CLEAR_SORTING_ORDER)
            {
                message = "sytaZo default sorting order has been applied on the elements in the selected packages (" + countpkg.ToString() + ").";
            }
            else if (menuTitle == SytaZoFeaturesMenu.SORT_DIAGRAMS)
            {
                message = "Diagrams within the selected packages (" + countpkg.ToString() + ") have been sorted according to the diagrams sorting options.";
            }

            return message;
        }
    }
}
