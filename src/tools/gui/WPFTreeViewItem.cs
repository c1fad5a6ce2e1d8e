using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;

using sytazo.tools.logger;
using sytazo.common;

namespace sytazo.tools.gui
{
	/// <summary>
	/// Extends the WPF TreeViewItem Control.
	/// Adds a built-in checkbox capacity.
	/// </summary>
	public class WPFTreeViewItem : TreeViewItem
	{
		/// <summary>
		/// Used for every resource lookup. PopulateNode, NewWPFRectangle and SetNodeStyle need it
		/// set, so items built without a UserControl cannot be populated.
		/// </summary>
		private UserControl _userControl;

		private WPFTreeViewItem _parentItem;
		private bool _parentItemSet;

		private enum NodeActionType { SELECTALL, SELECTNONE, EXPAND, COLLAPSE };
		private enum VisibleStatusType { HIDDEN, FULL, EMPTY, PARTIAL };
		
		private bool _isLeafNode;

		private bool _initialCheckBoxState;
		private Style _initialCheckBoxStyle;

		private bool _partialStatusSet;

		/// <summary>
		/// Side length of the state canvas and of the partial triangle, in device-independent
		/// units.
		/// </summary>
		private int _treeSize = 11;
		private Thickness _treeMargin = new Thickness(3,0,3,0);

		private StackPanel _sPanel = new StackPanel();
		private CheckBox _cBox = new CheckBox();
		private Canvas _itemCanvas = new Canvas();
		private TextBlock _nodeTxtBlock = new TextBlock();

		/// <summary>
		/// Stays -1 unless PopulateNode gets a positive nodeID. Zero and negative ids are ignored.
		/// </summary>
		private int _uid = -1;

		// create red ellipse as changed-value indicator
		private Ellipse _changedValueVisual = new Ellipse();

		public WPFTreeViewItem ()
		{
			this.AllowDrop = false;
		}

		public WPFTreeViewItem (UserControl userControl)
			: this()
		{
			_userControl = userControl;
		}

		public WPFTreeViewItem (WPFTreeViewItem parentItem)
			: this()
		{
			_parentItem = parentItem;
			_parentItemSet = true;
		}

		public WPFTreeViewItem (UserControl userControl, WPFTreeViewItem parentItem)
			: this(parentItem)
		{
			_userControl = userControl;
		}

		/// <summary>
		/// Populates the tree node.
		/// </summary>
		/// <param name="nodeName">Node name.</param>
		/// <param name="itemStyleResource">Treeview style resource string.</param>
		/// <param name="txtBlockStyleResource">Associated text block style resource.</param>
		/// <param name="nodeUID">Unique UID based on item hierarchy.</param>
		/// <param name="nodeID">NodeID assigned when retrieved from database, -1 if not loaded from db</param>
		/// <param name="nodeText">Node text.</param>
		/// <param name="treeLevel">Tree level.</param>
		/// <param name="isChecked">If set to <c>true</c> is checked.</param>
		public void PopulateNode (string nodeName, string itemStyleResource, string txtBlockStyleResource,
									string nodeUID, int nodeID,
									string nodeText, int treeLevel, bool isChecked)
		{
			// An empty nodeUID leaves the default Uid in place.
			if (!String.IsNullOrEmpty(nodeUID))
			{
				this.Uid = nodeUID;
			}

			// WPF rejects a Name that is not a valid identifier. Only spaces are stripped here,
			// other characters are not.
			nodeName = nodeName.Replace (" ", "");


			_sPanel.Orientation = Orientation.Horizontal;

			// FindResource throws if the key is missing. SetNodeStyle uses TryFindResource, which
			// returns null instead.
			_initialCheckBoxStyle = _userControl.FindResource (itemStyleResource) as Style;

			_cBox.Name = nodeName;
			_cBox.Style = _initialCheckBoxStyle;
			_cBox.IsChecked = isChecked;

			if (nodeID > 0)
			{
				_uid = nodeID;
			}

			// Snapshot compared by IsNewState to decide whether the changed-value marker shows.
			_initialCheckBoxState = isChecked;

			_sPanel.Children.Add (_cBox);

			_itemCanvas.Width = _treeSize;
			_itemCanvas.Height = _treeSize;
			_itemCanvas.Margin = _treeMargin;

			// Must run before UpdateNodeVisibility below, which indexes canvas children 0 to 2.
			AddSelectionVisual (_itemCanvas, nodeName);

			if (isChecked)
			{
				UpdateNodeVisibility (VisibleStatusType.FULL, false);
			}
			else
			{
				UpdateNodeVisibility (VisibleStatusType.EMPTY, false);
			}

			// Header order is checkbox, state canvas, text, then changed-value marker.
			_sPanel.Children.Add (_itemCanvas);

			_nodeTxtBlock.Name = nodeName + "Txt";
			_nodeTxtBlock.Text = nodeText;

			if (!String.IsNullOrEmpty (txtBlockStyleResource))
			{
				_nodeTxtBlock.Style = _userControl.FindResource (txtBlockStyleResource) as Style;
			}

			_sPanel.Children.Add (_nodeTxtBlock);

			_changedValueVisual.Name = nodeName + "_Changed";
			_changedValueVisual.Width = 9;
			_changedValueVisual.Height = 9;
			_changedValueVisual.HorizontalAlignment = HorizontalAlignment.Center;
			_changedValueVisual.Margin = new Thickness(3, 0, 0, 0);
			_changedValueVisual.Fill = Brushes.IndianRed;
			_changedValueVisual.Visibility = Visibility.Hidden;
			
			_sPanel.Children.Add (_changedValueVisual);

			this.Header = _sPanel;
		}

