/*
 * Sorts elements, clears diagram element data, generates element aliases and orders diagrams in an
 * EA repository by delegating the element work to a shared ElementSorting helper. Each element
 * operation reloads the parameters from the repository first. The filtering options then decide
 * whether external elements are collected and passed on, or whether the call stops unless every
 * diagram object shares the diagram's package. Diagram ordering gathers the diagrams of a package
 * or element, sorts them by created or modified date, and writes sequential tree positions through
 * QueryManager. It can then refresh each affected package in the browser.
 */
using EA;
using sytazo.common;
using sytazo.tools;
using sytazo.tools.logger;
using sytazo.tools.parameters;
using sytazo.tools.sql;
using System;
using System.Collections.Generic;
using System.Threading;
using TSC = sytazo.tools.sql.QueryManager;

namespace sytazo.app.sorting
{
    class DiagramSorting : IDiagramSorting
    {
        /// <summary>
        /// A static instance shared by every DiagramSorting object; all element sorting, clearing
        /// and alias generation is delegated to it.
        /// </summary>
        private static IElementSorting eltSorting = new ElementSorting(); 
        String notificationAllEltsInDiagPkg = "All elements are in the same package as the diagram";
        String notificationNotAllEltsInDiagPkg = "Elements are not in the same package as the diagram";

        /// <summary>
        /// Overwritten by InitializeParam at the start of each operation that reads it; sortTreePos
        /// and cleanTreePos do not use it.
        /// </summary>
        private SytazoParameters sytaZoParams;

        /// <summary>
        /// A new parameters manager is built on every call, so option changes stored in the
        /// repository between operations are picked up.
        /// </summary>
        private void InitializeParam(Repository repository)
        {
            ISytaZoParametersManager parametersManager = new SytaZoParametersManager(repository);
            sytaZoParams = parametersManager.GetSytazoParameters();
        }

        /// <summary>
        /// Returns false only when the package check fails, and nothing is sorted in that case; the
        /// ignore-external path returns true without running the check.
        /// </summary>
        public bool sortElementsByDiagramOrder(Repository repository, Diagram diagram, String order, bool refreshBrowser, CancellationToken ct)
        {
            InitializeParam(repository);

            LoggerManager.Instance.DebugWrite("Starting sortElementsByDiagramOrder : " + order);
            if (sytaZoParams.SortByParams.IsIgnoreExternalEts) // Ne prendre en compte que les éléments dont le parent est le package du diagramme
            {
                // The external elements go to the sortElements overload that accepts them, so the
                // same-package verification below is skipped on this path.
                List<Element> exEltList = eltSorting.getExternalElements(repository, diagram);
                eltSorting.sortElements(repository, diagram, SortingCriteriaType.SORT_DIAGRAM, order, exEltList, refreshBrowser, ct);
                return true;
            }
            LoggerManager.Instance.DebugWrite("check that all diagram objects belong to the same package");
            if (!eltSorting.verifyElementsInSamePkg(repository, diagram))
            {
                LoggerManager.Instance.DebugWriteLn(notificationNotAllEltsInDiagPkg);
                return false;
            }
            LoggerManager.Instance.DebugWriteLn(notificationAllEltsInDiagPkg);
            eltSorting.sortElements(repository, diagram, SortingCriteriaType.SORT_DIAGRAM, order, refreshBrowser, ct);
            return true;
        }

        /// <summary>
        /// The branch is chosen by the alias-generation ElementsOption, not by the sorting option.
        /// A cancellation is logged and reported as false, while other exceptions propagate to the
        /// caller.
        /// </summary>
        public bool clearDiagramElements(Repository repository, Diagram diagram, bool refreshBrowser, CancellationToken ct)
        {
            InitializeParam(repository);
            LoggerManager.Instance.DebugWrite("Starting ClearDiagramElements");
            try
            {
                if (sytaZoParams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.IGNORE)
                {
                    List<Element> exEltList = eltSorting.getExternalElements(repository, diagram);
                    eltSorting.clearDiagramElements(repository, diagram, exEltList, ct);
                    return true;
                }
                if (!eltSorting.verifyElementsInSamePkg(repository, diagram))
                {
                    LoggerManager.Instance.DebugWriteLn(notificationNotAllEltsInDiagPkg);
                    return false;
                }
                LoggerManager.Instance.DebugWriteLn(notificationAllEltsInDiagPkg);
                eltSorting.clearDiagramElements(repository, diagram, ct);
                return true;
            }
            catch (OperationCanceledException ocex)
            {
                LoggerManager.Instance.WriteException(ocex);
            }
            return false;
        }

