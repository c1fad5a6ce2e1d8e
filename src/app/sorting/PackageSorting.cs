/*
 * Entry point for sorting a package: each public method logs a debug line and forwards to a shared
 * element sorter or diagram sorter with the matching SortingCriteriaType, passing the refresh flag
 * and cancellation token through unchanged. Sorting by tagged value first loads the add-in
 * parameters from the repository to choose between a configured tag name and the default
 * BrowserOrder.
 */
using EA;
using sytazo.common;
using System.Threading;
using sytazo.tools.parameters;

namespace sytazo.app.sorting
{
    class PackageSorting : IPackageSorting
    {
        private static string TAGGED_VALUE_NAME = "BrowserOrder";

        /// <summary>
        /// Static, so every PackageSorting instance shares one element sorter and one diagram
        /// sorter.
        /// </summary>
        private static IElementSorting _eltSorting = new ElementSorting();
        private static IDiagramSorting _diagSorting = new DiagramSorting();

        /// <summary>
        /// Filled only by InitializeParam, which the tagged-value sort calls on every run, so
        /// parameter changes in the repository are picked up each time.
        /// </summary>
        private SytazoParameters sytaZoParams;

        public PackageSorting()
        {
        }

        public string getConstTaggedValueName()
        {
            return TAGGED_VALUE_NAME;
        }

		private void InitializeParam(Repository repository)
		{
			ISytaZoParametersManager paramMgr = new SytaZoParametersManager(repository);
			sytaZoParams = paramMgr.GetSytazoParameters();
		}

		public void sortElementsByAlias(Repository repository, Package package, bool refreshBrowser, CancellationToken ct)
        {
            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("Starting sort by alias");
            _eltSorting.sortElements(repository, package, SortingCriteriaType.SORT_ALIAS, refreshBrowser, ct);
        }

        public void sortElementsByTV(Repository repository, Package package, bool refreshBrowser, CancellationToken ct)
        {
            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("Starting sort by tagged value");

			InitializeParam(repository);

			// The custom name is used only when the option is enabled and the name is non-empty;
			// an enabled but blank name falls back to BrowserOrder.
			if (sytaZoParams.SortByParams.IsCustomTVName && !string.IsNullOrEmpty(sytaZoParams.SortByParams.CustomTVName))
			{
                sortElementsByTV(repository, package, sytaZoParams.SortByParams.CustomTVName, refreshBrowser, ct);
            }
			else
			{
				sortElementsByTV(repository, package, TAGGED_VALUE_NAME, refreshBrowser, ct);
			}
		}

        /// <summary>
        /// Callers can pass any tag name here directly, which skips the parameter lookup.
        /// </summary>
        public void sortElementsByTV(Repository repository, Package package, string tvName, bool refreshBrowser, CancellationToken ct)
        {
			_eltSorting.sortElements(repository, package, SortingCriteriaType.SORT_TV, tvName, refreshBrowser, ct);
		}

        public void sortElementsByStereotype(Repository repository, Package package, bool refreshBrowser, CancellationToken ct)
        {
            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("Starting sort by stereotype");
            _eltSorting.sortElements(repository, package, SortingCriteriaType.SORT_STEREOTYPE, refreshBrowser, ct);
        }

        public void sortElementsByObjectID(Repository repository, Package package, bool refreshBrowser, CancellationToken ct)
        {
            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("Starting sort by object id");
            _eltSorting.sortElements(repository, package, SortingCriteriaType.SORT_OBJECTID, refreshBrowser, ct);
        }

        public void sortElementsByName(Repository repository, Package package, bool refreshBrowser, CancellationToken ct)
        {
            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("Starting sort by name");
            _eltSorting.sortElements(repository, package, SortingCriteriaType.SORT_NAME, refreshBrowser, ct);
        }

        public void clearSortingOrder(Repository repository, Package package, bool refreshBrowser, CancellationToken ct)
        {
            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("Clearing sorting order for pkg " + package.Name);
            _eltSorting.clearSortingOrder(repository, package, refreshBrowser, ct);
        }

        /// <summary>
        /// Start sort of diagrams in a package
        /// </summary>
        public void sortDiagrams(Repository repository, Package package, bool refreshBrowser, CancellationToken ct)
        {
            sytazo.tools.logger.LoggerManager.Instance.DebugWriteLn("Start sort diagrams in a package");
            _diagSorting.sortDiagrams(repository, package, refreshBrowser, ct);
        }

    }
}