		private void AddSelectionVisual (Canvas c, string cName)
		{
			// Child order is relied on by UpdateNodeVisibility: 0 is the ON rectangle, 1 is the
			// OFF rectangle, 2 is the partial triangle.
			c.Children.Add (NewWPFRectangle (cName+"_ON", true, "CEnabledTreeItem"));
			c.Children.Add (NewWPFRectangle (cName+"_OFF", false, "CDisabledTreeItem"));

			Polygon partialVisual = NewPartialSquare (cName+"_Partial", false);
			c.Children.Add (partialVisual);
		}

		/// <summary>
		/// Expands all nodes contained in the Node.Items collection.
		/// </summary>
		public void ExpandAll(bool doCheckState)
		{	
			UpdateNodes (NodeActionType.EXPAND, true, doCheckState);
		}

		/// <summary>
		/// Collapse all nodes contained in the Node.Items collection.
		/// </summary>
		public void CollapseAll(bool doCheckState)
		{	
			UpdateNodes (NodeActionType.COLLAPSE, true, doCheckState);
		}

		/// <summary>
		/// Selects all nodes contained in the Node.Items collection.
		/// </summary>
		public void SelectAll(bool doCheckState)
		{
			UpdateNodes (NodeActionType.SELECTALL, true, doCheckState);
		}

		public void SelectAll(bool doCheckState, string ignoreMatchingSuffix)
		{
			UpdateNodes (NodeActionType.SELECTALL, true, doCheckState, ignoreMatchingSuffix);
		}

		/// <summary>
		/// De-selects all nodes contained in the Node.Items collection.
		/// </summary>
		public void SelectNone(bool doCheckState)
		{
			UpdateNodes (NodeActionType.SELECTNONE, true, doCheckState);
		}

		public void SelectNone(bool doCheckState, string ignoreMatchingSuffix)
		{
			UpdateNodes (NodeActionType.SELECTNONE, true, doCheckState, ignoreMatchingSuffix);
		}


		public void RefreshVisibility(bool bUpdateParents)
		{
			bool bChecked = _cBox.IsChecked.GetValueOrDefault ();
		}