        /// <summary>
        /// Passes an empty stereotype list to the list overload; how an empty list is interpreted
        /// is up to ElementSorting.
        /// </summary>
        public bool generateElementAliasByDiagramOrder(Repository repository, Diagram diagram, String order, bool refreshBrowser, CancellationToken ct)
        {
            List<string> limitedStereotypes = new List<string>();
            return generateElementAliasByDiagramOrder(repository, diagram, order, limitedStereotypes, refreshBrowser, ct);
        }

        /// <summary>
        /// Wraps the single stereotype in a one-item list and forwards it to the list overload.
        /// </summary>
        public bool generateElementAliasByDiagramOrder(Repository repository, Diagram diagram, String order, String limitedStereotype, bool refreshBrowser, CancellationToken ct)
        {
            List<string> limitedStereotypes = new List<string>();
            limitedStereotypes.Add(limitedStereotype);
            return generateElementAliasByDiagramOrder(repository, diagram, order, limitedStereotypes, refreshBrowser, ct);
        }

        /// <summary>
        /// Handles IGNORE, ABORT and INCLUDE; any other ElementsOption value returns false without
        /// generating anything.
        /// </summary>
        public bool generateElementAliasByDiagramOrder(Repository repository, Diagram diagram, String order, List<string> limitedStereotypes, bool refreshBrowser, CancellationToken ct)
        {
            InitializeParam(repository);
            if (sytaZoParams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.IGNORE) // Ne prendre en compte que les éléments dont le parent est le package du diagramme
            {
                List<Element> exEltList = eltSorting.getExternalElements(repository, diagram);
                eltSorting.generateElementAliasByDiagramOrder(repository, diagram, SortingCriteriaType.GEN_ALIAS_DIAGRAM, order, exEltList, limitedStereotypes, refreshBrowser, ct);
                return true;
            }

            if (sytaZoParams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.ABORT /* 0 : defaut*/)
            {
                // The package check here also receives the configured SelectedObjectType, unlike
                // the check used for sorting and clearing.
                if (!eltSorting.verifyElementsInSamePkg(repository, diagram, sytaZoParams.GenAliasParams.SelectedObjectType))
                {
                    LoggerManager.Instance.DebugWriteLn(notificationNotAllEltsInDiagPkg);
                    return false;
                }
                LoggerManager.Instance.DebugWriteLn(notificationAllEltsInDiagPkg);
                eltSorting.generateElementAliasByDiagramOrder(repository, diagram, SortingCriteriaType.GEN_ALIAS_DIAGRAM, order, limitedStereotypes, refreshBrowser, ct);
                return true;
            }

            if (sytaZoParams.GenAliasParams.ElementsOption == DiagramGenAliasFilteringOptions.INCLUDE)
            {
                // In this branch the external list is used only for the logged count. Generation
                // then calls the same overload as ABORT, just without the package check.
                List<Element> exEltList = eltSorting.getExternalElements(repository, diagram);
                LoggerManager.Instance.DebugWriteLn(string.Format("Generate Alias includes external elements (count: {0})", exEltList.Count));

                eltSorting.generateElementAliasByDiagramOrder(repository, diagram, SortingCriteriaType.GEN_ALIAS_DIAGRAM, order, limitedStereotypes, refreshBrowser, ct);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cancellation is checked while the package's diagrams are collected; a later cancellation
        /// inside processSortDiagram still returns true.
        /// </summary>
        public bool sortDiagrams(Repository repository, Package pkg, bool refreshBrowser, CancellationToken ct)
        {
            LoggerManager.Instance.DebugWrite("* Starting sortDiagrams");

            List<Diagram> _list = new List<Diagram>();
            foreach (Diagram diag in pkg.Diagrams)
            {
                _list.Add(diag);
                if (ct.IsCancellationRequested)
                {
                    LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                    return false;
                }
            }
            processSortDiagram(repository, _list, refreshBrowser, ct);
            _list.Clear();
            return true;
        }

        /// <summary>
        /// Unlike the package overload, this one does not check cancellation while collecting;
        /// cancellation is seen only inside processSortDiagram.
        /// </summary>
        public bool sortDiagrams(Repository repository, Element elt, bool refreshBrowser, CancellationToken ct)
        {
            LoggerManager.Instance.DebugWrite("* Starting sortDiagrams");
            List<Diagram> _list = new List<Diagram>();
            foreach (Diagram diag in elt.Diagrams)
            {
                _list.Add(diag);
            }
            processSortDiagram(repository, _list, refreshBrowser, ct);
            _list.Clear();
            return true;
        }

        /// <summary>
        /// Sorts the list in place in ascending date order. If A was created on day 1, B on day 3
        /// and C on day 2, the order becomes A, C, B, and CreatedDate_Desc reverses it to B, C, A.
        /// </summary>
        private void processSortDiagram(Repository repository, List<Diagram> _list, bool refreshBrowser, CancellationToken ct)
        {
            InitializeParam(repository);

            LoggerManager.Instance.DebugWrite("sortDiagrams option: " + sytaZoParams.SortByParams.DiagramSortingOption.ToString());
            _list.Sort(
                delegate (Diagram d1, Diagram d2)
                {
                    DateTime d1tmp;
                    DateTime d2tmp;

                    // Only the two CreatedDate options compare CreatedDate; every other option
                    // compares ModifiedDate.
                    if (sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.CreatedDate_Asc ||
                        sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.CreatedDate_Desc)
                    {
                        d1tmp = d1.CreatedDate;
                        d2tmp = d2.CreatedDate;
                    }
                    else
                    {
                        d1tmp = d1.ModifiedDate;
                        d2tmp = d2.ModifiedDate;
                    }
                    // List.Sort is not stable, so diagrams with equal dates may end up in any
                    // relative order.
                    return d1tmp.CompareTo(d2tmp);
                }
            );
            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }

            // Descending order is produced by reversing the ascending result, not by a separate
            // comparison.
            if (sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.ModifiedDate_Desc ||
                sytaZoParams.SortByParams.DiagramSortingOption == DiagramSortingOptions.CreatedDate_Desc)
            {
                _list.Reverse();
            }
            if (ct.IsCancellationRequested)
            {
                LoggerManager.Instance.DebugWriteLn("IsCancellationRequested **");
                return;
            }
            // The list order at this point becomes the tree position, starting at 1.
            sortTreePos(repository, _list, refreshBrowser);
        }

        public void sortTreePos(Repository repo, List<Diagram> _list, bool refreshBrowser)
        {
            sortTreePos(repo, _list, 0, refreshBrowser);
        }

        /// <summary>
        /// Numbering starts at i_order + 1 because the counter is incremented before each write.
        /// With i_order 0 and three diagrams, the positions are 1, 2 and 3.
        /// </summary>
        public void sortTreePos(Repository repo, List<Diagram> _list, Int32 i_order, bool refreshBrowser)
        {

            List<Package> packages = new List<Package>();
            foreach (Diagram diag in _list)
            {
                // Packages are deduplicated by ID so that each one is fetched and refreshed once,
                // however many of its diagrams are in the list.
                if (!packages.Exists(p => p.PackageID.Equals(diag.PackageID)))
                {
                    packages.Add(repo.GetPackageByID(diag.PackageID));
                }
                i_order++;
                LoggerManager.Instance.DebugWrite("--> Diagram " + diag.Name + " order = " + i_order.ToString());
                // The position is written through QueryManager by diagram GUID; the Diagram object
                // itself is not updated here.
                TSC.Instance.updateDiagramTreepos(repo, diag.DiagramGUID, i_order);
            }
            // The browser is refreshed per package only after all positions are written.
            if (refreshBrowser)
            {
                foreach (Package pkg in packages)
                {
                    repo.RefreshModelView(pkg.PackageID);
                }
            }
        }

        /// <summary>
        /// Resets the tree position of each listed diagram through QueryManager and calls Update on
        /// it. It collects and optionally refreshes packages the same way sortTreePos does.
        /// </summary>
        public void cleanTreePos(Repository repo, List<Diagram> _list, bool refreshBrowser)
        {
            List<Package> packages = new List<Package>();
            foreach (Diagram diag in _list)
            {
                if (!packages.Exists(p => p.PackageID.Equals(diag.PackageID)))
                {
                    packages.Add(repo.GetPackageByID(diag.PackageID));
                }
                TSC.Instance.updateClearDiagramTreepos(repo, diag.DiagramGUID);
                diag.Update();
            }
            if (refreshBrowser)
            {
                foreach (Package pkg in packages)
                {
                    repo.RefreshModelView(pkg.PackageID);
                }
            }
        }
    }
}
