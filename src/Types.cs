/*
 * Declares node-kind and merge-option enumerations, plus a delegate signature for adding tree
 * nodes.
 */
using System.Windows.Forms;

namespace BlogExpress{
	public enum NodeTypes{ Root=0, Category=1, Subscription=2 };
	public enum MergeCreateOptions{ AsIn=0, Here=1 };
	public enum MergeDupCheckOptions{ Check=0, CheckAll=1, NotCheck=2 };
	public delegate int DelegateNodesAdd(TreeNodeCollection nodes, TreeNode tn);
}
