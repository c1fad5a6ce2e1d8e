using System.Collections.Generic;
using System.Windows.Forms;
using sytazo.tools.logger;
using sytazo.Properties;

namespace sytazo.tools.gui
{
	/// <summary>
	/// Three state TreeView to be used in ResourcePalette and Visible Relations modeling tool
	/// </summary>
	public class TreeViewThreeStates : TreeViewFixed
	{
		/// <summary>
		/// The order images are added sets their indices: 0 is full, 1 is empty, 2 is half.
		/// UpdateNodeRendering relies on those numbers.
		/// </summary>
		private ImageList _imgTreeList;
		/// <summary>
		/// Load managed resources
		/// </summary>
		public TreeViewThreeStates()
		{
			_imgTreeList = new ImageList();
			_imgTreeList.Images.Add("full", Resources.full_square);
			_imgTreeList.Images.Add("empty", Resources.empty_square);
			_imgTreeList.Images.Add("half", Resources.half_square);
			this.ImageList = _imgTreeList;

			this.ImageIndex = 0;
			this.SelectedImageIndex = 0;

			// Setting Checked from code raises AfterCheck with TreeViewAction.Unknown. The handler
			// ignores that case.
			this.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.ThreeStatesAfterCheck);
		}

		/// <summary>
		/// Update the node rendering - call this from parent Pane
		/// </summary>
		public void UpdateNodesRenderingFromRoot(TreeNode rootNode)
		{		
			// Only the subtree under rootNode is re-rendered. Other root nodes keep their images.
			LoggerManager.Instance.DebugWrite ("UpdateNodesRenderingFromRoot <" + rootNode.Text + ">, <" + rootNode.Index + ">");
			UpdateNodeRendering (rootNode, true);
		}

		/// <summary>
		/// Simulate a check all nodes by using a recursive function
		/// </summary>
		public void CheckAllNodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				// The Checked changes made here raise AfterCheck with Action Unknown, so no
				// three-state logic runs. Call UpdateNodesRenderingFromRoot afterwards to refresh
				// the images.
				node.Checked = true;

