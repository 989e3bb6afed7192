/*
 * Merges a parsed OPML outline list into a tree node collection, showing progress, then saves and
 * closes. The constructor counts the feed entries to size the progress bar. The Shown handler
 * repaints, walks the outlines recursively with Merge, calls the main form's SerializeData and
 * closes. Merge uses FindCategory to reuse or create category nodes, and HasFeed to skip feeds
 * that are already present. Every new node is added to the tree at once, so a feed added earlier
 * in the same merge counts as present for later ones whenever the rule searches that collection.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace BlogExpress
{
	/// <summary>
	/// Takes the outlines that XmlFormatter.Opml2Array read into the tree under targetNodes, from
	/// the moment it is shown; then the tree is saved and the form closes itself.
	/// </summary>
	public class MergeOPMLForm : System.Windows.Forms.Form
	{
		private mainForm mf;
		/// <summary>
		/// A mixed list of OpmlOutlineContent feeds and OpmlOutlineCategory groups; a category's
		/// children sit in its al list, which may be null.
		/// </summary>
		private ArrayList outlines;
		private TreeNodeCollection targetNodes;
		private MergeDupCheckOptions dupCheck;
		private MergeCreateOptions createOption;

		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.ProgressBar pBar;
		private System.ComponentModel.Container components = null;

		public MergeOPMLForm(mainForm mf, ArrayList outlines, TreeNodeCollection targetNodes, MergeDupCheckOptions dupCheck, MergeCreateOptions createOption)
		{
			InitializeComponent();
			this.mf = mf;
			this.outlines = outlines;
			this.targetNodes = targetNodes;
			this.dupCheck = dupCheck;
			this.createOption = createOption;
			// The bar steps once per feed, skipped duplicates included, so it ends full;
			// categories add nothing to the count.
			this.pBar.Maximum = CountFeeds(outlines);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblStatus = new System.Windows.Forms.Label();
			this.pBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(8, 12);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(368, 16);
			this.lblStatus.TabIndex = 0;
			this.lblStatus.Text = "Merging...";
			// 
			// pBar
			// 
			this.pBar.Location = new System.Drawing.Point(8, 36);
			this.pBar.Name = "pBar";
			this.pBar.Size = new System.Drawing.Size(368, 16);
			this.pBar.Step = 1;
			this.pBar.TabIndex = 1;
			// 
			// MergeOPMLForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(384, 64);
			this.ControlBox = false;
			this.Controls.Add(this.pBar);
			this.Controls.Add(this.lblStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "MergeOPMLForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Merging OPML";
			this.Shown += new System.EventHandler(this.MergeOPMLForm_Shown);
			this.ResumeLayout(false);
		}
		#endregion

		private static int CountFeeds(ArrayList outlines)
		{
			int count = 0;
			foreach (object outline in outlines)
			{
				// Any entry that is not a feed is cast to a category, and a category whose al is
				// null adds 0. Example: two feeds plus a category holding three feeds gives 5.
				if (outline is OpmlOutlineContent)
					count++;
				else if (((OpmlOutlineCategory) outline).al != null)
					count += CountFeeds(((OpmlOutlineCategory) outline).al);
			}
			return count;
		}

		private void MergeOPMLForm_Shown(object sender, System.EventArgs e)
		{
			// Paints the dialog before Merge, which runs on the UI thread and blocks it until
			// done.
			this.Refresh();
			this.Merge(this.outlines, this.targetNodes);
			this.mf.SerializeData();
			this.Close();
		}

		private void Merge(ArrayList outlines, TreeNodeCollection nodes)
		{
			foreach (object outline in outlines)
			{
				if (outline is OpmlOutlineCategory)
				{
					OpmlOutlineCategory category = (OpmlOutlineCategory) outline;
					TreeNodeCollection categoryNodes = nodes;
					// With Here, the category level is dropped and its feeds land in the current
					// collection. With AsIn, a same-named category is reused or created, even when
					// its al is null.
					if (this.createOption == MergeCreateOptions.AsIn)
						categoryNodes = this.FindCategory(nodes, category.text).Nodes;
					if (category.al != null)
						this.Merge(category.al, categoryNodes);
				}
				else
				{
					OpmlOutlineContent content = (OpmlOutlineContent) outline;
					this.lblStatus.Text = "Merging " + content.text + "...";
					this.pBar.PerformStep();
					// Only the label is refreshed here, since the loop gives the form no chance to
					// repaint between feeds.
					this.lblStatus.Refresh();
					if (!this.HasFeed(this.dupCheck == MergeDupCheckOptions.CheckAll ? this.mf.mainTreeView.Nodes : nodes, content.xmlUrl))
					{
						TreeNode tn = new TreeNode(content.text, 4, 5);
						this.mf.m_DelegateNodesAdd(nodes, tn);
						tn.Tag = new BlogView(NodeTypes.Subscription, content.xmlUrl, content.text, content.htmlUrl, content.description,
							"", "", "", "", "", tn, new ArrayList(), null, true, DateTime.MinValue);
					}
				}
			}
		}

		// A category of that name among nodes, or a new one.
		private TreeNode FindCategory(TreeNodeCollection nodes, string text)
		{
			foreach (TreeNode child in nodes)
			{
				// The first match by exact, case-sensitive text wins; a feed node with the same
				// name is passed over.
				if (((BlogView) child.Tag).Content.NodeType == NodeTypes.Category && child.Text == text)
					return child;
			}
			TreeNode tn = new TreeNode(text, 2, 3);
			this.mf.m_DelegateNodesAdd(nodes, tn);
			tn.Tag = new BlogView(NodeTypes.Category, text, "", tn);
			return tn;
		}

		// Check looks among the target's own nodes; CheckAll is handed the whole tree.
		private bool HasFeed(TreeNodeCollection nodes, string feedAddr)
		{
			if (this.dupCheck == MergeDupCheckOptions.NotCheck)
				return false;
			foreach (TreeNode child in nodes)
			{
				// Addresses are compared with ordinal string equality, so a difference in case or
				// a trailing slash counts as a new feed.
				if (((BlogView) child.Tag).Content.FeedAddr == feedAddr)
					return true;
				if (this.dupCheck == MergeDupCheckOptions.CheckAll && this.HasFeed(child.Nodes, feedAddr))
					return true;
			}
			return false;
		}
	}
}
