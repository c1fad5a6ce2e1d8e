/*
 * Reorders EA model elements in the project browser by writing their TreePos values, and also
 * creates or clears element aliases based on where elements sit on a diagram. For the children of
 * an element or package, buildElementCollections splits the elements by the chosen criterion into
 * four groups: no value, whole integers, dotted numbering sequences, and other strings. It sorts
 * each group and numbers them one after another through sortTreePos. For diagrams,
 * sortDiagramElements keys each shown element by its left or top coordinate in the shared
 * sortedIntList, which then drives either TreePos numbering or alias generation. The instance
 * holds its four lists, the dictionary and the current criterion as state between these calls, so
 * sortingCriteria must be set before grouping, and the entry points call clearLists when they
 * finish. Recursion into sub-elements creates a fresh instance per child, so the parent's groups
 * are not disturbed.
 */
using EA;
using sytazo.common;
using sytazo.tools.logger;
using sytazo.tools.sql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using sytazo.tools.parameters;
using sytazo.tools.strings;
using sytazo.tools.msgbox;

namespace sytazo.app.sorting
{
    /// <summary>
    /// Holds the grouping and ordering state for one sort run. Because the same lists and
    /// dictionary are reused across calls on an instance, each completed run ends with clearLists.
    /// </summary>
    class ElementSorting : IElementSorting
    {

        /// <summary>
        /// Static, so every instance shares it. Diagram sorting inside a composite element is
        /// passed straight to it and touches none of this instance's fields.
        /// </summary>
        private static IDiagramSorting diagSorting = new DiagramSorting();

        /// <summary>
        /// The criterion of the current run. buildElementCollections, extractIntCollection,
        /// extractNumberingSeqCollection and sortCollectionElements read this field rather than any
        /// parameter, so it must be assigned before they run.
        /// </summary>
        private SortingCriteriaType sortingCriteria;

        /// <summary>
        /// Settings loaded from the repository by InitializeParam. It is null until the first load,
        /// and every method that reads SortByParams or GenAliasParams depends on a load having
        /// happened.
        /// </summary>
        private SytazoParameters sytaZoParams;

        /// <summary>
        /// Elements whose value for the criterion is non-empty but is neither an Int32 nor a dotted
        /// sequence. They are numbered last.
        /// </summary>
        private List<EA.Element> list = new List<EA.Element>();
        /// <summary>
        /// Elements with no value for the criterion: an empty alias, stereotype or name, or a tag
        /// that is missing or empty. They are sorted by name and numbered first.
        /// </summary>
        private List<EA.Element> emptyList = new List<EA.Element>();
        /// <summary>
        /// Elements whose value parses as Int32, or every element for SORT_OBJECTID. They are moved
        /// out of list, and sortCollectionElements turns them into entries of sortedIntList.
        /// </summary>
        private List<EA.Element> intList = new List<EA.Element>();
        /// <summary>
        /// Elements whose value has the dotted numbering form matched in
        /// extractNumberingSeqCollection. They are numbered after the integer group and before
        /// plain strings.
        /// </summary>
        private List<EA.Element> seqList = new List<EA.Element>();

        /// <summary>
        /// Maps each element to a key: a parsed integer, an ElementID or a diagram coordinate,
        /// depending on the caller. The order in which the dictionary enumerates is what later
        /// becomes TreePos or alias order. Add throws ArgumentException when the same key object is
        /// already present, so the dictionary must be empty when a run starts.
        /// </summary>
        Dictionary<EA.Element, int> sortedIntList = new Dictionary<EA.Element, int>();

        public ElementSorting()
        {

        }

        /// <summary>
        /// Empties every group and sortedIntList so the next run on this instance starts from
        /// nothing. Without this, elements from an earlier run would be renumbered again, and
        /// sortedIntList.Add could hit an existing key.
        /// </summary>
        private void clearLists()
        {
            list.Clear();
            emptyList.Clear();
            intList.Clear();
            seqList.Clear();

            sortedIntList.Clear();
        }


        /// <summary>
        /// Sorts an element's child elements by alias. The element itself keeps its place; only its
        /// children receive new TreePos values.
        /// </summary>
        public void sortElementsByAlias(EA.Repository repository,
                                        EA.Element element,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            LoggerManager.Instance.DebugWriteLn("Starting sort by alias from an element");
            InitializeParam(repository);
            sortElements(repository, element, SortingCriteriaType.SORT_ALIAS, refreshBrowser, ct);
        }

        public void sortElementsByTV(EA.Repository repository,
                                        EA.Element element,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            LoggerManager.Instance.DebugWriteLn("Starting sort by tagged value");
            InitializeParam(repository);
            // The custom tag name is used only when the option is on and the name is non-empty.
            // Otherwise the tag BrowserOrder is read, so a blank custom name falls back to it.
            if (sytaZoParams.SortByParams.IsCustomTVName && !string.IsNullOrEmpty(sytaZoParams.SortByParams.CustomTVName))
            {
                sortElementsByTV(repository, element, sytaZoParams.SortByParams.CustomTVName, refreshBrowser, ct);
            }
            else
            {
                sortElementsByTV(repository, element, "BrowserOrder", refreshBrowser, ct);
            }
        }

        /// <summary>
        /// Lets the caller name the tag directly. The name travels as optional1 down to every
        /// TaggedValues.GetByName lookup in the grouping and sorting steps.
        /// </summary>
        public void sortElementsByTV(EA.Repository repository,
                                        EA.Element element,
                                        string tvName,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            InitializeParam(repository);
            sortElements(repository, element, SortingCriteriaType.SORT_TV, tvName, refreshBrowser, ct);
        }

        public void sortElementsByStereotype(EA.Repository repository,
                                        EA.Element element,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            LoggerManager.Instance.DebugWriteLn("Starting sort by stereotype");
            InitializeParam(repository);
            sortElements(repository, element, SortingCriteriaType.SORT_STEREOTYPE, refreshBrowser, ct);
        }

        public void sortElementsByObjectID(EA.Repository repository,
                                        EA.Element element,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            LoggerManager.Instance.DebugWriteLn("Starting sort by object id");
            InitializeParam(repository);
            sortElements(repository, element, SortingCriteriaType.SORT_OBJECTID, refreshBrowser, ct);
        }

        public void sortElementsByName(EA.Repository repository,
                                        EA.Element element,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            LoggerManager.Instance.DebugWriteLn("Starting sort by name");
            InitializeParam(repository);
            sortElements(repository, element, SortingCriteriaType.SORT_NAME, refreshBrowser, ct);
        }

        /// <summary>
        /// Overload with no extra argument. optional1 becomes empty, which only matters for
        /// SORT_TV, where it is the tag name.
        /// </summary>
        public void sortElements(EA.Repository repository,
                                    EA.Element element,
                                    SortingCriteriaType sortingCriteria,
                                    bool refreshBrowser,
                                    CancellationToken ct)
        {
            sortElements(repository, element, sortingCriteria, "", refreshBrowser, ct);
        }

        /// <summary>
        /// Sorts the direct children of an element in three steps: collect the visible, non-package
        /// children; group and number them in buildElementCollections; then, when sub-element
        /// sorting is on, recurse into children that have children of their own.
        /// </summary>
        public void sortElements(EA.Repository repository,
                                    EA.Element element,
                                    SortingCriteriaType sortingCriteria,
                                    string optional1,
                                    bool refreshBrowser,
                                    CancellationToken ct)
        {
            List<EA.Element> collection = new List<EA.Element>();
            // Must come before buildElementCollections, which reads this field to decide how each
            // element is grouped.
            this.sortingCriteria = sortingCriteria;
            InitializeParam(repository);

            foreach (EA.Element elt in element.Elements)
            {
                // Skips types listed in EA_ObjectType_BrowserNotVisible, and packages, so neither
                // receives a TreePos from this run.
                if (!Enum.IsDefined(typeof(EA_ObjectType_BrowserNotVisible), elt.Type)
                    && elt.Type != EA_ObjectType.Package.ToString())
                {
                    LoggerManager.Instance.DebugWriteLn("Sorting DEBUG - adding element " + elt.Name + " (type " + elt.Type + ")");
                    collection.Add(elt);
                }
            }

            // Groups, sorts and writes TreePos for the whole collection. sytaZoParams is reloaded
            // inside this call before processSubElements reads it.
            buildElementCollections(collection, optional1, repository, ct);

            processSubElements(repository, sortingCriteria, optional1, collection, refreshBrowser, ct);

            if (refreshBrowser)
            {
                // Refreshes the browser view of the element's package so the new TreePos order
                // becomes visible.
                repository.RefreshModelView(element.PackageID);
            }

            clearLists();
        }