				CheckChildren (node, true);
			}
		}

		/// <summary>
		/// Simulate an unchecked all nodes by using a recursive function
		/// </summary>
		public void UncheckAllNodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				node.Checked = false;

				CheckChildren (node, false);
			}
		}

		/// <summary>
		/// Check all children under trreenode instance
		/// </summary>
		/// <param name="rootNode">The root node for this recursive call</param>
		/// <param name="isChecked">Boolean value indicating if check or uncheck</param>
		private void CheckChildren(TreeNode rootNode, bool isChecked)
		{
			// Every descendant is set, depth first, with children set before their parent.
			foreach (TreeNode node in rootNode.Nodes)
			{
				CheckChildren(node, isChecked);

				node.Checked = isChecked;
			}
		}

		/// <summary>
		/// Key functionality of TreeViewThreeState - updates the point/parent tree nodes when any changes in selection
		/// </summary>
		/// <param name="n">The node to check/update</param>
		/// <param name="updateChildren">Do we propagate children for updates?</param>
		private void UpdateNodeRendering(TreeNode n, bool updateChildren)
		{		
			// Post-order: descendants are rendered first. Rendering can flip a node's Checked, and
			// the parent's decision below reads those corrected states.
			if (updateChildren && n.Nodes.Count > 0)
			{
				foreach (TreeNode child in n.Nodes)
				{
					UpdateNodeRendering (child, updateChildren);
				}
			}

			if (n.Checked)
			{
				// After this method, a parent's Checked means "at least one descendant is
				// checked". The image tells full, half or empty apart.
				if (n.Nodes.Count != 0) // if this node has children nodes
				{
					if (HasAllChildrenUnChecked (n)) //check if all children are not checked
					{					
						n.Checked = false; // switch the node's state to false										
						n.ImageIndex = 1;  // Image Key set is 'empty' square, ie nothing is selected. For all parents of nodes.

						LoggerManager.Instance.DebugWrite ("node <" + n.Text + "> is CHECKED -> UNCHECKED, CHILDREN > 0 AND ALL UNCHECKED -> imagekey is empty");
					}
					else if (HasAllChildrenChecked (n))
					{
						n.ImageIndex = 0;  //Image key set is 'full' square, ie everything is selected.										
						LoggerManager.Instance.DebugWrite ("node  <" + n.Text + "> is CHECKED, CHILDREN > 0 AND ALL CHECKED -> imagekey is full");
					}
					else
					{
						n.ImageIndex = 2;  //Image key set is 'half' square. Partial rendering.										
						LoggerManager.Instance.DebugWrite ("node  <" + n.Text + "> is CHECKED, CHILDREN > 0 AND NOT ALL CHECKED -> imagekey is half");
					}
				}
				else
				{					
					// Leaves show their state by text colour as well: black when checked, GrayText
					// when unchecked.
					n.ForeColor = System.Drawing.Color.Black;
					n.ImageIndex = 0;  //Image key set is 'full' square, ie everything is selected.

					LoggerManager.Instance.DebugWrite ("node <" + n.Text + "> CHECKED, CHILDREN = 0 -> imagekey is full");
				}
			}
			else
			{
				if (n.Nodes.Count != 0) // if this node has children nodes
				{
					if(HasAllChildrenUnChecked(n)) //check if all children are not checked
					{
						n.ImageIndex = 1;  // Image Key set is 'empty' square, ie nothing is selected. For all parents of nodes.
						LoggerManager.Instance.DebugWrite("node <" + n.Text + "> is UNCHECKED, CHILDREN > 0 AND ALL UNCHECKED -> imagekey is empty");
					}
					else
					{	
						// An unchecked parent with any checked descendant is forced to checked,
						// with a full or half image.
						n.Checked = true; // switch the node's state to true
					
						if (HasAllChildrenChecked (n)) //check if all children are checked
						{							
							n.ImageIndex = 0;  //Image key set is 'full' square, ie everything is selected.
							LoggerManager.Instance.DebugWrite ("node <" + n.Text + "> is UNCHECKED -> CHECKED, CHILDREN > 0 AND ALL CHECKED -> imagekey is full");
						}
						else
						{
							n.ImageIndex = 2;  //Image key set is 'half' square, ie partially selected.
							LoggerManager.Instance.DebugWrite("node <" + n.Text + "> is UNCHECKED -> CHECKED, CHILDREN > 0 AND NOT ALL UNCHECKED -> imagekey is half+++ INVALID CASE??");
						}
					}

				}
				else //otherwise
				{
					n.ForeColor = System.Drawing.SystemColors.GrayText;					
					n.ImageIndex = 1;  // Image Key set is 'empty' square, ie nothing is selected. For leaf nodes only.

					LoggerManager.Instance.DebugWrite("node <" + n.Text + "> is UNCHECKED, CHILDREN = 0 -> imagekey is empty");
				}
			}

			// Kept equal to ImageIndex so the icon does not change when the node becomes selected.
			n.SelectedImageIndex = n.ImageIndex;
		}


		/// <summary>
		/// Helper method used to generate a collection of leaf nodes.
		/// </summary>
		public System.Collections.Generic.List<TreeNode> GetLeafNodes()
		{
			System.Collections.Generic.List<TreeNode> leafNodes = new System.Collections.Generic.List<TreeNode> ();

			// Depth-first across all root nodes. A root with no children counts as a leaf.
			foreach (TreeNode node in this.Nodes)
				FindLeafNodes (leafNodes, node);

			return leafNodes;
		}

		/// <summary>
		/// Recursive search to return all node that are leafs(and there are no more children nodes)
		/// </summary>
		/// <param name="leafNodes">A list/collection to contain all leaf nodes</param>
		/// <param name="currentNode">Usually the root node, or any node that we want to check for leaf children</param>
		private void FindLeafNodes(List<TreeNode> leafNodes, TreeNode currentNode)
		{
			if (currentNode.Nodes.Count == 0)
			{
				leafNodes.Add (currentNode); // add this node is has no more children
			}
			else
			{
				foreach (TreeNode tn in currentNode.Nodes)
				{
					FindLeafNodes (leafNodes, tn); // iterate through children
				}
			}
		}

		/// <summary>
		/// CheckedChildrenNodes()
		/// Helper method
		/// </summary>
		public bool CheckedChildrenNodes(System.Windows.Forms.TreeNode n)
		{
			// Returns true only if n has at least one child and every descendant is checked. A
			// node with no children gives false, unlike HasAllChildrenChecked.
			bool retVal = false; 

			foreach (System.Windows.Forms.TreeNode child in n.Nodes)
			{
				if (child.Checked == false) return false;
				if (child.Nodes.Count == 0) retVal = true;
				else
				{
					retVal = CheckedChildrenNodes(child);
					if (retVal == false) return retVal;
				} 
			}
			return retVal;
		}

		/// <summary>
		/// Key functionality of TreeViewThreeStates - This method is called when users check/uncheck the checkbox next to node text
		/// </summary>
		private void ThreeStatesAfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Only user actions (mouse or keyboard) are handled. The Checked assignments made
			// below raise AfterCheck with Unknown, and skipping those prevents endless re-entry.
			if (e.Action != System.Windows.Forms.TreeViewAction.Unknown)
			{
				System.Windows.Forms.TreeNode tn = e.Node;

				bool bChecked = tn.Checked;

				// Order matters: children are pushed down first, then ancestors are recomputed
				// from the new child states, then the whole tree under the root is re-rendered to
				// repair every image.
				if (tn.Nodes.Count > 0)
				{
					//apply changes to children			
					ChangeChildrenOfCurrentNode(tn, bChecked); 
				}

				//logic for parents
				ChangeParentsOfCurrentNode(tn, bChecked);

				UpdateNodesRenderingFromRoot (FindRootNode(tn));

				// set new selected node to current node clicked
				this.SelectedNode = tn;
			}
		}

		private TreeNode FindRootNode (TreeNode treeNode)
		{
			// A root node returns itself.
			while (treeNode.Parent != null)
			{
				treeNode = treeNode.Parent;
			}

			return treeNode;
		}

		/// <summary>
		/// recursive method to change checkbox setting of children nodes  based on current node check state
		/// </summary>
		/// <param name="currentNode"> child nodes to be checked/unchecked </param>
		/// <param name="isChecked"> parent checkbox state</param>
		private void ChangeChildrenOfCurrentNode(TreeNode currentNode, bool isChecked)
		{
			foreach (TreeNode n in currentNode.Nodes)
			{
				// Each child is rendered with updateChildren false before its own children are
				// changed, so its image can be stale. The full re-render from the root afterwards
				// corrects it.
				ChangeNodeState(n, isChecked);

				ChangeChildrenOfCurrentNode(n, isChecked);                
			}
		}

		/// <summary>
		/// helper to change checkbox setting as well as set expand based on current node decendent check properties
		/// </summary>
		private void ChangeNodeState(TreeNode currentNode, bool isChecked)
		{			
			currentNode.Checked = isChecked;			

			UpdateNodeRendering (currentNode, false);			
		}

		// check state of children nodes - to determine change state of dependent nodes (parents or children)
		/// <summary>
		/// Checks whether all the descendants of the current node are checked
		/// </summary>
		/// <returns><c>true</c>, if all descendant nodes are checked.</returns>
		/// <param name="currentNode">Current node.</param>
		private bool HasAllChildrenChecked(TreeNode currentNode)
		{			
			// Looks at every descendant, not only direct children. A node with no children gives
			// true.
			foreach (TreeNode n in currentNode.Nodes)
			{
				if (n.Checked == false) // n is the child node that has been tested
				{
					return false; // return if ANY children node is NOT CHECKED
				} 

				if ((n.Checked == true && n.Nodes.Count > 0)) // Are there children under this node?
				{ 
					if (HasAllChildrenChecked (n) == false) // if a child node is not checked return FALSE
					{
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Checks whether all the descendants of the current node are unchecked
		/// </summary>
		/// <returns><c>true</c> if all descendant nodes are unchecked; otherwise, <c>false</c>.</returns>
		/// <param name="currentNode">Current node.</param>

		private bool HasAllChildrenUnChecked(TreeNode currentNode)
		{
			// Looks at every descendant. A node with no children gives true.
			foreach (TreeNode n in currentNode.Nodes)
			{
				if (n.Checked == true) // n is the child node that has been tested
				{
					return false; // return if ANY children node is CHECKED
				} 

				if ((n.Checked == false && n.Nodes.Count > 0)) // Are there more children under this node?
				{ 
					if (HasAllChildrenUnChecked (n) == false)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Changes the state of checkboxes of parent nodes - technically it is performed by replacing the images
		/// </summary>
		/// <returns>void</returns>
		/// <param name="currentNode">Current node.</param>
		/// <param name="isChecked">If set to <c>true</c> is checked.</param>

		private void ChangeParentsOfCurrentNode(TreeNode currentNode, bool isChecked)
		{
			// Stops at the root. Each level climbs one parent until Parent is null.
			if (currentNode.Parent == null) return;

			if (isChecked)
			{
				currentNode.Parent.Checked = true;          
			}
			else
			{
				// On uncheck, a parent stays checked while any of its descendants is still
				// checked.
				if (HasAllChildrenUnChecked(currentNode.Parent))
				{
					currentNode.Parent.Checked = false;
				}           
				else
				{
					currentNode.Parent.Checked = true;
				}                
			}

			// isChecked is the clicked node's state, not the parent's computed one. Ancestors are
			// recursed first, so rendering runs from the topmost ancestor down to the direct
			// parent.
			ChangeParentsOfCurrentNode(currentNode.Parent, isChecked);  
			UpdateNodeRendering(currentNode.Parent, false);
		}
	}
}
