using System;
using System.Windows;
using System.Windows.Controls;

using sytazo.tools.logger;
using sytazo.common;

namespace sytazo.tools.gui
{
	/// <summary>
	/// Dedicated WPF TreeView Item, for which the Tag object is of type TreeItemTagObject_VisibleRelations
	/// </summary>
	public class WPFTreeViewItem_VisibleRelations : WPFTreeViewItem
	{
		/// <summary>
		/// Custom Constructor.
		/// </summary>

		/// <param name="userControl">The user control in which this is instantiated</param>
		/// <param name="parentItem">Parent item.</param>
		/// <param name="nodeTag">Is of type Treeitem Tag Object</param>
		public WPFTreeViewItem_VisibleRelations (UserControl userControl, WPFTreeViewItem parentItem, TreeItemTagObject_VisibleRelations nodeTag)
			: base(userControl, parentItem)
		{
			// PopulateNode casts Tag back to TreeItemTagObject_VisibleRelations, so Tag must keep
			// that type.
			this.Tag = nodeTag;
		}

		public WPFTreeViewItem_VisibleRelations (UserControl userControl,  TreeItemTagObject_VisibleRelations nodeTag)
			: base (userControl)
		{		
			this.Tag = nodeTag;
		}


		/// <summary>
		/// Populates the specified node.
		/// </summary>
		/// <param name="styleResource">Treeview style resource string.</param>
		/// <param name="nodeUID">Unique UID based on item hierarchy.</param>
		/// <param name="nodeText">Node text.</param>
		/// <param name="treeLevel">Tree level.</param>
		/// <param name="isChecked">If set to <c>true</c> is checked.</param>
		public void PopulateNode(string styleResource, 	string nodeUID, string nodeText, int treeLevel, bool isChecked)
		{
			string strEltTxtBlockStyle = "";

			// A Tag of another type throws InvalidCastException. A null Tag leads to a
			// NullReferenceException at Level.
			TreeItemTagObject_VisibleRelations nodeObject = (TreeItemTagObject_VisibleRelations)this.Tag;


			// Level 0 or above 4 leaves the style empty, and the base PopulateNode then skips the
			// text style lookup.
			if (nodeObject.Level > 0)
			{
				if (nodeObject.Level == 1)	// Element Type Items
				{
					strEltTxtBlockStyle = "TYPE_TreeItem";
				}
				else if (nodeObject.Level == 2) // Element Stereotype Items
				{
					strEltTxtBlockStyle = "STEREOTYPE_TreeItem";
				}
				else if (nodeObject.Level == 3) // Element Items
				{
					strEltTxtBlockStyle = "ELT_TreeItem";
				}
				else if (nodeObject.Level == 4) // Relation Items
				{
					strEltTxtBlockStyle = "REL_TreeItem";
				}
			} 

			// -1 marks an item not loaded from the database, so UniqueID stays -1.
			this.PopulateNode (nodeObject.ItemNodeName, styleResource, strEltTxtBlockStyle, nodeUID, -1, nodeText, treeLevel, isChecked);
		}
	}
}