        /// <summary>
        /// Diagrams in a composite element are handled entirely by the shared DiagramSorting
        /// instance.
        /// </summary>
        public void sortDiagrams(EA.Repository repository,
                                    EA.Element element,
                                    bool refreshBrowser,
                                    CancellationToken ct)
        {
            LoggerManager.Instance.DebugWriteLn("Starting sort diagrams in a composite");
            diagSorting.sortDiagrams(repository, element, refreshBrowser, ct);
        }

        /// <summary>
        /// Returns the diagram elements that live in a package other than the diagram's, across all
        /// object types.
        /// </summary>
        public List<EA.Element> getExternalElements(EA.Repository repository, EA.Diagram diagram)
        {
            return getExternalElements(repository, diagram, "");
        }

        /// <summary>
        /// Walks every object on the diagram, resolves it to its element, and keeps those whose
        /// PackageID differs from diagram.PackageID. An ObjectType of "" accepts every type;
        /// otherwise the comparison ignores case, so "requirement" matches type "Requirement".
        /// Browser-hidden types and packages are never returned.
        /// </summary>
        private List<EA.Element> getExternalElements(EA.Repository repository, EA.Diagram diagram, string ObjectType)
        {
            List<EA.Element> externals = new List<EA.Element>();


            foreach (EA.DiagramObject dgObj in diagram.DiagramObjects)
            {
                EA.Element elt = repository.GetElementByID(dgObj.ElementID);
                if (!Enum.IsDefined(typeof(EA_ObjectType_BrowserNotVisible), elt.Type)
                        && elt.Type != EA_ObjectType.Package.ToString())
                {
                    if (ObjectType == "" || (ObjectType != "" && ObjectType.ToLower() == elt.Type.ToLower()))
                    {
                        if (elt.PackageID != diagram.PackageID)
                        {
                            LoggerManager.Instance.DebugWrite("External element found (diagram " + diagram.PackageID
                                            + " <> " + elt.PackageID + ", element: " + elt.Name + ", type: " + elt.Type + ", guid: " + elt.ElementGUID + ")");
                            externals.Add(elt);
                        }
                    }
                }
            }

            return externals;
        }

        public bool verifyElementsInSamePkg(EA.Repository repository, EA.Diagram diagram)
        {
            return verifyElementsInSamePkg(repository, diagram, "");
        }

        /// <summary>
        /// Returns true when the diagram shows no element from another package within the optional
        /// type filter, and false as soon as one such element exists.
        /// </summary>
        public bool verifyElementsInSamePkg(EA.Repository repository, EA.Diagram diagram, string ObjectType)
        {
            List<EA.Element> l = getExternalElements(repository, diagram, ObjectType);

            if (l.Count > 0)
            {
                return false;

            }
            return true;
        }

        /// <summary>
        /// Diagram overload for callers that have no external elements to leave out.
        /// </summary>
        public void sortElements(EA.Repository repository,
                                    EA.Diagram diagram,
                                    SortingCriteriaType sortingCriteria,
                                    string optional1,
                                    bool refreshBrowser,
                                    CancellationToken ct)
        {
            List<EA.Element> externals = new List<EA.Element>();
            sortElements(repository, diagram, sortingCriteria, optional1, externals, refreshBrowser, ct);
        }
        
        /// <summary>
        /// Numbers the elements shown on a diagram by their position. sortDiagramElements fills
        /// sortedIntList ordered by coordinate, the externals are removed, and the remaining keys
        /// receive TreePos 1, 2, 3 and so on in that order.
        /// </summary>
        public void sortElements(EA.Repository repository,
                                    EA.Diagram diagram,
                                    SortingCriteriaType sortingCriteria,
                                    string optional1,
                                    List<EA.Element> externals,
                                    bool refreshBrowser,
                                    CancellationToken ct)
        {
            // An empty stereotype list, so no stereotype filter applies in sortDiagramElements.
            List<string> l = new List<string>();

            // optional1 selects the axis: "left" orders left to right, and any other value orders
            // top to bottom.
            sortDiagramElements(repository, diagram, sortingCriteria, optional1, l, ct);

            foreach (EA.Element itemExternal in externals)
            {
                // Externals are matched by ElementGUID rather than by object reference.
                foreach (EA.Element item in sortedIntList.Keys)
                {
                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        return;
                    }
                    if (itemExternal.ElementGUID == item.ElementGUID)
                    {
                        // The break right after Remove matters. Enumerating Keys any further after
                        // the dictionary has changed would throw InvalidOperationException.
                        sortedIntList.Remove(item);
                        break;
                    }
                }
                LoggerManager.Instance.DebugWrite("DEBUG sort elements : removed element" + itemExternal.Name);
            }

            LoggerManager.Instance.DebugWrite("Calling element sorting sort treepos");
            // Starting from 0 means the first remaining element gets TreePos 1.
            sortTreePos(sortedIntList, 0, ct);
            
            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }

            if (refreshBrowser)
            {
                repository.RefreshModelView(diagram.PackageID);
            }