		/// <summary>
		/// Initializes the state and visuals for the specified treeNodesList and bUpdateParents.
		/// </summary>
		/// <param name="treeNodesList">Tree nodes list.</param>
		/// <param name="bUpdateParents">If set to <c>true</c> b update parents.</param>
		public void InitializeStateandVisuals(List<WPFTreeViewItem> treeNodesList, bool bUpdateParents)
		{
			// Only the first entry is checked for null. Entries with no Items, such as leaves, are
			// skipped.
			if (treeNodesList.Count > 0 && treeNodesList [0] != null)
			{
				List<WPFTreeViewItem> partialPropagationToUpperNodesQueue = new List<WPFTreeViewItem>();

				foreach (var n in treeNodesList)
				{						
					if (n.Items.Count > 0)
					{
						// Cast throws InvalidCastException if Items holds anything that is not a
						// WPFTreeViewItem.
						if (n.Items.Cast<WPFTreeViewItem> ().Any (item => item.CBox.IsChecked.GetValueOrDefault())) /*Does any current node contained in the Items collection have any checked boxes?*/
						{						
							if (n.CBox.IsChecked == false)
							{
								n.CBox.IsChecked = true;

								if (n.ParentItem != null)
								{
									partialPropagationToUpperNodesQueue.Add ((WPFTreeViewItem)n.Parent);
								}
							}

							// FULL only if every child is checked and none is itself partial.
							// Otherwise a partial child makes this node PARTIAL too.
							if (n.Items.Cast<WPFTreeViewItem> ().All (item => item.CBox.IsChecked.GetValueOrDefault()))
							{
								if (n.Items.Cast<WPFTreeViewItem> ().Any (item => item.PartialStatus))
								{
									UpdateNodeVisibility (n, VisibleStatusType.PARTIAL, false);
								}
								else
								{
									UpdateNodeVisibility (n, VisibleStatusType.FULL, false);
								}
							}
							else
							{
								UpdateNodeVisibility (n, VisibleStatusType.PARTIAL, false);
							}
						
						}
						else if (n.Items.Cast<WPFTreeViewItem> ().All (item => item.CBox.IsChecked == false))
						{
							if (n.CBox.IsChecked.GetValueOrDefault())
							{
								n.CBox.IsChecked = false;

								if (n.ParentItem != null)
								{
									partialPropagationToUpperNodesQueue.Add (n.ParentItem);
								}
							}

							UpdateNodeVisibility (n, VisibleStatusType.EMPTY, false);
						}

						// Re-evaluates the parent, which re-evaluates its own parent, so the
						// correction climbs to the root.
						if (n.ParentItem != null)
						{
							partialPropagationToUpperNodesQueue.Remove(n.ParentItem);
							List<WPFTreeViewItem> nodes = new List<WPFTreeViewItem> ();
							nodes.Add (n.ParentItem);
							InitializeStateandVisuals (nodes, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Controls the leaf node changed.
		/// </summary>
		/// <param name="itemNode">Item node.</param>
		/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
		/// <param name="doCheckState">If set to <c>true</c> do check state.</param>
		public  void ControlLeafNodeChanged(WPFTreeViewItem itemNode, bool isEnabled, bool doCheckState)
		{
			LoggerManager.Instance.DebugWriteLn ("ChangeLeafNodeValue");
			// Non-leaf items are ignored.
			if(itemNode.IsLeafNode)
			{
				if (isEnabled)
				{							
					UpdateNodeVisibility (itemNode, VisibleStatusType.FULL, false);
					itemNode._partialStatusSet = false;
				}
				else
				{
					UpdateNodeVisibility (itemNode, VisibleStatusType.EMPTY, false);
					itemNode._partialStatusSet = false;
				}


				if (doCheckState)
				{
					// Shows the changed-value marker only while the checkbox differs from its
					// state at PopulateNode time.
					if (itemNode.IsNewState)
					{
						LoggerManager.Instance.DebugWriteLn("Selection is DIFFERENT FROM existing");
						itemNode.UpdateChangedValueVisual(true);
					}
					else
					{
						LoggerManager.Instance.DebugWriteLn("Selection is SAME AS existing");
						itemNode.UpdateChangedValueVisual(false);
					}
				}
			}
		}							

		/// <summary>
		/// Updates the clicked item.
		/// </summary>
		/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
		/// <param name="doCheckState">If set to <c>true</c> do check state.</param>
		public void UpdateClickedItem(bool isEnabled, bool doCheckState)
		{
			// This item's CBox is not set here, only its visual. Its children's checkboxes are set
			// through UpdateNodes.
			if (_isLeafNode)
			{
				LoggerManager.Instance.DebugWriteLn ("UpdateClickedItem is Leaf");
				ControlLeafNodeChanged (this, isEnabled, doCheckState);
			}
			else
			{
				LoggerManager.Instance.DebugWriteLn ("UpdateClickedItem is NOT Leaf");
				if (isEnabled)
				{			
					UpdateNodeVisibility (VisibleStatusType.FULL, false);	
					foreach (WPFTreeViewItem n in this.Items)
					{					
						// With expandChildren true, the whole subtree under each child is updated.
						UpdateNodes (n, NodeActionType.SELECTALL, true, doCheckState);
					}				
				}
				else
				{
					UpdateNodeVisibility (VisibleStatusType.EMPTY, false);

					foreach (WPFTreeViewItem n in this.Items)
					{
						UpdateNodes (n, NodeActionType.SELECTNONE, true, doCheckState);
					}
				}
			}

			// After the subtree changes, the ancestors' full, partial or empty state is recomputed
			// up to the root.
			if (_parentItem != null)
			{
				List<WPFTreeViewItem> nodes = new List<WPFTreeViewItem> ();
				nodes.Add (_parentItem);
				InitializeStateandVisuals (nodes, true);
			}
		}

		/// <summary>
		/// Updates the nodes.
		/// </summary>
		/// <param name="action">Action.</param>
		/// <param name="expandChildren">If set to <c>true</c> expand children.</param>
		/// <param name="doCheckState">If set to <c>true</c> do check state.</param>
		/// <param name="ignoreMatchingSuffix">Ignore matching suffix.</param>
		private void UpdateNodes (NodeActionType action, bool expandChildren, bool doCheckState, string ignoreMatchingSuffix)
		{
			UpdateNodes (this, action, expandChildren, doCheckState, ignoreMatchingSuffix);
		}

		/// <summary>
		/// Updates the nodes.
		/// </summary>
		/// <param name="action">Action.</param>
		/// <param name="expandChildren">If set to <c>true</c> expand children.</param>
		/// <param name="doCheckState">If set to <c>true</c> do check state.</param>
		private void UpdateNodes (NodeActionType action, bool expandChildren, bool doCheckState)
		{
			UpdateNodes (this, action, expandChildren, doCheckState, null);
		}


		/// <summary>
		/// Recursively traverses and updates all TreeViewItem's contained in the Node.Items collection.
		/// </summary>
		/// <param name="itemNode">TreeViewItem to check items for.</param>
		/// <param name="action">Action.</param>
		/// <param name="expandChildren">If set to <c>true</c> expand children.</param>
		/// <param name="doCheckState">If set to <c>true</c> do check state.</param>
		private void UpdateNodes (WPFTreeViewItem itemNode, NodeActionType action, bool expandChildren, bool doCheckState)
		{
			UpdateNodes (itemNode, action, expandChildren, doCheckState, null);
		}

		/// <summary>
		/// Updates the nodes.
		/// </summary>
		/// <param name="itemNode">Item node.</param>
		/// <param name="action">Action.</param>
		/// <param name="expandChildren">If set to <c>true</c> expand children.</param>
		/// <param name="doCheckState">If set to <c>true</c> do check state.</param>
		/// <param name="ignoreMatchingSuffix">Ignore matching suffix.</param>
		private void UpdateNodes(WPFTreeViewItem itemNode, NodeActionType action, bool expandChildren, bool doCheckState, string ignoreMatchingSuffix)
		{
			// Leaves also go through ControlLeafNodeChanged so their changed-value marker is
			// refreshed when doCheckState is set.
			if (action == NodeActionType.SELECTALL || action == NodeActionType.SELECTNONE)
			{
				if (action == NodeActionType.SELECTALL)
				{
					itemNode.CBox.IsChecked = true;
					UpdateNodeVisibility (itemNode, VisibleStatusType.FULL, false);
				}
				else if (action == NodeActionType.SELECTNONE)
				{
					itemNode.CBox.IsChecked = false;
					UpdateNodeVisibility (itemNode, VisibleStatusType.EMPTY, false);
				}


				if (itemNode.IsLeafNode)
				{				
					ControlLeafNodeChanged (itemNode, (action == NodeActionType.SELECTALL), doCheckState);
				}
			}
			else if (action == NodeActionType.EXPAND)
			{
				itemNode.IsExpanded = true;
			}
			else if (action == NodeActionType.COLLAPSE)
			{
				itemNode.IsExpanded = false;
			}



			if (expandChildren)
			{
				// Cast throws if Items holds anything that is not a WPFTreeViewItem.
				foreach (WPFTreeViewItem childItem in itemNode.Items)
				{
					// A child whose text ends with the suffix is skipped together with its whole
					// subtree. The starting node is never filtered. A null or empty suffix
					// disables filtering. EndsWith here uses the current culture.
					if (	String.IsNullOrEmpty (ignoreMatchingSuffix) || 
						(!String.IsNullOrEmpty (ignoreMatchingSuffix) &&
						!childItem.NodeTxtBlockText.EndsWith (ignoreMatchingSuffix)))
					{
						UpdateNodes (childItem, action, expandChildren, doCheckState, ignoreMatchingSuffix);
					}
				}
			}
		}

		/// <summary>
		/// Shows the node visibility.
		/// </summary>
		/// <param name="bStateChecked">If set to <c>true</c> b state checked.</param>
		public void ShowNodeVisibility(bool bStateChecked)
		{
			if(bStateChecked)
			{
				UpdateNodeVisibility (VisibleStatusType.FULL, false);
			}
			else
			{
				UpdateNodeVisibility (VisibleStatusType.EMPTY, false);
			}
		}

		/// <summary>
		/// Hides the node visibility.
		/// </summary>
		/// <param name="bUpdateChildren">If set to <c>true</c> b update children.</param>
		public void HideNodeVisibility(bool bUpdateChildren)
		{
			UpdateNodeVisibility (VisibleStatusType.HIDDEN, bUpdateChildren);
		}

		/// <summary>
		/// Updates the node visibility.
		/// </summary>
		/// <param name="actionType">Action type.</param>
		/// <param name="applyOnTreeBranch">If set to <c>true</c> apply on tree branch.</param>
		private void UpdateNodeVisibility(VisibleStatusType actionType, bool applyOnTreeBranch)
		{
			UpdateNodeVisibility (this, actionType, applyOnTreeBranch);
		}

		/// <summary>
		/// Updates the node visibility.
		/// </summary>
		/// <param name="itemNode">Item node.</param>
		/// <param name="actionType">Action type.</param>
		/// <param name="applyOnTreeBranch">If set to <c>true</c> apply on tree branch.</param>
		private void UpdateNodeVisibility(WPFTreeViewItem itemNode, VisibleStatusType actionType, bool applyOnTreeBranch)
		{	
			// HIDDEN hides the canvas as a whole and leaves its three children's visibility as it
			// was.
			if (actionType == VisibleStatusType.HIDDEN)
			{
				itemNode.ItemCanvas.Visibility = Visibility.Hidden;
				itemNode.PartialStatus = false;
			}
			else
			{
				itemNode.ItemCanvas.Visibility = Visibility.Visible;

				if (actionType == VisibleStatusType.FULL)
				{
					itemNode.ItemCanvas.Children [0].Visibility = Visibility.Visible;
					itemNode.ItemCanvas.Children [1].Visibility = Visibility.Hidden;
					itemNode.ItemCanvas.Children [2].Visibility = Visibility.Hidden;
					itemNode.PartialStatus = false;
				}
				else if (actionType == VisibleStatusType.EMPTY)
				{
					itemNode.ItemCanvas.Children [0].Visibility = Visibility.Hidden;
					itemNode.ItemCanvas.Children [1].Visibility = Visibility.Visible;
					itemNode.ItemCanvas.Children [2].Visibility = Visibility.Hidden;
					itemNode.PartialStatus = false;
				}
				else if (actionType == VisibleStatusType.PARTIAL)
				{
					// PARTIAL keeps the ON rectangle visible and overlays the triangle.
					itemNode.ItemCanvas.Children [0].Visibility = Visibility.Visible;
					itemNode.ItemCanvas.Children [1].Visibility = Visibility.Hidden;
					itemNode.ItemCanvas.Children [2].Visibility = Visibility.Visible;
					itemNode.PartialStatus = true;
				}	
			}

			// Recursion covers the whole branch when applyOnTreeBranch is true.
			if (applyOnTreeBranch == true && itemNode.Items.Count > 0)
			{
				foreach (WPFTreeViewItem childItem in itemNode.Items)
				{
					UpdateNodeVisibility (childItem, actionType, true);	
				}
			}	
		}

		public StackPanel	 	StackPanel		{get { return _sPanel; }}
		public CheckBox 		CBox 			{get { return _cBox; }}
		public Canvas 			ItemCanvas 		{get { return _itemCanvas; }}
		public TextBlock 		NodeTxtBlock 	{get { return _nodeTxtBlock; }}

		// get simple access to added text block in itemNode 
		public string NodeTxtBlockText
		{
			get { return _nodeTxtBlock.Text; }
		}

		public WPFTreeViewItem ParentItem
		{
			get
			{ 
				if (_parentItemSet == false)
				{
					return null;
				}

				return _parentItem; 
			}
		}

		public bool IsLeafNode
		{
			get { return _isLeafNode; } 
			set
			{
				if (_isLeafNode != value)
				{
					_isLeafNode = value;
				}
			}
		}

		public bool ParentItemSet { get { return _parentItemSet; } }

		public bool IsNewState
		{
			get
			{
				// Compares bool with bool?, so an indeterminate (null) checkbox always counts as
				// changed.
				return (_initialCheckBoxState != _cBox.IsChecked);
			}
		}

		/// <summary>
		/// Updates the changed value visual.
		/// </summary>
		/// <param name="bVisible">If set to <c>true</c> b visible.</param>
		public void UpdateChangedValueVisual(bool bVisible)
		{
			if (bVisible)
			{
				_changedValueVisual.Visibility = Visibility.Visible;
			}
			else
			{
				_changedValueVisual.Visibility = Visibility.Hidden;
			}
		}

		public bool PartialStatus
		{
			get
			{
				return _partialStatusSet;
			}

			set
			{
				_partialStatusSet = value;
			}
		}
			
		/// <summary>
		/// getter-only to access member variable
		/// </summary>
		public int UniqueID
		{
			get
			{
				return _uid;
			}
		}

		/// <summary>
		/// Creates a WPF Rectangle object.
		/// </summary>
		/// <returns>The WPF rectangle.</returns>
		/// <param name="name">Name.</param>
		/// <param name="visible">If set to <c>true</c> visible.</param>
		/// <param name="style">Style.</param>
		private Rectangle NewWPFRectangle(string name, bool visible, string style)
		{
			Rectangle r = new Rectangle ();
			r.Name = name;

			if (visible)
			{
				r.Visibility = Visibility.Visible;
			}
			else
			{
				r.Visibility = Visibility.Hidden;
			}

			if (style != null)
			{
				r.Style = _userControl.FindResource (style) as Style;
			}

			return r;
		}

		/// <summary>
		/// Creates a WPF Polygon object.
		/// </summary>
		/// <returns>The WPF polygon.</returns>
		/// <param name="name">Name.</param>
		/// <param name="visible">If set to <c>true</c> visible.</param>
		private Polygon NewPartialSquare(string name, bool visible)
		{
			Polygon p = new Polygon ();
			var bc = new BrushConverter();
			p.Fill = (Brush)bc.ConvertFromString("#FFCACCCA");

			// Triangle covering the lower-right half of the square: with size 11, the points are
			// (11,11), (0,11) and (11,0).
			p.Points = new PointCollection { new Point (_treeSize, _treeSize),  new Point (0, _treeSize), new Point (_treeSize, 0) };


			return p;
		}

		/// <summary>
		/// Sets the node style.
		/// </summary>
		/// <param name="style">Style.</param>
		public void SetNodeStyle(string style)
		{
			if (!String.IsNullOrEmpty (style))
			{
				_nodeTxtBlock.Style = _userControl.TryFindResource (style) as Style;				
			}
		}

		public void SetTxtBlockText(string text)
		{
			// Null or empty text is ignored, so this cannot clear the text.
			if (!String.IsNullOrEmpty (text))
			{
				_nodeTxtBlock.Text = text;			
			}
		}

		public void SetNodeAsUpdated(string style, string suffix)
		{
			// The marker turns green only if it is currently shown. A hidden marker keeps its
			// colour.
			if(_changedValueVisual.Visibility == Visibility.Visible)
			{
				_changedValueVisual.Fill = Brushes.Green;
			}

			SetNodeStyle (style);

			if (!String.IsNullOrEmpty (suffix))
			{
				// Appended on every call, so repeated calls stack the suffix.
				_nodeTxtBlock.Text = _nodeTxtBlock.Text + suffix;	
			}
		}
	}
}
