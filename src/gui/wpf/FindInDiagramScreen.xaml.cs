/*
 * Lists the diagrams in which a chosen element, package or connector appears, and opens a diagram
 * when the user double-clicks its row. Each result constructor chains through this(repo) to
 * this(). InitializeComponent and the grid binding therefore run first, _repo is set next, and
 * only then does the constructor body store the (diagram ID, object ID) lists, show the total in
 * the title and call PopulateResults. PopulateResults turns each pair into a grid row through
 * addDiagram. Selection changes fill the detail area: diagram name, an optional full path cached
 * per diagram, and conveyed items for connector or flow rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using sytazo.app;
using sytazo.common;
using sytazo.tools.configfile;
using sytazo.tools.gui;
using sytazo.tools.links;
using sytazo.tools.logger;

namespace sytazo.gui.wpf
{
    /// <summary>
    /// Interaction logic for FindInDiagramScreen.xaml
    /// </summary>
    public partial class FindInDiagramScreen : UserControl
    {
        private LinksManager _linksManager = null;
        private EA.Element _elt = null;
        private EA.Connector _connect = null;
        private EA.Repository _repo = null;
        private string _txtMessageResult = null;

        AddinSettings _configFile = new AddinSettings();

        /// <summary>
        /// Cache from diagram ID to its shortened full path. displayFullPath fills it on first
        /// selection, so each diagram's path is built only once.
        /// </summary>
        Dictionary<int, string> _diagFullPathList = new Dictionary<int, string>();

        /// <summary>
        /// Each tuple is (diagram ID, object ID): PopulateResults passes Item1 to addDiagram as the
        /// diagram and Item2 as the object. The lists start empty so PopulateResults can loop over
        /// all of them even when a constructor assigns only some.
        /// </summary>
        private List<Tuple<int, int>> _foundDiagramObjIDList_Link = new List<Tuple<int, int>>();
        private List<Tuple<int, int>> _foundDiagramObjIDList_Classifier = new List<Tuple<int, int>>();
        private List<Tuple<int, int>> _foundDiagramObjIDList_Instance = new List<Tuple<int, int>>();
        private List<Tuple<int, int>> _foundDiagramObjIDList_ImageAsset = new List<Tuple<int, int>>();
        private List<Tuple<int, int>> _foundDiagramObjIDList_ImageAssetClassifier = new List<Tuple<int, int>>();
        private List<Tuple<int, int>> _foundDiagramObjIDList_Flow = new List<Tuple<int, int>>();
        /// <summary>
        /// Assigned only by the connector constructor; the element and package constructors leave
        /// it empty.
        /// </summary>
        private List<Tuple<int, int>> _foundDiagramConnectorIDList_Link = new List<Tuple<int, int>>();

        /// <summary>
        /// Sum of the pairs in the lists, not of distinct diagrams. A diagram present in two lists
        /// counts twice, and pairs that addDiagram skips still count.
        /// </summary>
        private int _diagramsCount = 0;

        /// <summary>
        /// Backing list of the grid; addDiagram appends to it.
        /// </summary>
        private List<FindInDiagramResults> _findInDiagramResults = new List<FindInDiagramResults>();

        public FindInDiagramScreen() : base()
        {
            InitializeComponent();

            _linksManager = new LinksManager();
            this.logo.Source = WPFHelper.Instance.ConvertImage(Properties.Resources.ea_utils_logo);

            // Bound after InitializeComponent, because dgResults exists only once the XAML has
            // loaded.
            dgResults.ItemsSource = _findInDiagramResults;
        }

        public FindInDiagramScreen(EA.Repository repo, EA.Element elt,
            List<Tuple<int, int>> foundDiagramObjIDList_Link,
            List<Tuple<int, int>> foundDiagramObjIDList_Classifier,
            List<Tuple<int, int>> foundDiagramObjIDList_Instance,
            List<Tuple<int, int>> foundDiagramObjIDList_ImageAsset,
            List<Tuple<int, int>> foundDiagramObjIDList_ImageAssetClassifier,
            List<Tuple<int, int>> foundDiagramObjIDList_Flow
            ) : this(repo)
        {
            // Only one of _elt and _connect is set, depending on which constructor ran.
            _connect = null;
            _elt = elt;

            string stereotypeKind = "";
            string eltId = "";

            // A stereotype is wrapped in guillemets with a trailing space; an empty stereotype
            // adds nothing to the title.
            if (elt.Stereotype.Length > 0)
            { stereotypeKind = "«" + elt.Stereotype + "» "; }

            if (elt.Name.Length > 0)
            { eltId = "\"" + elt.Name + "\""; }
            else
            { eltId = "<empty name>"; }

            _foundDiagramObjIDList_Link = foundDiagramObjIDList_Link;
            _foundDiagramObjIDList_Classifier = foundDiagramObjIDList_Classifier;
            _foundDiagramObjIDList_Instance = foundDiagramObjIDList_Instance;
            _foundDiagramObjIDList_ImageAsset = foundDiagramObjIDList_ImageAsset;
            _foundDiagramObjIDList_ImageAssetClassifier = foundDiagramObjIDList_ImageAssetClassifier;
            _foundDiagramObjIDList_Flow = foundDiagramObjIDList_Flow;

            _diagramsCount = _foundDiagramObjIDList_Link.Count()
                           + _foundDiagramObjIDList_Classifier.Count()
                           + _foundDiagramObjIDList_Instance.Count()
                           + _foundDiagramObjIDList_ImageAsset.Count()
                           + _foundDiagramObjIDList_ImageAssetClassifier.Count()
                           + _foundDiagramObjIDList_Flow.Count();

            // For 3 pairs, a stereotype "block", type Class and name Pump, the title begins: 3
            // diagrams found for «block» Class "Pump" GUID, followed by the element GUID.
            _txtMessageResult = _diagramsCount + " diagrams found for " + stereotypeKind + elt.Type + " " + eltId + " GUID " + elt.ElementGUID;

            txtResultsTitle.Text = _txtMessageResult;

            PopulateResults();

        }

        public FindInDiagramScreen(EA.Repository repo, EA.Package pkg,
            List<Tuple<int, int>> foundDiagramObjIDList_Link,
                List<Tuple<int, int>> foundDiagramObjIDList_Classifier,
                List<Tuple<int, int>> foundDiagramObjIDList_Instance,
            List<Tuple<int, int>> foundDiagramObjIDList_ImageAsset,
            List<Tuple<int, int>> foundDiagramObjIDList_ImageAssetClassifier,
            List<Tuple<int, int>> foundDiagramObjIDList_Flow
            ) : this(repo)
        {
            _connect = null;
            // The package is represented by its element, looked up by the ID of pkg.Element.
            _elt = repo.GetElementByID(pkg.Element.ElementID);

            _foundDiagramObjIDList_Link = foundDiagramObjIDList_Link;
            _foundDiagramObjIDList_Classifier = foundDiagramObjIDList_Classifier;
            _foundDiagramObjIDList_Instance = foundDiagramObjIDList_Instance;
            _foundDiagramObjIDList_ImageAsset = foundDiagramObjIDList_ImageAsset;
            _foundDiagramObjIDList_ImageAssetClassifier = foundDiagramObjIDList_ImageAssetClassifier;
            _foundDiagramObjIDList_Flow = foundDiagramObjIDList_Flow;

            _diagramsCount = _foundDiagramObjIDList_Link.Count()
                           + _foundDiagramObjIDList_Classifier.Count()
                           + _foundDiagramObjIDList_Instance.Count()
                           + _foundDiagramObjIDList_ImageAsset.Count()
                           + _foundDiagramObjIDList_ImageAssetClassifier.Count()
                           + _foundDiagramObjIDList_Flow.Count();

            // Package titles show the package name and GUID, with no stereotype or type.
            _txtMessageResult = _diagramsCount + " diagrams found for package \"" + pkg.Name + "\" GUID " + pkg.PackageGUID;

            txtResultsTitle.Text = _txtMessageResult;

            PopulateResults();

        }

        public FindInDiagramScreen(EA.Repository repo, EA.Connector connect,
            List<Tuple<int, int>> foundDiagramConnectorIDList_Link) : this(repo)
        {
            _elt = null;
            _connect = connect;

            string stereotypeKind = "";
            string connId = "";

            if (_connect.Stereotype.Length > 0)
            { stereotypeKind = "«" + _connect.Stereotype + "» "; }

            if (_connect.Name.Length > 0)
            { connId = "\"" + _connect.Name + "\""; }
            else
            { connId = "<empty name>"; }

            _foundDiagramConnectorIDList_Link = foundDiagramConnectorIDList_Link;
            // Only connector pairs exist here, so the count is that list's length.
            _diagramsCount = _foundDiagramConnectorIDList_Link.Count();

            _txtMessageResult = _diagramsCount + " diagrams found for " + stereotypeKind + _connect.Type + " " + connId + " GUID " + _connect.ConnectorGUID;

            txtResultsTitle.Text = _txtMessageResult;

            PopulateResults();
        }

        public FindInDiagramScreen(EA.Repository repo) : this()
        {
            // Set before any constructor body runs PopulateResults, which needs the repository in
            // addDiagram.
            _repo = repo;
            txtSelectedDiagram.Text = "";
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseScreen();
        }

        //---- show our SytaZo site
        private void OpenSite(object sender, MouseButtonEventArgs e)
        {
            // Starts the link string that LinksManager returns for the home entry.
            Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HOME));
        }

        //---- show this display services
        private void OpenHelp(object sender, RoutedEventArgs e)
        {
            Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HELP_FINDINDIAGRAMS));
        }

        //------------------- finally manage the life cycle of the form
        private void CloseScreen()
        {
            LoggerManager.Instance.DebugWriteLn("CloseScreen: release lock & close window");

            // Closes the host only when this control is the direct content of a Window; otherwise
            // the call does nothing.
            if (this.Parent is Window window)
            { window.Close(); }
        }

        /// <summary>
        /// Rows are added in a fixed group order: link, classifier, instance, image asset, image
        /// asset classifier, connector and then flow. That is the grid order until the user sorts.
        /// </summary>
        private void PopulateResults()
        {
            for (var i = 0; i < _foundDiagramObjIDList_Link.Count(); i++)
            {
                addDiagram(_foundDiagramObjIDList_Link[i].Item1, RowType.Link, _foundDiagramObjIDList_Link[i].Item2);
            }

            for (var i = 0; i < _foundDiagramObjIDList_Classifier.Count(); i++)
            {
                addDiagram(_foundDiagramObjIDList_Classifier[i].Item1, RowType.Classifier, _foundDiagramObjIDList_Classifier[i].Item2);
            }

            for (var i = 0; i < _foundDiagramObjIDList_Instance.Count(); i++)
            {
                addDiagram(_foundDiagramObjIDList_Instance[i].Item1, RowType.Instance_Of, _foundDiagramObjIDList_Instance[i].Item2);
            }

            for (var i = 0; i < _foundDiagramObjIDList_ImageAsset.Count(); i++)
            {
                addDiagram(_foundDiagramObjIDList_ImageAsset[i].Item1, RowType.Image_Asset, _foundDiagramObjIDList_ImageAsset[i].Item2);
            }

            for (var i = 0; i < _foundDiagramObjIDList_ImageAssetClassifier.Count(); i++)
            {
                addDiagram(_foundDiagramObjIDList_ImageAssetClassifier[i].Item1, RowType.Image_Asset_Classifier, _foundDiagramObjIDList_ImageAssetClassifier[i].Item2);
            }

            for (var i = 0; i < _foundDiagramConnectorIDList_Link.Count(); i++)
            {
                addDiagram(_foundDiagramConnectorIDList_Link[i].Item1, RowType.Connector, _foundDiagramConnectorIDList_Link[i].Item2);
            }

            for (var i = 0; i < _foundDiagramObjIDList_Flow.Count(); i++)
            {
                addDiagram(_foundDiagramObjIDList_Flow[i].Item1, RowType.Flow, _foundDiagramObjIDList_Flow[i].Item2);
            }

            // The label stays hidden either way. When full paths are enabled, the empty value is
            // shown, and displayFullPath reveals the label on the first selection.
            if (_configFile.IsFindInAllDiagramsFullPathEnabled)
            {
                fullPathLabel.Visibility = System.Windows.Visibility.Hidden;
                fullPathValue.Visibility = System.Windows.Visibility.Visible;
                fullPathValue.Text = "";
            }
            else
            {
               fullPathLabel.Visibility = System.Windows.Visibility.Hidden;
               fullPathValue.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Adds one grid row only when the diagram ID is positive and the repository returns a
        /// diagram and a parent package with positive IDs. Otherwise the pair is dropped silently.
        /// </summary>
        private void addDiagram(int foundDiagID, RowType diagType, int objID)
        {
            LoggerManager.Instance.DebugWriteLn($"FindInDiagramsScreen.addDiagram foundDiagID = {foundDiagID}");
            if (foundDiagID > 0)
            {
                var diag = _repo.GetDiagramByID(foundDiagID);
                if (diag.DiagramID > 0)
                {
                    var parentPkg = _repo.GetPackageByID(diag.PackageID);
                    if (parentPkg.PackageID > 0)
                    {
                        LoggerManager.Instance.DebugWriteLn($"Diagram found {diag.Name} type {diagType} obj ID {objID}");
                        string author = diag.Author;
                        string parentPkgName = parentPkg.Name;
                        string diagName = diag.Name;
                        // Each cut keeps the result at its limit: an author over 19 characters
                        // becomes 16 plus "...", which is 19. A package name over 25 becomes 21
                        // plus "...", and a diagram name over 31 becomes 28 plus "...". A
                        // 40-character diagram name therefore shows as 31 characters.
                        if (author.Length > 19)
                        {
                            author = author.Substring(0, 16) + "...";
                        }
                        if (parentPkgName.Length > 25)
                        {
                            parentPkgName = parentPkgName.Substring(0, 21) + "...";
                        }
                        if (diagName.Length > 31)
                        {
                            diagName = diagName.Substring(0, 28) + "...";
                        }                            

                        // Both the shortened and the full package and diagram names are passed.
                        // The selection panel shows the full diagram name through OrigDiagram.
                        var findInDiagramResults = new FindInDiagramResults(diagType, objID, diag.DiagramID, diag.CreatedDate.ToString(),
                            diag.ModifiedDate.ToString(), author, diag.IsLocked.ToString(), parentPkgName, parentPkg.Name, diag.Type, diagName, diag.Name);
                        _findInDiagramResults.Add(findInDiagramResults);
                    }
                }
            }
        }

        /// <summary>
        /// rowIndex only gates on -1; the row that is actually read is dgResults.SelectedItem.
        /// </summary>
        private void displayFullPath(int rowIndex)
        {
            LoggerManager.Instance.DebugWriteLn($" displayFullPath selected line : {rowIndex}");

            if ((rowIndex > -1) && (_configFile.IsFindInAllDiagramsFullPathEnabled))
              {                   
                var res = (FindInDiagramResults)dgResults.SelectedItem;
                LoggerManager.Instance.DebugWriteLn($" displayFullPath diagram ID : {res.Diagram_ID}");

                if (fullPathLabel.Visibility == System.Windows.Visibility.Hidden)
                {
                   fullPathLabel.Visibility = System.Windows.Visibility.Visible;
                }

                 // On a cache miss, the path is built by SytaZoDiagram.getFullPath and cut to 190
                 // characters plus "...", then cached under the diagram's ID. Later selections of
                 // the same diagram read it back without another repository call.
                 if (!(_diagFullPathList.ContainsKey(res.Diagram_ID)))
                 {
                    var sytaZoDiagram = new SytaZoDiagram();

                    var theDiagram = _repo.GetDiagramByID(res.Diagram_ID);
                    string newfullPath =  sytaZoDiagram.getFullPath(_repo, theDiagram);
                    LoggerManager.Instance.DebugWriteLn(" displayFullPath new fullpath: " + newfullPath);
                    LoggerManager.Instance.DebugWriteLn($" displayFullPath fullpathl length: {newfullPath.Length}");
                    if (newfullPath.Length > 190)
                          { newfullPath = newfullPath.Substring(0, 190) + "..."; }

                    _diagFullPathList.Add(theDiagram.DiagramID, newfullPath);

                    fullPathValue.Text = newfullPath;
                 }
                 else 
                 {
                    LoggerManager.Instance.DebugWriteLn(" displayFullPath existing fullpath: " + _diagFullPathList[res.Diagram_ID]);
                    fullPathValue.Text = _diagFullPathList[res.Diagram_ID];
                 }    
              }
        }

        /// <summary>
        /// Opens the selected row's diagram in the repository, clears its selection, then selects
        /// the row's connector or element.
        /// </summary>
        private void dgResults_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgResults.SelectedIndex > -1)
            {
                LoggerManager.Instance.DebugWriteLn(" dgResults_MouseDoubleClick selected line : " + dgResults.SelectedIndex.ToString());
                var res = (FindInDiagramResults)dgResults.SelectedItem;
                LoggerManager.Instance.DebugWriteLn($" dgResults_MouseDoubleClick element ID : {res.ID} | diagram ID : {res.Diagram_ID}");
                // addDiagram only adds positive diagram IDs, so this holds for every row it
                // builds.
                if (res.Diagram_ID > -1)
                {
                    _repo.OpenDiagram(res.Diagram_ID);
                    var dia = _repo.GetDiagramByID(res.Diagram_ID);

                    // Deletion runs from the last index down, so the remaining indices stay valid
                    // while items are removed.
                    for (short i = (short)(dia.SelectedObjects.Count - 1); i >= 0; i--)
                    {
                        dia.SelectedObjects.Delete(i);
                    }
                    // Usage_Type is held as text, so it is compared with the enum names.
                    if (res.Usage_Type == RowType.Connector.ToString() || res.Usage_Type == RowType.Flow.ToString())
                    {
                        // The diagram is reloaded, and the connector is then assigned and saved
                        // twice, in that order.
                        _repo.ReloadDiagram(dia.DiagramID);
                        // Connector and flow rows with a non-positive ID open the diagram and
                        // select nothing.
                        if (res.ID > 0)
                        {
                            var conn = _repo.GetConnectorByID(res.ID);
                            dia.SelectedConnector = conn;
                            dia.Update();
                            dia.SelectedConnector = conn;
                            dia.Update();
                            LoggerManager.Instance.DebugWriteLn($" openDiagram selected connector {dia.SelectedConnector.ConnectorID}");
                            dia.SelectedObjects.Refresh();
                        }
                    }
                    else if (_repo.LibraryVersion > 1304)
                    {
                        dia.FindElementInDiagram(res.ID);
                    }
                    else
                    {
                        dia.SelectedObjects.AddNew(res.ID.ToString(), "");
                    }
                } 
            }
        }

        private void dgResults_NewSelection(object sender, SelectionChangedEventArgs e)
        {
            // Conveyed items are hidden first, so they stay visible only for connector or flow
            // rows that actually carry items.
            conveyedItemsLabel.Visibility = System.Windows.Visibility.Hidden;
            conveyedItemsValue.Visibility = System.Windows.Visibility.Hidden;
            if (dgResults.SelectedIndex > -1)
            {
                var res = (FindInDiagramResults)dgResults.SelectedItem;
                selectedDiagramLabel.Visibility = System.Windows.Visibility.Visible;
                // The row number is one-based: SelectedIndex 0 shows "[row 1] " before the full
                // diagram name.
                txtSelectedDiagram.Text = "[row " + (dgResults.SelectedIndex + 1) + "] " + res.OrigDiagram;

                if (_configFile.IsFindInAllDiagramsFullPathEnabled)
                {
                    displayFullPath(dgResults.SelectedIndex);
                }

                LoggerManager.Instance.DebugWriteLn(" NewSelection Usage " + res.Usage_Type);
                if (res.Usage_Type == RowType.Connector.ToString() || res.Usage_Type == RowType.Flow.ToString())
                {
                    if (res.ID > 0)
                    {
                        var conn = _repo.GetConnectorByID(res.ID);
                        LoggerManager.Instance.DebugWriteLn($" NewSelection connector {conn.Type} - items count {conn.ConveyedItems.Count}");
                        if (conn.ConveyedItems.Count > 0)
                        {
                            string elementsItems = "";

                            // Names are joined with ", " and no separator before the first; items
                            // A and B give "A, B".
                            for (short i=0; i < conn.ConveyedItems.Count; i++)
                            {
                                EA.Element item = conn.ConveyedItems.GetAt(i);
                                if (elementsItems.Length > 0)
                                {
                                    elementsItems += ", ";
                                }
                                elementsItems += item.Name;

                            }

                            conveyedItemsValue.Text = elementsItems;

                            conveyedItemsLabel.Visibility = System.Windows.Visibility.Visible;
                            conveyedItemsValue.Visibility = System.Windows.Visibility.Visible;
                        }

                    }
                }
            }
            else
            {
                // Runs when the selection is cleared, for example when the selected row goes away.
                // It hides the name and, if enabled, blanks the full path while leaving the value
                // box visible.
                selectedDiagramLabel.Visibility = System.Windows.Visibility.Hidden;
                txtSelectedDiagram.Text = "";

                if (_configFile.IsFindInAllDiagramsFullPathEnabled)
                {
                    fullPathLabel.Visibility = System.Windows.Visibility.Hidden;
                    fullPathValue.Text = "";
                }
            }
        }

        /// <summary>
        /// Called once per public property of FindInDiagramResults as the grid builds its columns.
        /// </summary>
        private void dgResults_DataGridAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // These five properties stay in the rows for code to read but get no visible column.
            if (e.PropertyName == "ID" || e.PropertyName == "RowColor" ||
                e.PropertyName == "DiagramGUID" || e.PropertyName == "OrigParentPackage" ||
                e.PropertyName == "OrigDiagram")
            {
                e.Column.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (e.PropertyName.IndexOf("_") > 0)
            {
                e.Column.Header = e.PropertyName.Replace("_", " ");
            }
            else if (e.PropertyName == "Diagram")
            {
                // Only a property named exactly Diagram takes the remaining width, as a star-sized
                // column.
                e.Column.Width = new DataGridLength(1.0, DataGridLengthUnitType.Star);
            }
        }

    } // class
}// namespace