            clearLists();
        }

        public void sortElements(EA.Repository repository,
                                    EA.Package package,
                                    SortingCriteriaType sortingCriteria,
                                    bool refreshBrowser,
                                    CancellationToken ct)
        {
            sortElements(repository, package, sortingCriteria, "", refreshBrowser, ct);
        }

        /// <summary>
        /// Sorts the elements directly inside a package. Unlike the element overload, the filter
        /// here drops only browser-hidden types and does not also exclude the Package type. No
        /// parameters are loaded before the loop; buildElementCollections loads them.
        /// </summary>
        public void sortElements(EA.Repository repository,
                                    EA.Package package,
                                    SortingCriteriaType sortingCriteria,
                                    string optional1,
                                    bool refreshBrowser,
                                    CancellationToken ct)
        {
            List<EA.Element> collection = new List<EA.Element>();
            this.sortingCriteria = sortingCriteria;

            foreach (EA.Element elt in package.Elements)
            {
                if (!Enum.IsDefined(typeof(EA_ObjectType_BrowserNotVisible), elt.Type))
                {
                    LoggerManager.Instance.DebugWriteLn("sortElements - Added element with alias: " + elt.Alias);

                    collection.Add(elt);
                }

                // A cancellation during collection returns before any TreePos is written.
                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }
            }

            buildElementCollections(collection, optional1, repository, ct);

            // processSubElements reads sytaZoParams, which buildElementCollections loaded on its
            // way through.
            if (collection.Count > 0)
            {
                processSubElements(repository, sortingCriteria, optional1, collection, refreshBrowser, ct);
            }

            if (refreshBrowser)
            {
                repository.RefreshModelView(package.PackageID);
            }

            clearLists();
        }

        /// <summary>
        /// Recurses one level per call. Each child that has children of its own is sorted by a new
        /// ElementSorting with its own lists and dictionary, using the same criterion and tag name.
        /// Nothing happens unless SortSubElements is set.
        /// </summary>
        private void processSubElements(EA.Repository repository,
                                        SortingCriteriaType sortingCriteria,
                                        string optional1,
                                        List<EA.Element> collection,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            if (sytaZoParams.SortByParams.SortSubElements)
            {
                foreach (var elt in collection)
                {
                    if (elt.Elements.Count > 0)
                    {
                        LoggerManager.Instance.DebugWriteLn("sortElements - sub elements enabled, processing element " + elt.Name + " - guid " + elt.ElementGUID);
                        // A fresh instance is needed because this one's lists still hold the
                        // parent's groups until clearLists runs. Reusing it would mix parent and
                        // child elements, and the dictionary could meet duplicate keys.
                        new ElementSorting().sortElements(repository, elt, sortingCriteria, optional1, refreshBrowser, ct);
                    }
                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The same recursion as processSubElements, but for clearing. Only when SortSubElements is
        /// set, each child with children gets its own ElementSorting and a clearSortingOrder call,
        /// which recurses further in turn.
        /// </summary>
        private void processSubElementsClearOrder(  EA.Repository repository,
                                                    List<EA.Element> collection,
                                                    bool refreshBrowser,
                                                    CancellationToken ct)
        {
            LoggerManager.Instance.DebugWriteLn("clearSortingOrder - called");
            LoggerManager.Instance.DebugWriteLn("sytaZoParams.SortByParams.SortSubElements " + sytaZoParams.SortByParams.SortSubElements.ToString());

            if (sytaZoParams.SortByParams.SortSubElements)
            {
                foreach (var item in collection)
                {
                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        return;
                    }

                    if (item.Elements.Count > 0)
                    {
                        LoggerManager.Instance.DebugWriteLn("clearSortingOrder - sub elements enabled, processing element " + item.Name + " - guid " + item.ElementGUID);
                        new ElementSorting().clearSortingOrder(repository, item, refreshBrowser, ct);
                    }
                }
            }
        }


        /// <summary>
        /// Resets TreePos for every child element, with no type filter, then does the same for
        /// deeper levels if sub-element handling is on.
        /// </summary>
        public void clearSortingOrder(EA.Repository repository,
                                        EA.Element element,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            LoggerManager.Instance.DebugWriteLn("Clearing sorting order in element " + element.Name);

            InitializeParam(repository);

            List<EA.Element> collection = new List<EA.Element>();

            foreach (EA.Element elt in element.Elements)
            {
                collection.Add(elt);
            }

            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }

            // One batch call covers the whole list. cleanTreePos also refreshes each affected
            // package when refreshBrowser is true.
            cleanTreePos(repository, collection, refreshBrowser, ct);

            LoggerManager.Instance.DebugWriteLn("Clearing sorting order count in collection " + collection.Count.ToString());

            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }

            if (collection.Count > 0)
            {
                processSubElementsClearOrder(repository, collection, refreshBrowser, ct);
            }
        }

        /// <summary>
        /// Package counterpart of the element clearing. Every element in package.Elements is reset,
        /// then their children if sub-element handling is enabled.
        /// </summary>
        public void clearSortingOrder(EA.Repository repository,
                                        EA.Package package,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            LoggerManager.Instance.DebugWriteLn("Clearing sorting order in Package " + package.Name);

            InitializeParam(repository);

            List<EA.Element> collection = new List<EA.Element>();

            foreach (EA.Element elt in package.Elements)
            {
                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }

                collection.Add(elt);
            }

            cleanTreePos(repository, collection, refreshBrowser, ct);

            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }

            LoggerManager.Instance.DebugWriteLn("Clearing sorting order count in collection " + collection.Count.ToString());
            if (collection.Count > 0)
            {
                processSubElementsClearOrder(repository, collection, refreshBrowser, ct);
            }

            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }
        }

        /// <summary>
        /// Builds a new parameters manager and reads the settings from the repository again on
        /// every call, so settings saved between calls take effect. It runs several times within
        /// one sort; each run just replaces sytaZoParams.
        /// </summary>
        private void InitializeParam(EA.Repository repository)
        {
            ISytaZoParametersManager m = new SytaZoParametersManager(repository);
            sytaZoParams = m.GetSytazoParameters();
        }

        /// <summary>
        /// A single stereotype string becomes a one-entry list. An empty string leaves that entry
        /// as "", which sortDiagramElements treats as no stereotype filter.
        /// </summary>
        public void generateElementAliasByDiagramOrder(EA.Repository repository,
                                        EA.Diagram diagram,
                                        SortingCriteriaType sortingCriteria,
                                        string order,
                                        string limitedStereotype,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            List<string> limitedStereotypes = new List<string>();
            limitedStereotypes.Add(limitedStereotype);

            List<EA.Element> externals = new List<EA.Element>();
            generateElementAliasByDiagramOrder(repository, diagram, sortingCriteria, order, externals, limitedStereotypes, refreshBrowser, ct);
        }

        /// <summary>
        /// Overload with a stereotype list and no external elements to skip.
        /// </summary>
        public void generateElementAliasByDiagramOrder(EA.Repository repository,
                                        EA.Diagram diagram,
                                        SortingCriteriaType sortingCriteria,
                                        string order,
                                        List<string> limitedStereotypes,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            List<EA.Element> externals = new List<EA.Element>();
            generateElementAliasByDiagramOrder(repository, diagram, sortingCriteria, order, externals, limitedStereotypes, refreshBrowser, ct);
        }

        /// <summary>
        /// Overload with external elements to skip and no stereotype filter.
        /// </summary>
        public void generateElementAliasByDiagramOrder(EA.Repository repository,
                                        EA.Diagram diagram,
                                        SortingCriteriaType sortingCriteria,
                                        string order,
                                        List<EA.Element> externals,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            List<string> limitedStereotypes = new List<string>();
            generateElementAliasByDiagramOrder(repository, diagram, sortingCriteria, order, externals, limitedStereotypes, refreshBrowser, ct);
        }

        /// <summary>
        /// Overload with neither externals nor a stereotype filter: every visible element on the
        /// diagram is aliased.
        /// </summary>
        public void generateElementAliasByDiagramOrder(EA.Repository repository,
                                        EA.Diagram diagram,
                                        SortingCriteriaType sortingCriteria,
                                        string order,
                                        bool refreshBrowser, CancellationToken ct)
        {
            List<EA.Element> externals = new List<EA.Element>();
            List<string> limitedStereotypes = new List<string>();

            generateElementAliasByDiagramOrder(repository, diagram, sortingCriteria, order, externals, limitedStereotypes, refreshBrowser, ct);
        }

        /// <summary>
        /// Gives each element shown on the diagram a numbered alias in diagram order. The settings
        /// choose the prefix, suffix, starting number and zero padding. sortDiagramElements orders
        /// the elements, the externals are dropped, and each remaining element gets the next
        /// number. The next unused number can be written back to the settings.
        /// </summary>
        public void generateElementAliasByDiagramOrder(
                                        EA.Repository repository,
                                        EA.Diagram diagram,
                                        SortingCriteriaType sortingCriteria,
                                        string order,
                                        List<EA.Element> externals,
                                        List<string> limitedStereotypes,
                                        bool refreshBrowser,
                                        CancellationToken ct)
        {
            string prefixText = "";
            string suffixText = "";

            bool usePrefixType = false;
            bool useSuffixType = false;

            bool incrStartingNumber = false;

            int leadingZeros = 0;

            string objectType = "";

            InitializeParam(repository);
            
            incrStartingNumber = sytaZoParams.GenAliasParams.IncrementStartingNumber;
            leadingZeros = sytaZoParams.GenAliasParams.LeadingZeros;

            // Only one prefix mode applies. Plain text wins, then element type alone, then element
            // type followed by text. Any other combination leaves both the text and the type
            // prefix off.
            if(sytaZoParams.GenAliasParams.IsTextPrefixSelected)
            {
                prefixText = sytaZoParams.GenAliasParams.PrefixText;
            }
            else if (sytaZoParams.GenAliasParams.IsElementTypePrefixSelected)
            {
                usePrefixType = true;
            }
            else if (sytaZoParams.GenAliasParams.IsElementTypeAndTextPrefixSelected)
            {
                usePrefixType = true;
                prefixText = sytaZoParams.GenAliasParams.PrefixText;
            }


            // Suffix modes follow the same precedence as the prefix. In the type-and-text mode the
            // text is appended first and the type last.
            if (sytaZoParams.GenAliasParams.IsTextSuffixSelected)
            {
                suffixText = sytaZoParams.GenAliasParams.SuffixText;

            }
            else if (sytaZoParams.GenAliasParams.IsElementTypeSuffixSelected)
            {
                useSuffixType = true;

            }
            else if (sytaZoParams.GenAliasParams.IsElementTypeAndTextSuffixSelected)
            {
                useSuffixType = true;
                suffixText = sytaZoParams.GenAliasParams.SuffixText;
            }
        

            int startingNumber = sytaZoParams.GenAliasParams.StartingNumber;

            objectType = sytaZoParams.GenAliasParams.SelectedObjectType;

            LoggerManager.Instance.DebugWrite("++ sytaZoParams.GenAliasParams.SelectedObjectType " + sytaZoParams.GenAliasParams.SelectedObjectType);

            // With an object type set, sortDiagramElements admits only elements whose Type equals
            // it exactly, and only when sortingCriteria is GEN_ALIAS_DIAGRAM.
            if (objectType != "")
            {
                sortDiagramElements(repository, diagram, sortingCriteria, order, objectType, limitedStereotypes, ct);
            }
            else
            {
                sortDiagramElements(repository, diagram, sortingCriteria, order, limitedStereotypes, ct);
            }

            // decnum is the number the next aliased element will receive. It advances only when an
            // alias is actually written.
            int decnum = startingNumber;
            string strnum;

            // Externals are removed before the padding width is worked out, so they neither
            // receive an alias nor count toward the width.
            foreach (EA.Element itemExternal in externals)
            {
                foreach (EA.Element item in sortedIntList.Keys)
                {
                    if (itemExternal.ElementGUID == item.ElementGUID)
                    {
                        sortedIntList.Remove(item);
                        break;
                    }
                }

                LoggerManager.Instance.DebugWrite(string.Format("DEBUG sort elements : removed element {0}, count {1}", itemExternal.Name, sortedIntList.Count));
                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }

            }

            // A value of -1 picks the padding from the largest number that will be issued,
            // startingNumber - 1 + count. With start 1 and 12 elements that is 12, giving D2 and
            // aliases 01 to 12. With start 95 and 10 elements it is 104, giving D3 and 095 to 104.
            if (leadingZeros == -1)
            {
                if (startingNumber - 1 + sortedIntList.Count < 10)
                {
                    leadingZeros = 0; //D1
                }
                else if (startingNumber - 1 + sortedIntList.Count < 100)
                {
                    leadingZeros = 1; //D2
                }
                else if (startingNumber - 1 + sortedIntList.Count < 1000)
                {
                    leadingZeros = 2; //D3
                }
                else if (startingNumber - 1 + sortedIntList.Count < 10000)
                {
                    leadingZeros = 3; //D4
                }
                else if (startingNumber - 1 + sortedIntList.Count < 100000)
                {
                    leadingZeros = 4; //D5
                }
                else
                {
                    leadingZeros = 5; //D6
                }
                LoggerManager.Instance.DebugWrite(string.Format("DEBUG gen alias AutoLeadingZerosEnabled -> leadingZeros = {0}, count {1}", leadingZeros.ToString(), sortedIntList.Count));               
            }

            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }

            LoggerManager.Instance.DebugWrite(string.Format("generateElementAliasByDiagramOrder number of elements to update: {0}", sortedIntList.Count));

            // The alias is built as: optional element type, prefix text, padded number, suffix
            // text, optional element type. For example, type prefix plus text "-", number 7 and D3
            // give "Requirement-007" for a Requirement element.
            foreach (EA.Element item in sortedIntList.Keys)
            {
                strnum = "";
          
                LoggerManager.Instance.DebugWrite("++ processing element " + item.Name
                    + " (type: "
                    + item.Type
                    + ", alias: " + item.Alias
                    + ")");

                // Re-checks visibility and the object type, this time ignoring case. An element
                // that fails either check keeps its old alias and does not use up a number.
                if (!Enum.IsDefined(typeof(EA_ObjectType_BrowserNotVisible), item.Type))
                {
                    if (objectType == "" || (objectType != "" && objectType.ToLower() == item.Type.ToLower()))
                    {
                        if (usePrefixType)
                        {
                            strnum = item.Type;
                        }
                        if ((prefixText != null) || (prefixText != ""))
                        {
                            strnum += prefixText;
                        }

                        // A leadingZeros value of n pads to n+1 digits: 0 gives D1, 3 gives D4 (so
                        // 7 becomes "0007"), and 5 gives D6. Any other value prints the number
                        // without padding.
                        switch (leadingZeros)
                        {
                            case 0: //D1
                                strnum += decnum.ToString("D1");
                                break;
                            case 1: //D2
                                strnum += decnum.ToString("D2");
                                break;
                            case 2: //D3
                                strnum += decnum.ToString("D3");
                                break;
                            case 3: //D4
                                strnum += decnum.ToString("D4");
                                break;
                            case 4: //D5
                                strnum += decnum.ToString("D5");
                                break;
                            case 5: //D6
                                strnum += decnum.ToString("D6");
                                break;
                            default:
                                strnum += decnum.ToString();
                                break;
                        }

                        if ((suffixText != null) || (suffixText != ""))
                        {
                            strnum += suffixText;
                        }
                        if (useSuffixType)
                        {
                            strnum += item.Type;
                        }

                        item.Alias = strnum;

                        // Update writes the new alias to the repository for this element.
                        item.Update();

                        decnum++;

                        LoggerManager.Instance.DebugWrite("updated element " + item.Name + " with alias " + item.Alias);
                    }
                }
            }

            // After elements are aliased 1 to 5, decnum is 6 and is stored as StartingNumber, so
            // the next run continues the sequence.
            if (incrStartingNumber)
            {
                sytaZoParams.GenAliasParams.StartingNumber = decnum;
            }

            // The settings are saved whether or not the starting number changed.
            new SytaZoParametersManager(repository).SaveToEA(sytaZoParams);

            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }

            if (refreshBrowser)
            {
                repository.RefreshModelView(diagram.PackageID);
            }

            clearLists();
        }

        /// <summary>
        /// Blanks the alias of every element on the diagram except the externals, which are matched
        /// here by ElementID. No type or visibility filter applies. Each element is updated on its
        /// own, so a cancellation leaves the earlier ones already cleared.
        /// </summary>
        public void clearDiagramElements(EA.Repository repository,
                                        EA.Diagram diagram,
                                        List<EA.Element> externals,
                                        CancellationToken ct)
        {
            bool isExternal;
            foreach (EA.DiagramObject dgObj in diagram.DiagramObjects)
            {
                isExternal = false;
                EA.Element elt = repository.GetElementByID(dgObj.ElementID);
                // The inner loop keeps going after a match; isExternal only needs to become true
                // once.
                foreach(EA.Element extElt in externals)
                {
                    if (extElt.ElementID == elt.ElementID)
                    {
                        isExternal = true;
                    }
                }

                if (!isExternal)
                {
                    elt.Alias = "";
                    elt.Update();
                }

                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("clearDiagramElements Task cancelled on diagram " + diagram.Name);
                    return;
                }
            }
        }

        public void clearDiagramElements(EA.Repository repository,
                                    EA.Diagram diagram,
                                    CancellationToken ct)
        {
            List<EA.Element> externals = new List<EA.Element>();

            clearDiagramElements(repository, diagram, externals, ct);
        }

        /// <summary>
        /// Overload with no object type filter, so every visible, non-package type passes the type
        /// check.
        /// </summary>
        public void sortDiagramElements(EA.Repository repository, 
                                        EA.Diagram diagram, 
                                        SortingCriteriaType sortingCriteria, 
                                        string optional1,
                                        List<string> limitedStereotypes,
                                        CancellationToken ct)
        {
            sortDiagramElements(repository, diagram, sortingCriteria, optional1, "", limitedStereotypes, ct);
        }

        /// <summary>
        /// Adds one entry to sortedIntList for each diagram object that passes the stereotype,
        /// visibility and type filters, keyed by its position, then orders the dictionary. When
        /// IsSortIntInStringValues is on and the criterion is neither GEN_ALIAS_DIAGRAM nor
        /// SORT_DIAGRAM, the order and the values are rebuilt from what extractIntAndString finds
        /// in element names.
        /// </summary>
        public void sortDiagramElements(EA.Repository repository,
                                        EA.Diagram diagram,
                                        SortingCriteriaType sortingCriteria,
                                        string optional1,
                                        string optional2,
                                        List<string> limitedStereotypes,
                                        CancellationToken ct)
        { 
            InitializeParam(repository);

            int order;

            // Entries go into the shared sortedIntList without clearing it first, so callers rely
            // on it being empty after the previous clearLists.
            foreach (EA.DiagramObject dgObj in diagram.DiagramObjects)
            {
                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }

                EA.Element elt = repository.GetElementByID(dgObj.ElementID);
                LoggerManager.Instance.DebugWrite("Processing diagram element " + elt.Name
                            + ", type '" + elt.Type + "'"
                            + ", stereotype '" + elt.Stereotype + "'"
                            + ", alias '" + elt.Alias + "'"
                            + ", object type '" + optional2 + "'");
                LoggerManager.Instance.DebugWrite(string.Format("Processing limitedStereotypes.Count ==   {0}", limitedStereotypes.Count));

                if (limitedStereotypes.Count > 0)
                {
                    LoggerManager.Instance.DebugWrite("Processing limitedStereotypes[0] = '" + limitedStereotypes[0]);
                }

                // Passes when there is no filter (an empty list, or a first entry that is null or
                // empty), or when the element's stereotype equals one of the entries exactly, case
                // included.
                if (limitedStereotypes.Count == 0
                        || limitedStereotypes[0] == ""
                        || string.IsNullOrEmpty(limitedStereotypes[0])
                        || (limitedStereotypes.Count > 0 && limitedStereotypes.Exists(st => st == elt.Stereotype)))
                {
                    if (!Enum.IsDefined(typeof(EA_ObjectType_BrowserNotVisible), elt.Type)
                        && elt.Type != EA_ObjectType.Package.ToString())
                    {
                        // An empty optional2 admits every type. A non-empty one admits only
                        // elements whose Type equals it exactly, and only for GEN_ALIAS_DIAGRAM.
                        if (optional2 == ""
                            || (optional2 != "" && sortingCriteria == SortingCriteriaType.GEN_ALIAS_DIAGRAM && optional2 == elt.Type))
                        {
                            order = -1;
                            // Ascending left coordinate gives left-to-right order. Otherwise top
                            // is negated: an object with top -100 gets key 100 and one with top
                            // -300 gets key 300, so the first sorts ahead of the second.
                            if (optional1 == "left")
                            {
                                order = dgObj.left;
                            }
                            else
                            {
                                // to sort in the top down direction
                                order = dgObj.top * -1;
                            }

                            LoggerManager.Instance.DebugWrite($"Adding element {elt.Name} with value {order}");
                            // Add throws ArgumentException if this element object is already a
                            // key.
                            sortedIntList.Add(elt, order);
                        }
                    }
                }

                // Unlike the check at the top of the loop, this one throws
                // OperationCanceledException to the caller instead of returning quietly.
                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("sortDiagramElements Task cancelled");
                    ct.ThrowIfCancellationRequested();
                }
            }

            if (sytaZoParams.SortByParams.IsSortIntInStringValues
                && sortingCriteria != SortingCriteriaType.GEN_ALIAS_DIAGRAM
                && sortingCriteria != SortingCriteriaType.SORT_DIAGRAM)
            {
                LoggerManager.Instance.DebugWrite("sortDiagramElements - " + SortingCriteriaType.SORT_DIAGRAM.ToString());

                // Each entry pairs the element with its coordinate and with what
                // extractIntAndString returns for its name. An element whose name makes
                // extractIntAndString throw is reported and left out of the rebuilt dictionary.
                List<Quadruple<string, int, int, EA.Element>> tmpList = new List<Quadruple<string, int, int, EA.Element>>();
                int value;
                foreach (EA.Element item in sortedIntList.Keys)
                {
                    LoggerManager.Instance.DebugWrite("sortDiagramElements element : " + item.Name);
                    sortedIntList.TryGetValue(item, out value);

                    Quadruple<string, int, int, EA.Element> tmpQ = new Quadruple<string, int, int, EA.Element>();
                    tmpQ.z = item;

                    try
                    {
                        Triple<string, string, int> tmpT = StringUtils.Instance.extractIntAndString(item.Name);
                        tmpQ.y = value;
                        tmpQ.x = tmpT.y;
                        tmpQ.t = tmpT.x;

                        LoggerManager.Instance.DebugWrite(string.Format("tmpT.t : {0} - tmpT.x : {1} - tmpT.y : {2}", tmpT.t, tmpT.x, tmpT.y));

                        tmpList.Add(tmpQ);
                    }
                    catch (Exception e)
                    {
                        LoggerManager.Instance.WriteException(e);
                        MsgBox.Instance.showExceptionMsgBox(e);
                    }

                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("sortDiagramElements Task cancelled");
                        ct.ThrowIfCancellationRequested();
                    }
                }

                // Orders by coordinate first. The parts taken from the name only break ties
                // between equal coordinates.
                tmpList = tmpList.OrderBy(t => t.y).ThenBy(t => t.t).ThenBy(t => t.x).ToList();

                // The dictionary is rebuilt in the sorted order, and its values are no longer the
                // coordinates. From here on, its enumeration order carries the result, not its
                // values.
                sortedIntList.Clear();
                foreach (Quadruple<string, int, int, EA.Element> qel in tmpList)
                {
                    sortedIntList.Add(qel.z, qel.x);

                    LoggerManager.Instance.DebugWrite("DEBUG liste (from extractIntAndString)");
                    LoggerManager.Instance.DebugWrite(string.Format("[extractIntAndString] Element '{0}' - extracted string {1} - extracted int {2}",
                        qel.z.Name, qel.x, qel.y.ToString()));

                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("sortDiagramElements Task cancelled");
                        ct.ThrowIfCancellationRequested();
                    }
                }
            }
            else
            {
                // Ties on position fall back to element name. The code relies on the rebuilt
                // dictionary enumerating in this sorted order when sortTreePos or alias generation
                // reads its keys.
                sortedIntList = sortedIntList.OrderBy(kvp => kvp.Value)
                                                .ThenBy(kvp => kvp.Key.Name)
                                                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
        }

        /// <summary>
        /// Groups the elements by the current criterion, sorts each group, and assigns TreePos in a
        /// fixed group order: empty values, integers, dotted sequences, then other strings. With 2
        /// empty, 3 integer, 1 sequence and 4 string elements, TreePos runs 1-2, 3-5, 6 and 7-10.
        /// </summary>
        public void buildElementCollections(List<EA.Element> elements,
                                    string optional1,
                                    EA.Repository repo,
                                    CancellationToken ct)
        {
            foreach (EA.Element e in elements)
            {
                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }

                // An element with no value for the criterion goes to emptyList. SORT_OBJECTID
                // never does, since every element goes straight to list.
                if (sortingCriteria == SortingCriteriaType.SORT_ALIAS)
                {
                    if (string.IsNullOrEmpty(e.Alias))
                    {
                        emptyList.Add(e);
                    }
                    else
                    {
                        list.Add(e);
                    }
                }
                else if (sortingCriteria == SortingCriteriaType.SORT_TV)
                {
                    // A missing tag and an empty tag value are treated alike. So list only ever
                    // holds elements whose tag exists and has a value, and the later tag lookups
                    // on elements from list depend on that.
                    EA.TaggedValue tv = (EA.TaggedValue)e.TaggedValues.GetByName(optional1);
                    if (tv != null)
                    {
                        if (string.IsNullOrEmpty(tv.Value))
                        {
                            emptyList.Add(e);
                        }
                        else
                        {
                            list.Add(e);
                        }
                    }
                    else
                    {
                        emptyList.Add(e);
                    }
                }
                else if (sortingCriteria == SortingCriteriaType.SORT_STEREOTYPE)
                {
                    if (string.IsNullOrEmpty(e.Stereotype))
                    {
                        emptyList.Add(e);
                    }
                    else
                    {
                        list.Add(e);
                    }
                }
                else if (sortingCriteria == SortingCriteriaType.SORT_OBJECTID)
                {
                    list.Add(e);
                }
                else if (sortingCriteria == SortingCriteriaType.SORT_NAME)
                {
                    if (string.IsNullOrEmpty(e.Name))
                    {
                        emptyList.Add(e);
                    }
                    else
                    {
                        list.Add(e);
                    }
                }
            }
            LoggerManager.Instance.DebugWrite(string.Format("DEBUG ElementSorting _list has {0}  elements, _emptyList has {1} elements",
                                            list.Count, emptyList.Count));

            LoggerManager.Instance.DebugWrite("DEBUG ElementSorting extract integers from collection");
            // Values that parse as Int32, such as "42" or "-3", move from list to intList, while
            // "4.2" or "A4" stay. For SORT_OBJECTID every element moves, leaving list empty.
            intList = extractIntCollection(list, optional1, sortingCriteria);
            list.RemoveAll(x => intList.Contains(x));

            // Loaded here because the options below decide whether sequence extraction and
            // integer-in-string ordering apply.
            InitializeParam(repo);

            // Sequence handling is skipped for SORT_OBJECTID, whose elements have all already
            // moved to intList.
            if (sytaZoParams.SortByParams.IsSortNumberingSeq && sortingCriteria != SortingCriteriaType.SORT_OBJECTID)
            {
                // Takes from the remaining strings those made of optional non-digits, optional
                // digits, one dot and optional digits, such as "REQ2.10" or "3.1", and removes
                // them from list.
                seqList = extractNumberingSeqCollection(list, optional1, sortingCriteria);
                list.RemoveAll(x => seqList.Contains(x));

                var tmpList = new List<Triple<int, int, EA.Element>>();

                int nbSeparator = 0;
                int firstString;

                foreach (EA.Element item in seqList)
                {
                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        return;
                    }

                    Triple<int, int, EA.Element> tmpQ = new Triple<int, int, EA.Element>();
                    tmpQ.y = item;
                    
                    try {

                        // The value is split at its first dot. The part before goes through
                        // extractIntAndString for its integer, falling back to 0 if that throws.
                        // The part after is parsed with int.TryParse, giving 0 when it is not a
                        // number. "REQ2.10" yields the integer found in "REQ2" and 10.
                        if (sortingCriteria == SortingCriteriaType.SORT_ALIAS)
                        {
                            nbSeparator = item.Alias.IndexOf(".");
                            try
                            {
                                firstString = StringUtils.Instance.extractIntAndString(item.Alias.Substring(0, nbSeparator)).y;
                            }
                            catch
                            {
                                firstString = 0;
                            }
                            int.TryParse(item.Alias.Substring(nbSeparator + 1), out int last);
                            tmpQ.t = firstString;
                            tmpQ.x = last;
                        }
                        else if (sortingCriteria == SortingCriteriaType.SORT_NAME)
                        {
                            nbSeparator = item.Name.IndexOf(".");
                            try
                            {
                                firstString = StringUtils.Instance.extractIntAndString(item.Name.Substring(0, nbSeparator)).y;
                            }
                            catch
                            {
                                firstString = 0;
                            }
                            int.TryParse(item.Name.Substring(nbSeparator + 1), out int last);
                            tmpQ.t = firstString;
                            tmpQ.x = last;
                        }
                        else if (sortingCriteria == SortingCriteriaType.SORT_STEREOTYPE)
                        {
                            nbSeparator = item.Stereotype.IndexOf(".");
                            try
                            {
                                firstString = StringUtils.Instance.extractIntAndString(item.Stereotype.Substring(0, nbSeparator)).y;
                            }
                            catch
                            {
                                firstString = 0;
                            }
                            int.TryParse(item.Stereotype.Substring(nbSeparator + 1), out int last);
                            tmpQ.t = firstString;
                            tmpQ.x = last;
                        }
                        else if (sortingCriteria == SortingCriteriaType.SORT_TV)
                        {
                            // Only this branch lower-cases the text for case-insensitive sorting;
                            // the other branches pass it unchanged.
                            EA.TaggedValue tv = (EA.TaggedValue)item.TaggedValues.GetByName(optional1);
                            nbSeparator = tv.Value.IndexOf(".");
                            try
                            {
                                if (sytaZoParams.SortByParams.IsSortingCaseSensitive)
                                {
                                    firstString = StringUtils.Instance.extractIntAndString(tv.Value.Substring(0, nbSeparator)).y;
                                }
                                else
                                {
                                    firstString = StringUtils.Instance.extractIntAndString(tv.Value.ToLower().Substring(0, nbSeparator)).y;
                                }
                            }
                            catch
                            {
                                firstString = 0;
                            }
                            int.TryParse(tv.Value.Substring(nbSeparator + 1), out int last);
                            tmpQ.t = firstString;
                            tmpQ.x = last;
                        }
                    }
                    catch (Exception e)
                    {
                        LoggerManager.Instance.WriteException(e);
                        MsgBox.Instance.showExceptionMsgBox(e);
                    }

                    tmpList.Add(tmpQ);

                    LoggerManager.Instance.DebugWrite(string.Format("tmpQ0.t : {0} - tmpQ0.x {1} - tmpQ0.y {2}", tmpQ.t, tmpQ.x, tmpQ.y.Name));
                }

                // The list ends up ordered by the number before the dot, then the number after it.
                // So "A2.9" comes before "A2.10", because 9 < 10 numerically, unlike a text
                // comparison.
                foreach(var tmpQ in tmpList)
                {
                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        return;
                    }

                    LoggerManager.Instance.DebugWrite("DEBUG liseqlisteste (from extractNumberingSeqCollection)");
                    tmpList = tmpList.OrderBy(t => t.t).ThenBy(t => t.x).ToList();
                    LoggerManager.Instance.DebugWrite(string.Format("[extractIntAndString] Element '{0}' - extracted int 1 : {1} - extracted int 2 : {2}",
                        tmpQ.y.Name, tmpQ.t, tmpQ.x.ToString()));
                }

                // seqList is refilled in sorted order, and sortTreePos later numbers it in exactly
                // this order.
                seqList.Clear();
                foreach (Triple<int,int,EA.Element> tmpQ in tmpList)
                {
                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        return;
                    }

                    seqList.Add(tmpQ.y);
                }

            }

            LoggerManager.Instance.DebugWrite(string.Format("DEBUG ElementSorting _list has {0} elements, _emptyList has {1} elements, _intList has {2} elements, _seqList has {3}",
                                                                list.Count(), 
                                                                emptyList.Count,
                                                                intList.Count,
                                                                seqList.Count));
            LoggerManager.Instance.DebugWrite("sytaZoParams.SortByParams.IsSortIntInStringValues "
                + sytaZoParams.SortByParams.IsSortIntInStringValues.ToString());

            // With IsSortIntInStringValues on, the remaining strings are ordered by the parts
            // extractIntAndString returns, lower-casing first when sorting ignores case, with the
            // element name as the last tie-breaker. Otherwise sortCollectionElements sorts them as
            // plain text through StringUtils.
            if (sytaZoParams.SortByParams.IsSortIntInStringValues && sortingCriteria != SortingCriteriaType.SORT_OBJECTID)
            {
                List<Quadruple<string, string, int, EA.Element>> tmpList = new List<Quadruple<string, string, int, EA.Element>>();
                foreach (EA.Element elt in list)
                {
                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        return;
                    }

                    Triple<string, string, int> tmpT ;

                    Quadruple<string, string, int, EA.Element> tmpQ = new Quadruple<string, string, int, EA.Element>();
                    tmpQ.z = elt;

                    try
                    {
                        if (sortingCriteria == SortingCriteriaType.SORT_ALIAS)
                        {
                            if (sytaZoParams.SortByParams.IsSortingCaseSensitive)
                            {
                                tmpT = StringUtils.Instance.extractIntAndString(elt.Alias);
                            }
                            else
                            {
                                tmpT = StringUtils.Instance.extractIntAndString(elt.Alias.ToLower());
                            }
                            tmpQ.t = tmpT.t;
                            tmpQ.x = tmpT.x;
                            tmpQ.y = tmpT.y;

                            LoggerManager.Instance.DebugWrite(string.Format("tmpT.t : {0} - tmpT.x {1} - tmpT.y {2}", tmpT.t, tmpT.x, tmpT.y));
                        }
                        else if (sortingCriteria == SortingCriteriaType.SORT_TV)
                        {
                            EA.TaggedValue tv = (EA.TaggedValue)elt.TaggedValues.GetByName(optional1);
                            if (sytaZoParams.SortByParams.IsSortingCaseSensitive)
                            {
                                tmpT = StringUtils.Instance.extractIntAndString(tv.Value);
                            }
                            else
                            {
                                tmpT = StringUtils.Instance.extractIntAndString(tv.Value.ToLower());
                            }
                            tmpQ.t = tmpT.t;
                            tmpQ.x = tmpT.x;
                            tmpQ.y = tmpT.y;

                            LoggerManager.Instance.DebugWrite(string.Format("tmpT.t : {0} - tmpT.x {1} - tmpT.y {2}", tmpT.t, tmpT.x, tmpT.y));
                        }
                        else if (sortingCriteria == SortingCriteriaType.SORT_STEREOTYPE)
                        {
                            if (sytaZoParams.SortByParams.IsSortingCaseSensitive)
                            {
                                tmpT = StringUtils.Instance.extractIntAndString(elt.Stereotype);
                            }
                            else
                            {
                                tmpT = StringUtils.Instance.extractIntAndString(elt.Stereotype.ToLower());
                            }
                            tmpQ.t = tmpT.t;
                            tmpQ.x = tmpT.x;
                            tmpQ.y = tmpT.y;
                        }
                        else if (sortingCriteria == SortingCriteriaType.SORT_NAME)
                        {
                            if (sytaZoParams.SortByParams.IsSortingCaseSensitive)
                            {
                                tmpT = StringUtils.Instance.extractIntAndString(elt.Name);
                            }
                            else
                            {
                                tmpT = StringUtils.Instance.extractIntAndString(elt.Name.ToLower());
                            }
                            tmpQ.t = tmpT.t;
                            tmpQ.x = tmpT.x;
                            tmpQ.y = tmpT.y;
                        }
                        // An element whose value makes extraction throw is reported and never
                        // reaches tmpList. Since list is rebuilt only from tmpList, that element
                        // gets no TreePos from this run.
                        tmpList.Add(tmpQ);
                    }
                    catch(Exception e)
                    {
                        LoggerManager.Instance.WriteException(e);
                        MsgBox.Instance.showExceptionMsgBox(e);
                    }
                }

                foreach(var tmpQ in tmpList)
                {
                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        return;
                    }

                    LoggerManager.Instance.DebugWrite("DEBUG liste (from extractIntAndString)");
                    if (sytaZoParams.SortByParams.IsSortingCaseSensitive)
                    {
                        tmpList = tmpList.OrderBy(t => t.x).ThenBy(t => t.y).ThenBy(t => t.z.Name).ToList();
                    }
                    else
                    {
                        tmpList = tmpList.OrderBy(t => t.x).ThenBy(t => t.y).ThenBy(t => t.z.Name.ToLower()).ToList();
                    }
                    LoggerManager.Instance.DebugWrite("[extractIntAndString] Element '" + tmpQ.z.Name + "' - extracted string : " + tmpQ.x + " - extracted int : " + tmpQ.y.ToString());
                }

                // list is rebuilt from tmpList in the sorted order.
                list.Clear();
                foreach (Quadruple<string, string, int, EA.Element> tmpQ in tmpList)
                {
                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        return;
                    }

                    list.Add(tmpQ.z);
                }
            }
            else
            {
                LoggerManager.Instance.DebugWrite("DEBUG sorting _list");
                sortCollectionElements(list, optional1, false);
            }

            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }

            // Fills sortedIntList from intList with each element's parsed value, or its ElementID
            // for SORT_OBJECTID.
            sortCollectionElements(intList, optional1, true);

            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }

            // Reorders by value with the name as tie-breaker, so two elements with alias "5" end
            // up next to each other, ordered by name.
            sortedIntList = sortedIntList.OrderBy(kvp => kvp.Value)
                                                .ThenBy(kvp => kvp.Key.Name)
                                                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            LoggerManager.Instance.DebugWrite("**_sortedIntList ");

            // Sort empty list alphabetically now
            if (sytaZoParams.SortByParams.IsSortingCaseSensitive)
            {
                LoggerManager.Instance.DebugWrite("**IsSortingCaseSensitive in  _emptyList IS TRUE -> CS");
                // Elements with no value are ordered by name whatever the criterion.
                StringUtils.Instance.sortElementList_CaseSensitive(emptyList, SortingCriteriaType.SORT_NAME, "");
            }
            else
            {
                LoggerManager.Instance.DebugWrite("**IsSortingCaseSensitive in  _emptyList IS FALSE -> not CS");
                StringUtils.Instance.sortElementList_CaseInsensitive(emptyList, SortingCriteriaType.SORT_NAME, "");
            }

            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }

            LoggerManager.Instance.DebugWrite("updating treepos with empty elements first");

            // order counts the TreePos values already used. Each group starts right after the
            // previous one, so their ranges never overlap.
            int order = emptyList.Count;
            // The empty group starts at 0, giving it TreePos 1 to emptyList.Count.
            sortTreePos(emptyList, ct);
            if (sortedIntList.Count > 0)
            {
                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }

                LoggerManager.Instance.DebugWrite("updating treepos with elements with int values");
                sortTreePos(sortedIntList, order, ct);
                order += sortedIntList.Count;
            }

            if (seqList.Count > 0)
            {
                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }

                LoggerManager.Instance.DebugWrite("updating treepos with elements with numbering sequence values");
                sortTreePos(seqList, order, ct);
                order += seqList.Count;
            }

            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }

            LoggerManager.Instance.DebugWrite("updating treepos with elements with string values");
            // Plain strings come last, after every integer and sequence position.
            sortTreePos(list, order, ct);
            order += list.Count;
        }

        /// <summary>
        /// Sorts one group. The integer path (always taken for SORT_OBJECTID) adds each element to
        /// sortedIntList with its parsed value or ElementID and orders by that value. The text path
        /// sorts the list in place through StringUtils and leaves sortedIntList alone.
        /// </summary>
        public void sortCollectionElements(List<EA.Element> list, string optional1, bool isIntCollection)
        {
            if (list.Count > 0)
            {
                if (isIntCollection || sortingCriteria == SortingCriteriaType.SORT_OBJECTID)
                {
                    int value;
                    if (sortingCriteria == SortingCriteriaType.SORT_OBJECTID)
                    {
                        foreach (EA.Element elt in list)
                        {
                            sortedIntList.Add(elt, elt.ElementID);
                        }
                    }
                    else if (sortingCriteria == SortingCriteriaType.SORT_ALIAS)
                    {
                        foreach (EA.Element elt in list)
                        {
                            value = -1;
                            // Elements reaching here from buildElementCollections already parsed
                            // in extractIntCollection, so TryParse succeeds and gives their real
                            // value.
                            Int32.TryParse(elt.Alias, out value);
                            sortedIntList.Add(elt, value);
                        }
                    }
                    else if (sortingCriteria == SortingCriteriaType.SORT_TV)
                    {
                        foreach (EA.Element elt in list)
                        {
                            // tv exists for elements from intList, because buildElementCollections
                            // sent missing tags to emptyList.
                            EA.TaggedValue tv = (EA.TaggedValue)elt.TaggedValues.GetByName(optional1);
                            value = -1;
                            Int32.TryParse(tv.Value, out value);
                            sortedIntList.Add(elt, value);
                        }
                    }
                    else if (sortingCriteria == SortingCriteriaType.SORT_STEREOTYPE)
                    {
                        foreach (EA.Element elt in list)
                        {
                            value = -1;
                            Int32.TryParse(elt.Stereotype, out value);
                            sortedIntList.Add(elt, value);
                        }
                    }
                    else if (sortingCriteria == SortingCriteriaType.SORT_NAME)
                    {
                        foreach (EA.Element elt in list)
                        {
                            value = -1;
                            Int32.TryParse(elt.Name, out value);
                            sortedIntList.Add(elt, value);
                        }
                    }

                    // Orders by value alone; buildElementCollections reorders afterwards with the
                    // name as a tie-breaker.
                    sortedIntList = sortedIntList.OrderBy(kvp => kvp.Value)
                                   .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                } 
                else
                {
                    bool is_descending;
                    // is_descending is passed as false only for SORT_NAME and as true for every
                    // other criterion.
                    if (sortingCriteria == SortingCriteriaType.SORT_NAME)
                    {
                        is_descending = false;
                    }
                    else
                    {
                        is_descending = true;
                    }

                    if (sytaZoParams.SortByParams.IsSortingCaseSensitive)
                    {
                        StringUtils.Instance.sortElementList_CaseSensitive(list, sortingCriteria, optional1, is_descending);
                    }
                    else
                    {
                        StringUtils.Instance.sortElementList_CaseInsensitive(list, sortingCriteria, optional1, is_descending);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the elements whose criterion value has the dotted form of the pattern. It reads
        /// the field sortingCriteria, not the parameter with the same name. For SORT_TV, an element
        /// without the tag is skipped.
        /// </summary>
        public List<EA.Element> extractNumberingSeqCollection(List<EA.Element> list, string optional1, SortingCriteriaType sortingCriteria)
        {
            List<EA.Element> newList = new List<EA.Element>();

            foreach (EA.Element elt in list)
            {
                if (this.sortingCriteria == SortingCriteriaType.SORT_ALIAS)
                {
                    if (Regex.Match(elt.Alias, @"^\D*\d*\.\d*$", RegexOptions.IgnoreCase).Success)
                    {
                        LoggerManager.Instance.DebugWrite(" -> ADDED numbering seq element " + elt.Name + " value : " + elt.Alias);
                        newList.Add(elt);
                    }
                }
                if (this.sortingCriteria == SortingCriteriaType.SORT_NAME)
                {
                    if (Regex.Match(elt.Name, @"^\D*\d*\.\d*$", RegexOptions.IgnoreCase).Success)
                    {
                        LoggerManager.Instance.DebugWrite(" -> ADDED numbering seq element " + elt.Name + " value : " + elt.Name);
                        newList.Add(elt);
                    }
                }
                if (this.sortingCriteria == SortingCriteriaType.SORT_STEREOTYPE)
                {
                    if (Regex.Match(elt.Stereotype, @"^\D*\d*\.\d*$", RegexOptions.IgnoreCase).Success)
                    {
                        LoggerManager.Instance.DebugWrite(" -> ADDED numbering seq element " + elt.Name + " stereotype value : " + elt.Stereotype);
                        newList.Add(elt);
                    }
                }
                else if (this.sortingCriteria == SortingCriteriaType.SORT_TV)
                {
                    EA.TaggedValue tv = (EA.TaggedValue)elt.TaggedValues.GetByName(optional1);
                    if (tv != null && (Regex.Match(tv.Value, @"^\D*\d*\.\d*$", RegexOptions.IgnoreCase).Success))
                    {
                        LoggerManager.Instance.DebugWrite(" -> ADDED numbering seq element " + elt.Name + " TV value : " + tv.Value);
                        newList.Add(elt);
                    }
                }
            }

            return newList;
        }

        /// <summary>
        /// Picks the elements whose criterion value parses as Int32, reading the field
        /// sortingCriteria rather than the parameter. Int32.TryParse accepts surrounding whitespace
        /// and a sign, so " 12 " and "-3" count, while "3000000000" is out of range and does not.
        /// </summary>
        public List<EA.Element> extractIntCollection(List<EA.Element> list, string optional1, SortingCriteriaType sortingCriteria)
        {
            List<EA.Element> newList = new List<EA.Element>();
            Int32 intValue;

            foreach (EA.Element elt in list)
            {
                if (this.sortingCriteria == SortingCriteriaType.SORT_ALIAS)
                {
                    if (Int32.TryParse(elt.Alias, out intValue))
                    {
                        LoggerManager.Instance.DebugWrite(" -> ADDED int element " + elt.Name + " value : " + intValue.ToString());
                        newList.Add(elt);
                    }
                }
                else if (this.sortingCriteria == SortingCriteriaType.SORT_STEREOTYPE)
                {
                    if (Int32.TryParse(elt.Stereotype, out intValue))
                    {
                        LoggerManager.Instance.DebugWrite(" -> ADDED int element " + elt.Name + " value : " + intValue.ToString());
                        newList.Add(elt);
                    }
                }
                else if (this.sortingCriteria == SortingCriteriaType.SORT_TV)
                {
                    EA.TaggedValue tv = (EA.TaggedValue)elt.TaggedValues.GetByName(optional1);
                    if (Int32.TryParse(tv.Value, out intValue))
                    {
                        LoggerManager.Instance.DebugWrite("Added int element " + elt.Name + " value : " + intValue.ToString());
                        newList.Add(elt);
                    }
                }
                else if (this.sortingCriteria == SortingCriteriaType.SORT_NAME)
                {
                    if (Int32.TryParse(elt.Name, out intValue))
                    {
                        LoggerManager.Instance.DebugWrite(" -> ADDED int element " + elt.Name + " value : " + intValue.ToString());
                        newList.Add(elt);
                    }
                }
                else if (this.sortingCriteria == SortingCriteriaType.SORT_OBJECTID)
                {
                        // Every element counts for SORT_OBJECTID, since its key is the ElementID
                        // rather than any text.
                        newList.Add(elt);
                }
            }

            return newList;
        }

        /// <summary>
        /// Numbers the list from TreePos 1.
        /// </summary>
        public void sortTreePos(List<EA.Element> _list, CancellationToken ct)
        {
            sortTreePos(_list, 0, ct);
        }

        /// <summary>
        /// The dictionary overloads number the keys in the dictionary's enumeration order; the
        /// values are ignored.
        /// </summary>
        public void sortTreePos(Dictionary<EA.Element, int> dict, int i_order, CancellationToken ct)
        {
            List<EA.Element> _list = dict.Keys.ToList();

            sortTreePos(_list, i_order, ct);
        }

        public void sortTreePos(Dictionary<EA.Element, decimal> dict, int i_order, CancellationToken ct)
        {
            List<EA.Element> _list = dict.Keys.ToList();

            sortTreePos(_list, i_order, ct);
        }

        /// <summary>
        /// Writes TreePos i_order+1, i_order+2 and so on to each element in list order, saving each
        /// one. An i_order of 3 with three elements gives 4, 5 and 6.
        /// </summary>
        public void sortTreePos(List<EA.Element> _list, int i_order, CancellationToken ct)
        {
            foreach (EA.Element elt in _list)
            {
                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }

                ++i_order;
                LoggerManager.Instance.DebugWrite("--> Element " + elt.Name + " order = " + i_order.ToString());
                elt.TreePos = i_order;
                // Update saves each TreePos immediately. A cancellation after it throws, leaving
                // the earlier elements already renumbered.
                elt.Update();

                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("sortTreePos Task cancelled");
                    ct.ThrowIfCancellationRequested();
                }
                // Pauses 100 ms after each element, so 50 elements take at least five seconds.
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Resets TreePos for a list of elements in one call. The ElementIDs are joined into a
        /// comma-separated string such as "12,15,20" and handed to
        /// QueryManager.updateClearElementListTreepos. When requested, each distinct owning package
        /// is then refreshed.
        /// </summary>
        public void cleanTreePos(EA.Repository repo, List<EA.Element> _list, bool refreshBrowser, CancellationToken ct)
        {
            List<EA.Package> pkgList = new List<EA.Package>();

            string l = "";
            foreach (EA.Element elt in _list)
            {
                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return;
                }

                // Each package is looked up once, however many of its elements are in the list.
                if (!(pkgList.Exists(p => p.PackageID.Equals(elt.PackageID))))
                {
                    pkgList.Add(repo.GetPackageByID(elt.PackageID));
                }

                if (l != "")
                { 
                    l = l + ",";
                }

                l = l + elt.ElementID.ToString();

                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("sortDiagramElements Task cancelled");
                    ct.ThrowIfCancellationRequested();
                }
            }

            // Runs even when the list was empty, in which case the string passed is empty.
            QueryManager.Instance.updateClearElementListTreepos(repo, l);

            if(refreshBrowser)
            {
                foreach (EA.Package p in pkgList)
                {
                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                        return;
                    }

                    repo.RefreshModelView(p.PackageID);

                    if (ct.IsCancellationRequested)
                    {
                        LoggerManager.Instance.DebugWriteLn("sortDiagramElements Task cancelled");
                        ct.ThrowIfCancellationRequested();
                    }
                }
            }
        }

    }
}
