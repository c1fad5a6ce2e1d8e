/*
 * Builds a WPF tree of the connectors on one Enterprise Architect diagram, grouped as diagram,
 * connector type, stereotype, source element and then one leaf per connector, so the user can tick
 * which relations the diagram shows. The constructor loads one row of strings per connector from
 * SytaZoDiagram, and InitializeAndPopulateTreeNode turns the rows into nodes, with
 * CreateConnectorNode building each leaf's tag and texts. Every leaf is also kept in a flat list
 * that the package and alias checkboxes relabel and that BtRun_Click reads to write visibility
 * back to the diagram. Checkbox clicks at any level go through cBox_Clicked to the tree item,
 * which propagates the state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using EA;

using sytazo.common;
using sytazo.tools.logger;
using sytazo.tools.gui;
using sytazo.tools.hotkey;
using sytazo.tools.links;
using sytazo.app;


namespace sytazo.gui.wpf
{
    /// <summary>
    /// Interaction logic for VisibleRelationsScreen.xaml
    /// </summary>

    public partial class VisibleRelationsScreen : UserControl {

        // ======================== [ VisibleRelationsScreen ] CLASS MEMBERS

        private Repository _repo;
        /// <summary>
        /// Looked up from the diagram's PackageID when the screen is built.
        /// </summary>
        private Package _parentPkg;
        private Diagram _diag;
        private LinksManager _linksManager = new LinksManager();
        private SytaZoDiagram _sytaZoDiag = new SytaZoDiagram();
        private SytaZoFeaturesMenu _menu;

        /// <summary>
        /// One list of strings per connector, read by column index in this class: 0 connector ID, 1
        /// and 2 visibility flags, 3 type, 4 stereotype, 5/7/8/9 source type, name, alias and
        /// package, 10/12/13/14 the same for the target, 15 source element ID.
        /// </summary>
        private List<List<string>> _connectorsDetails;

        private const string _legendLabelCommon =
            "Source element >> Target element is displayed for each connector with the following: ";
        /// <summary>
        /// The four labels below match the four leaf text formats built in CreateConnectorNode;
        /// checkBoxShowPkgorAliasUpdate picks one according to the two checkboxes.
        /// </summary>
        private const string _legendLabelSimple =
            "Source element >> Target element is displayed for each connector with the following: type::name";
        private const string _legendLabelPkg =
            "Source element >> Target element is displayed for each connector with the following: [package] type::name";
        private const string _legendLabelAlias =
            "Source element >> Target element is displayed for each connector with the following: type::name (alias)";
        private const string _legendLabelFull =
            "Source element >> Target element is displayed for each connector with the following: [package] type::name (alias)";

        /// <summary>
        /// Every connector leaf (tag level 4), in creation order; saving and relabeling walk this
        /// list instead of the tree.
        /// </summary>
        private List<WPFTreeViewItem_VisibleRelations> _connectorItemsLv4 = 
            new List<WPFTreeViewItem_VisibleRelations>();
        /// <summary>
        /// Every source element node (tag level 3), handed to InitializeStateandVisuals once the
        /// tree is built.
        /// </summary>
        private List<WPFTreeViewItem> _srcEltItemsLv3 =
            new List<WPFTreeViewItem>(); 

        private WPFTreeViewItem_VisibleRelations _rootDiagNode;
        /// <summary>
        /// Created anew for each save run and disposed at its end; CloseScreen cancels it if a run
        /// is still marked as running.
        /// </summary>
        private System.Threading.CancellationTokenSource _tokenSource;
        private bool _isThreadRunning;

        /// <summary>
        /// Hides the inherited DataContext with a typed view; the cast throws InvalidCastException
        /// if the control's data context is anything other than a ScreenStatusViewModel.
        /// </summary>
        private new ScreenStatusViewModel DataContext => (ScreenStatusViewModel)base.DataContext;

        // ======================== [ VisibleRelationsScreen ] CLASS CONSTRUCTOR

        public VisibleRelationsScreen (Repository repo, Diagram diag, SytaZoFeaturesMenu menu) {

            _repo = repo;
            _menu = menu;
            _diag = diag;

            // Must run before any named XAML control (header, legend, buttons, tree) is touched
            // below.
            InitializeComponent();
            _parentPkg = _repo.GetPackageByID(diag.PackageID);

            visibleRelations_screenHeader.screenMenu = _menu;
            visibleRelations_screenHeader.Uid = _menu.ToString().ToLower();

            visibleRelations_screenHeader.screenTitle.Text = "Manage Visible Relations";

            txtLegendLine.Text = _legendLabelSimple;
            btnSave.IsEnabled = true;

            // Fixed header widths and margins that place help and status items for this screen's
            // width.
            visibleRelations_screenHeader.headerDock.Width = 770;
            visibleRelations_screenHeader.statusStack.Width = 650;
            visibleRelations_screenHeader.titleStack.Width = 649;
            visibleRelations_screenHeader.btnHelp.Margin = new Thickness(420, 5, 0, 0);
            visibleRelations_screenHeader.lblStatusReady.Margin = new Thickness(520, 5, 0, 0);
            visibleRelations_screenHeader.lblStatusBusy.Margin = new Thickness(520, 5, 0, 0);

            // The connector rows have to be loaded before the tree is built, since
            // InitializeAndPopulateTreeNode reads them.
            _connectorsDetails = _sytaZoDiag.getConnectorsVisibility(_repo, _diag);

            InitializeAndPopulateTreeNode();

            txtSelected.Text = "";

            DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Builds the tree under a level-0 diagram node. With no connectors it adds one placeholder
        /// child and disables the form; otherwise, for each row, it finds or creates the type node,
        /// then the stereotype node under it, then the source element node under that, and finally
        /// appends a connector leaf. Rows that share type, stereotype and source element ID
        /// therefore merge into one branch; for example two untyped-stereotype Associations from
        /// element 42 give one type node, one "Stereotype: none" node, one element node and two
        /// leaves.
        /// </summary>
        private void InitializeAndPopulateTreeNode () {
            _rootDiagNode = new WPFTreeViewItem_VisibleRelations(this, 
                new TreeItemTagObject_VisibleRelations(0)
            );
            _rootDiagNode.PopulateNode("TreeItem", null, "DIAGRAM [" + _diag.Type + "] " + _diag.Name, 0, false);

            // Empty diagram: the only action left to the user is closing the screen.
            if (_connectorsDetails.Count == 0) {

                WPFTreeViewItem_VisibleRelations vitem =
                    new WPFTreeViewItem_VisibleRelations(this, _rootDiagNode, 
                        new TreeItemTagObject_VisibleRelations(1, "EMPTY")
                );
                vitem.PopulateNode("TreeItem", null, "NO RELATION FOUND", 1, false);

                _rootDiagNode.CBox.IsChecked = false;
                _rootDiagNode.Items.Add(vitem);
                _rootDiagNode.HideNodeVisibility(true);

                DisableForm();
                btnSave.Visibility = Visibility.Hidden;
                btnCancel.Content = "CLOSE";

            } else {
                // Only the non-empty tree gets click handlers, so the placeholder branch never
                // reacts to checks.
                _rootDiagNode.CBox.Click += new System.Windows.RoutedEventHandler(this.cBox_Clicked);

                for (int i = 0; i < _connectorsDetails.Count; i++) {
                    int srcEltId;
                    // A row whose ID or source ID column does not parse leaves the value at 0, and
                    // the connector is then looked up by that value.
                    int.TryParse(_connectorsDetails[i][0], out int connectorId);
                    int.TryParse(_connectorsDetails[i][15], out srcEltId);
                    EA.Connector connector = _repo.GetConnectorByID(connectorId);

                    string connectorType = _connectorsDetails[i][3];
                    string connectorStereotype = _connectorsDetails[i][4];
                    string connectorSourceElementName = _connectorsDetails[i][7];
                    // An empty source name is shown as a placeholder, and a non-empty alias in
                    // column 8 is appended, e.g. "Order" with alias "ORD" becomes "Order (ORD)".
                    if (connectorSourceElementName == "")
                        connectorSourceElementName = "<unnamed element>";
                    if (!String.IsNullOrEmpty(_connectorsDetails[i][8]))
                        connectorSourceElementName = connectorSourceElementName + " (" + _connectorsDetails[i][8] + ")";

                    LoggerManager.Instance.DebugWriteLn(
                        $"Connector type {connectorType} ++ Agg value ClientEnd {connector.ClientEnd.Aggregation} ++ Agg value SupplierEnd {connector.SupplierEnd.Aggregation}"
                    );

                    // Regrouping by the ends' Aggregation values: an Association or Aggregation
                    // with either end at 2 is filed as Composition. The second test runs on the
                    // already updated type, so a Composition is not turned back; an Association
                    // with an end at 1 and none at 2 becomes Aggregation.
                    if ((connectorType == "Association") || (connectorType == "Aggregation")) {
                        if (connector.ClientEnd.Aggregation == 2 || connector.SupplierEnd.Aggregation == 2) {
                            connectorType = "Composition";
                        }
                    }
                    if ((connectorType == "Association") || (connectorType == "Aggregation")) {
                        if (connector.ClientEnd.Aggregation == 1 || connector.SupplierEnd.Aggregation == 1) {
                            connectorType = "Aggregation";
                        }
                    }
                    // Applied before grouping, so connectors without a stereotype share one "none"
                    // node.
                    if (connectorStereotype == "")
                        connectorStereotype = "none";

                    WPFTreeViewItem_VisibleRelations cTypeNode, cStereotypeNode, connExtNode ;

                    // No type node yet: the type, stereotype and source element nodes are all new,
                    // so all three are created in one go without further lookups.
                    if (!_rootDiagNode.Items.Cast<WPFTreeViewItem_VisibleRelations>().Any (item => {
                            TreeItemTagObject_VisibleRelations tag = item.Tag as TreeItemTagObject_VisibleRelations;
                            return (tag != null) && (tag.Level == 1) && (tag.ConnectorType == connectorType);
                        })
                    ) {
                        cTypeNode = new WPFTreeViewItem_VisibleRelations(this, _rootDiagNode, 
                            new TreeItemTagObject_VisibleRelations(1, connectorType)
                        );
                        cTypeNode.PopulateNode("TreeItem", null, "Type: " + connectorType.ToUpper(), 1, false);
                        cTypeNode.CBox.Click += new System.Windows.RoutedEventHandler(this.cBox_Clicked);
                        _rootDiagNode.Items.Add(cTypeNode);

                        LoggerManager.Instance.DebugWriteLn("Connector type " + connectorType + " ADDED TO rootDiagNode");

                        cStereotypeNode = new WPFTreeViewItem_VisibleRelations(this, cTypeNode, 
                                new TreeItemTagObject_VisibleRelations(2, connectorType, connectorStereotype)
                        );
                        cStereotypeNode.PopulateNode("TreeItem", null, "Stereotype: " + connectorStereotype, 2, false);
                        cStereotypeNode.CBox.Click += new System.Windows.RoutedEventHandler(this.cBox_Clicked);
                        cTypeNode.Items.Add(cStereotypeNode);

                        LoggerManager.Instance.DebugWriteLn("Connector Stereotype " + connectorType + "-" + connectorStereotype + " ADDED TO cTypeNode");

                        connExtNode = new WPFTreeViewItem_VisibleRelations(this, cStereotypeNode, 
                            new TreeItemTagObject_VisibleRelations(3, connectorType, connectorStereotype, srcEltId)
                        );
                        _srcEltItemsLv3.Add(connExtNode);
                        connExtNode.PopulateNode("TreeItem", null, connectorSourceElementName, 3 , false);
                        connExtNode.CBox.Click += new System.Windows.RoutedEventHandler(this.cBox_Clicked);
                        cStereotypeNode.Items.Add(connExtNode);
                    }
                    else {
                        LoggerManager.Instance.DebugWriteLn("rootDiagNode contains node with connector type " + connectorType);
                        // The Any check above guarantees a match here, so First cannot throw.
                        cTypeNode = _rootDiagNode.Items.Cast<WPFTreeViewItem_VisibleRelations>().First(item => {
                                TreeItemTagObject_VisibleRelations tag = item.Tag as TreeItemTagObject_VisibleRelations;
                                return (tag != null) && (tag.Level == 1) && (tag.ConnectorType == connectorType);
                            }
                        );

                        // Same find-or-create step one level down, matching on type and
                        // stereotype.
                        if (!cTypeNode.Items.Cast<WPFTreeViewItem_VisibleRelations>().Any (item => {
                                TreeItemTagObject_VisibleRelations tag = item.Tag as TreeItemTagObject_VisibleRelations;
                                return (tag != null) && (tag.Level == 2) && (tag.ConnectorType == connectorType) && (tag.ConnectorStereotype == connectorStereotype);
                            })
                        ) {
                            cStereotypeNode = new WPFTreeViewItem_VisibleRelations(this, cTypeNode, 
                                new TreeItemTagObject_VisibleRelations(2, connectorType, connectorStereotype)
                            );
                            cStereotypeNode.PopulateNode("TreeItem", null, "Stereotype: " + connectorStereotype, 2, false);
                            cStereotypeNode.CBox.Click += new System.Windows.RoutedEventHandler(this.cBox_Clicked);
                            cTypeNode.Items.Add(cStereotypeNode);

                            LoggerManager.Instance.DebugWriteLn("Connector Stereotype " + connectorType + connectorStereotype + " ADDED TO cTypeNode");
                        
                            connExtNode = new WPFTreeViewItem_VisibleRelations(this, cStereotypeNode, 
                                new TreeItemTagObject_VisibleRelations(3, connectorType, connectorStereotype, srcEltId)
                            );
                            _srcEltItemsLv3.Add(connExtNode);
                            connExtNode.PopulateNode("TreeItem", null, connectorSourceElementName, 3, false);
                            connExtNode.CBox.Click += new System.Windows.RoutedEventHandler(this.cBox_Clicked);
                            cStereotypeNode.Items.Add(connExtNode);
                        }
                        else {
                            LoggerManager.Instance.DebugWriteLn("cTypeNode contains node with connector stereotype " + connectorStereotype);
                            cStereotypeNode = cTypeNode.Items.Cast<WPFTreeViewItem_VisibleRelations>().First(item => {
                                    TreeItemTagObject_VisibleRelations tag = item.Tag as TreeItemTagObject_VisibleRelations;
                                    return (tag != null) && (tag.Level == 2) && (tag.ConnectorType == connectorType) && (tag.ConnectorStereotype == connectorStereotype) ;
                                }
                            );

                            // Source element nodes are matched by the object ID from column 15,
                            // not by name, so two elements with the same name stay apart.
                            if (!cStereotypeNode.Items.Cast<WPFTreeViewItem_VisibleRelations>().Any (item => {
                                        TreeItemTagObject_VisibleRelations tag = item.Tag as TreeItemTagObject_VisibleRelations;
                                        return (tag != null) && (tag.Level == 3) && (tag.ConnectorType == connectorType) && (tag.ConnectorStereotype == connectorStereotype) && (tag.SourceElementObjectID == srcEltId);
                                    }
                                )
                            ) {
                                connExtNode = new WPFTreeViewItem_VisibleRelations(this, cStereotypeNode, 
                                    new TreeItemTagObject_VisibleRelations(3, connectorType, connectorStereotype, srcEltId)
                                );
                                _srcEltItemsLv3.Add(connExtNode);
                                connExtNode.PopulateNode("TreeItem", null, connectorSourceElementName, 3 , false);
                                connExtNode.CBox.Click += new System.Windows.RoutedEventHandler(this.cBox_Clicked);
                                cStereotypeNode.Items.Add(connExtNode);
                            }
                            else {
                                connExtNode = cStereotypeNode.Items.Cast<WPFTreeViewItem_VisibleRelations>().First(item => {
                                        TreeItemTagObject_VisibleRelations tag = item.Tag as TreeItemTagObject_VisibleRelations;
                                        return (tag != null) && (tag.Level == 3) && (tag.ConnectorType == connectorType) && (tag.ConnectorStereotype == connectorStereotype) && (tag.SourceElementObjectID == srcEltId) ;
                                    } 
                                );
                            }
                        }
                    }

                    // Runs for every row, whichever branch supplied connExtNode, so each connector
                    // gets exactly one leaf.
                    CreateConnectorNode(connExtNode, connector, _connectorsDetails[i], connectorType, connectorStereotype);
                }
            }

            // The tree is attached to the view before expanding and initialising state, with the
            // collected level-3 nodes passed in.
            TreeVisible.Items.Add(_rootDiagNode);
            _rootDiagNode.ExpandAll(true);
            _rootDiagNode.InitializeStateandVisuals(_srcEltItemsLv3, true);
        }

        /// <summary>
        /// Shows the details text only when a connector leaf (level 4) is selected and clears it
        /// for any group node. The casts assume every selected item is a
        /// WPFTreeViewItem_VisibleRelations with a TreeItemTagObject_VisibleRelations tag.
        /// </summary>
        void OnTreeViewSelectedItemChanged (object sender, RoutedPropertyChangedEventArgs<object> e) {
            TreeItemTagObject_VisibleRelations tag = (TreeItemTagObject_VisibleRelations)((WPFTreeViewItem_VisibleRelations)((TreeView)sender).SelectedItem).Tag;
            if (tag.Level == 4) {
                txtSelected.Text = tag.ConnectDetails;
            }
            else {
                txtSelected.Text = "";
            }
        }

        /// <summary>
        /// Builds one level-4 leaf under the given source element node. It composes four display
        /// texts (plain, with packages, with aliases, with both), works out the visibility flags
        /// from the row, builds a details string from GUID, ID, direction and end roles and
        /// cardinalities, then stores all of it in the tag so later relabeling needs no repository
        /// access.
        /// </summary>
        private void CreateConnectorNode(WPFTreeViewItem_VisibleRelations srcEltNode, 
            Connector currentConnector, List<string> connectorsDetails, string connectorType, string connectorStereotype ) {

            string connectorFeaturesSource = "";
            string connectorFeaturesTarget = "";

            SytaZoConnector connector = new SytaZoConnector();

            // Feature names are only gathered when the connector's StyleEx holds either marker
            // string; each attribute goes to the source side when Item2 is true, otherwise to the
            // target side.
            if ((currentConnector.StyleEx.Contains("LFSP")) ||  (currentConnector.StyleEx.Contains("LFEP"))) {
                List<Tuple<EA.Attribute, bool>> featureList = connector.GetLinkedToElementFeatureDetails(_repo, currentConnector);
                foreach (Tuple<EA.Attribute, bool> feature in featureList) {
                    if (feature.Item2) {
                        // The first name on a side gets the lead-in mark and later ones a comma,
                        // e.g. source features id and code give mark + "id,code".
                        if (connectorFeaturesSource == "") {
                            connectorFeaturesSource = "٠";
                        }
                        else {
                            connectorFeaturesSource += ",";
                        }
                        connectorFeaturesSource += feature.Item1.Name;
                    }
                    else {
                        if (connectorFeaturesTarget == "") {
                            connectorFeaturesTarget = "٠";
                        }
                        else {
                            connectorFeaturesTarget += ",";
                        }
                        connectorFeaturesTarget += feature.Item1.Name;
                    }
                }
            }

            // Example: type "Class", name "Order", package "Sales" give "Class::Order" and
            // "[Sales]::", so the package text reads "[Sales]::Class::Order >> ...".
            string cSource = connectorsDetails[5] + "::" + connectorsDetails[7] + connectorFeaturesSource;
            string cTarget = connectorsDetails[10] + "::" + connectorsDetails[12] + connectorFeaturesTarget;
            string pkgSource = "[" + connectorsDetails[9] + "]::";
            string pkgTarget = "[" + connectorsDetails[14] + "]::";
            string aSource = "";
            string aTarget = "";

            // Aliases are added only when present, so an element without alias adds nothing to the
            // alias formats.
            if (connectorsDetails[8] != "")
                aSource = " (" + connectorsDetails[8] + ")";
            if (connectorsDetails[13] != "")
                aTarget = " (" + connectorsDetails[13] + ")";

            string connectTextSimple = cSource + " >> " + cTarget;
            string connectTextPkg = pkgSource + cSource + " >> " + pkgTarget + cTarget;
            string connectTextAlias = cSource + aSource + " >> " + cTarget + aTarget;
            string connectTextBoth = pkgSource + cSource + aSource + " >> " + pkgTarget + cTarget + aTarget;

            bool connectorIsConnectorDefaultVisible = false;
            bool connectorIsExplicitVisible = false;
            bool connectorIsRelationDefaultVisible = true;

            // A flag counts as set for any case of "true" or exactly "1"; any other text,
            // including empty, leaves it false.
            if ((connectorsDetails[1].ToLower() == "true") || (connectorsDetails[1] == "1")) {
                connectorIsConnectorDefaultVisible = true;
            }

            if ((connectorsDetails[2].ToLower() == "true") || (connectorsDetails[2] == "1")) {
                connectorIsExplicitVisible = true;
            }

            // The value passed to PopulateNode for the leaf starts true and is cleared when the
            // connector's default-visible flag (column 1) is set.
            if (connectorIsConnectorDefaultVisible) {
                connectorIsRelationDefaultVisible = false;
            }

            // When only the explicit flag (column 2) is set, the diagram's ConnectorFreezeVisible
            // property decides: a return of 1 also clears the value, e.g. columns "false","1" with
            // the property at 1 give false.
            if (connectorIsRelationDefaultVisible && connectorIsExplicitVisible) {
                int visibleRelation = _sytaZoDiag.GetDiagramPropertyEnableState(_repo, _diag, "ConnectorFreezeVisible");
                LoggerManager.Instance.DebugWriteLn($"VisibleRelations freeVisible = {visibleRelation}");
                if (visibleRelation == 1) {
                    connectorIsRelationDefaultVisible = false;
                }
            }

            string connectDetails = $"Connector GUID: {currentConnector.ConnectorGUID}, ID = {currentConnector.ConnectorID}, Direction: {currentConnector.Direction}";

            // The second line is added only if some end has a role or cardinality; e.g. a client
            // role "owner" with cardinality "1..*" and an empty supplier end give "Source: owner
            // [1..*]".
            if (!String.IsNullOrEmpty(currentConnector.ClientEnd.Role) || !String.IsNullOrEmpty(currentConnector.ClientEnd.Cardinality) 
                || !String.IsNullOrEmpty(currentConnector.SupplierEnd.Role) || !String.IsNullOrEmpty(currentConnector.SupplierEnd.Cardinality)) {
                bool roleNeedsSeparator = false;
                connectDetails += Environment.NewLine;

                if (!String.IsNullOrEmpty(currentConnector.ClientEnd.Role) || !String.IsNullOrEmpty(currentConnector.ClientEnd.Cardinality)) {
                    roleNeedsSeparator = true;
                    connectDetails += "Source: " + currentConnector.ClientEnd.Role;
                    if (!String.IsNullOrEmpty(currentConnector.ClientEnd.Cardinality))
                        connectDetails += " [" + currentConnector.ClientEnd.Cardinality + "]";
                }
                if (!String.IsNullOrEmpty(currentConnector.SupplierEnd.Role) || !String.IsNullOrEmpty(currentConnector.SupplierEnd.Cardinality)) {
                    // The comma is written only when a source part precedes the target part.
                    if (roleNeedsSeparator)
                        connectDetails += ", ";
                    connectDetails += "Target: " + currentConnector.SupplierEnd.Role;
                    if (!String.IsNullOrEmpty(currentConnector.SupplierEnd.Cardinality))
                        connectDetails += " [" + currentConnector.SupplierEnd.Cardinality + "]";
                }
            }

            WPFTreeViewItem_VisibleRelations connectNode = new WPFTreeViewItem_VisibleRelations(this, srcEltNode, 
                 new TreeItemTagObject_VisibleRelations(4, connectorType, connectorStereotype, currentConnector.ClientID, currentConnector.ConnectorID,
                    connectorIsConnectorDefaultVisible, connectorIsExplicitVisible,
                    connectTextSimple, connectTextPkg, connectTextAlias, connectTextBoth, connectDetails)
            );
            connectNode.PopulateNode("TreeItem", currentConnector.ConnectorID.ToString(), connectTextSimple, 3, connectorIsRelationDefaultVisible);
            // Marked as a leaf so the tree item can tell connectors apart from group nodes.
            connectNode.IsLeafNode = true;
            connectNode.CBox.Click += new System.Windows.RoutedEventHandler(this.cBox_Clicked);
            srcEltNode.Items.Add(connectNode);

            // Registered here so saving and the package/alias relabeling can reach every connector
            // leaf.
            _connectorItemsLv4.Add(connectNode);

            LoggerManager.Instance.DebugWriteLn($"connectNode IsLeafNode Connect = {connectNode.IsLeafNode} - srcElt = {srcEltNode.IsLeafNode}");
        }

        /// <summary>
        /// Disables the button first so a second click cannot re-enter. The parent window's Name is
        /// set to "cancel" while a save run is marked running and cleared otherwise; this cast
        /// throws if the control is not hosted directly in a Window.
        /// </summary>
        private void BtCancel_Click(System.Object sender, RoutedEventArgs e) {
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click *************************************");
            btnCancel.IsEnabled = false;
            if (_isThreadRunning)
            {
                ((Window)this.Parent).Name = "cancel";
            }
            else
            {
                ((Window)this.Parent).Name = "";
            }
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click: window name = " + ((Window)this.Parent).Name);
            // The screen only closes when WindowLock reports the window as opened.
            if (WindowLock.GetInstance().IsWindowOpened)
            {
                CloseScreen();
            }
        }

        /// <summary>
        /// Requests cancellation of a running save through the token before closing the hosting
        /// window; if the parent is not a Window, nothing is closed.
        /// </summary>
        private void CloseScreen()
        {
            LoggerManager.Instance.DebugWriteLn($"CloseScreen");
            if (_isThreadRunning && _tokenSource != null)
            {
                LoggerManager.Instance.DebugWriteLn($"CloseScreen: release lock & close token cancelled --");
                _tokenSource?.Cancel();
            }

            var window = this.Parent as Window;
            window?.Close();
        }

        /// <summary>
        /// Greys out the display options and tree buttons and disables the whole tree from the
        /// root, so no checkbox can change after this point.
        /// </summary>
        private void DisableForm() {
            ChkBox_ShowPkg.IsEnabled = false;
            ChkBox_ShowAlias.IsEnabled = false;
            TxtBlock_ShowPkg.Foreground = Brushes.LightGray;
            TxtBlock_ShowAlias.Foreground = Brushes.LightGray;

            btnSelectAll.IsEnabled = false;
            btnSelectNone.IsEnabled = false;
            btnExpandAll.IsEnabled = false;
            btnCollapseAll.IsEnabled = false;

            _rootDiagNode.IsEnabled = false;
        }

        /// <summary>
        /// Writes the user's choices back to the diagram. After saving the diagram it collects
        /// every leaf whose state changed, first adding a diagram link for connectors flagged as
        /// new, then splits them by checkbox into visible and hidden ID lists. Each non-empty list
        /// goes to updateConnectorLinksVisibility with the cancel token, changed leaves are
        /// relabeled with their result, and the diagram links are refreshed and the diagram
        /// reloaded. Leaves whose state did not change are not sent.
        /// </summary>
        private async void BtRun_Click(System.Object sender, RoutedEventArgs e)
        {

            (this.Parent as Window)?.Activate();
            LoggerManager.Instance.DebugWriteLn("BtRun_Click");
            // The ready indicator stays hidden while the save runs and is shown again at the end.
            visibleRelations_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Hidden;

            await System.Threading.Tasks.Task.Run(() => {
                for (int i = 0; i <= 1; i++)
                {
                    LoggerManager.Instance.DebugWriteLn($"{i}");
                }
            }
            );

            // The tree is expanded and locked before any change is written, so every relabeled
            // leaf is visible and nothing can be toggled mid-run.
            _rootDiagNode.ExpandAll(true);
            btnSave.IsEnabled = false;
            DisableForm();
            // The open diagram is saved before its links are changed.
            _repo.SaveDiagram(_diag.DiagramID);

            _tokenSource = new System.Threading.CancellationTokenSource();
            var cancelToken = _tokenSource.Token;
            _isThreadRunning = true;

            List<int> visibleConnectorIdList = new List<int>();
            List<int> hiddenConnectorIdList = new List<int>();
            List<WPFTreeViewItem_VisibleRelations> visibleConnectorItemList = new List<WPFTreeViewItem_VisibleRelations>();
            List<WPFTreeViewItem_VisibleRelations> hiddenConnectorItemList = new List<WPFTreeViewItem_VisibleRelations>();

            LoggerManager.Instance.DebugWriteLn("Calling RunProcess...");

            try
            {
                foreach (WPFTreeViewItem_VisibleRelations itemExt in _connectorItemsLv4) {
                    if (itemExt.IsNewState) {
                        TreeItemTagObject_VisibleRelations tag = (TreeItemTagObject_VisibleRelations)itemExt.Tag;
                        // The link has to exist on the diagram before its visibility can be set in
                        // the update calls below.
                        if (tag.ConnectorIsNew) {
                            _sytaZoDiag.createDiagramLink(_repo, _diag, tag.ConnectorID);
                        }

                        // IsChecked.Value throws if a leaf checkbox is in the indeterminate state,
                        // so leaves are expected to be strictly checked or unchecked here.
                        if (itemExt.CBox.IsChecked.Value) {
                            visibleConnectorIdList.Add(tag.ConnectorID);
                            visibleConnectorItemList.Add(itemExt);
                        }
                        else {
                            hiddenConnectorIdList.Add(tag.ConnectorID);
                            hiddenConnectorItemList.Add(itemExt);
                        }
                    }
                }

                // The diagram is refreshed and reloaded only if at least one connector changed.
                if ((visibleConnectorIdList.Count > 0) || (hiddenConnectorIdList.Count > 0)) {
                    if (visibleConnectorIdList.Count > 0) {
                        _sytaZoDiag.updateConnectorLinksVisibility(_repo, _diag, visibleConnectorIdList, true, cancelToken);
                    }
                    if (hiddenConnectorIdList.Count > 0) {
                        _sytaZoDiag.updateConnectorLinksVisibility(_repo, _diag, hiddenConnectorIdList, false, cancelToken);
                    }

                    foreach(WPFTreeViewItem_VisibleRelations item in visibleConnectorItemList) {
                        item.SetNodeAsUpdated("REL_TreeItem_Done", " (VISIBLE)");
                    }
                    foreach(WPFTreeViewItem_VisibleRelations item in hiddenConnectorItemList) {
                        item.SetNodeAsUpdated("REL_TreeItem_Done", " (HIDDEN)");
                    }

                    // Refreshing the links collection and reloading makes the repository view show
                    // the new visibility.
                    _diag.DiagramLinks.Refresh();
                    _repo.ReloadDiagram(_diag.DiagramID);
                }

                _isThreadRunning = false;
            }
            catch (OperationCanceledException ex)
            {
                LoggerManager.Instance.WriteException(ex);
            }
            finally
            {
                // Runs on success and on cancellation alike; a new source is created on each run.
                _tokenSource.Dispose();
            }

            // After a run the screen can only be closed.
            btnSave.Visibility = Visibility.Hidden;
            btnCancel.Content = "CLOSE";
            visibleRelations_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        /// <summary>
        /// The four tree buttons act recursively from the root node.
        /// </summary>
        private void btnSelectAll_Click(System.Object sender, RoutedEventArgs e) {
            _rootDiagNode.SelectAll(true);
        }

        private void btnSelectNone_Click(System.Object sender, RoutedEventArgs e) {
            _rootDiagNode.SelectNone(true);
        }

        private void btnExpandAll_Click(System.Object sender, RoutedEventArgs e) {
            _rootDiagNode.ExpandAll(true);
        }

        private void btnCollapseAll_Click(System.Object sender, RoutedEventArgs e) {
            _rootDiagNode.CollapseAll(true);
        }

        /// <summary>
        /// The clicked checkbox sits in a StackPanel whose parent is the tree item, so the item is
        /// reached through two Parent steps and told the new state; clicks whose panel is not
        /// directly inside such an item are ignored.
        /// </summary>
        private void cBox_Clicked(object sender, RoutedEventArgs e) {
            LoggerManager.Instance.DebugWriteLn("cBox_Clicked");
            CheckBox cBox = e.OriginalSource as CheckBox;
            StackPanel sp = (StackPanel)cBox.Parent;
            if (sp.Parent is WPFTreeViewItem_VisibleRelations) {
                ((WPFTreeViewItem_VisibleRelations)sp.Parent).UpdateClickedItem (cBox.IsChecked.Value, true);
            }
        }

        /// <summary>
        /// Rebuilds every connector leaf's text and the legend from the two checkboxes, taking the
        /// precomputed strings from each tag: package only gives the package text, alias only the
        /// alias text, both the full text, neither the plain text.
        /// </summary>
        private void checkBoxShowPkgorAliasUpdate(object sender, RoutedEventArgs e) {
            LoggerManager.Instance.DebugWriteLn("checkBoxShowPkgorAliasUpdate");

            foreach (WPFTreeViewItem_VisibleRelations item in _connectorItemsLv4)
            {
                TreeItemTagObject_VisibleRelations tag = (TreeItemTagObject_VisibleRelations)item.Tag;
                string connectTextSource;

                if (ChkBox_ShowPkg.IsChecked.Value == true && ChkBox_ShowAlias.IsChecked.Value == false)
                {
                    connectTextSource = tag.ConnectTextPkg;
                }
                else if (ChkBox_ShowPkg.IsChecked.Value == false && ChkBox_ShowAlias.IsChecked.Value == true)
                {
                    connectTextSource = tag.ConnectTextAlias;
                }
                else if (ChkBox_ShowPkg.IsChecked.Value == true && ChkBox_ShowAlias.IsChecked.Value == true)
                {
                    connectTextSource = tag.ConnectTextFull;
                }
                else {
                    connectTextSource = tag.ConnectTextSimple;
                }

                item.NodeTxtBlock.Text = connectTextSource;
            }

            // The legend follows the same four-way choice so it always describes the format shown
            // in the tree.
            if (ChkBox_ShowPkg.IsChecked.Value == true && ChkBox_ShowAlias.IsChecked.Value == false)
            {
                txtLegendLine.Text = _legendLabelPkg;
            }
            else if (ChkBox_ShowPkg.IsChecked.Value == false && ChkBox_ShowAlias.IsChecked.Value == true)
            {
                txtLegendLine.Text = _legendLabelAlias;
            }
            else if (ChkBox_ShowPkg.IsChecked.Value == true && ChkBox_ShowAlias.IsChecked.Value == true)
            {
                txtLegendLine.Text = _legendLabelFull;
            }
            else {
                txtLegendLine.Text = _legendLabelSimple;
            }
        }
    }
}
