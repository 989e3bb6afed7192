/*
 * A progress dialog that synchronizes subscriptions one after another, driven by a WinForms timer.
 * A constructor fills syncNodes with either one node or every syncable subscription found
 * depth-first under a collection. Shown starts the timer, and each tick syncs the next node with
 * SyncNode and then restarts it. The tick that finds the list exhausted or cancelled closes the
 * form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace BlogExpress
{
	/// <summary>
	/// Synchronizes one subscription, or every subscription that can sync under a set of nodes,
	/// one feed at a time, from the moment it is shown; it closes itself at the end.
	/// </summary>
	public class SyncForm : System.Windows.Forms.Form
	{
		private mainForm mf;
		/// <summary>
		/// The nodes to sync, in tree order; syncIndex points at the next one.
		/// </summary>
		private ArrayList syncNodes = new ArrayList();
		private int syncIndex = 0;
		private bool cancelled = false;
		// Set when every feed was gone through and the options ask for the pop-up.
		public bool syncDone = false;

		private System.Windows.Forms.Label lblFeed;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.ProgressBar pBar;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Timer syncTimer;
		private System.ComponentModel.IContainer components;

		public SyncForm(TreeNode node, mainForm mf)
		{
			InitializeComponent();
			this.mf = mf;
			this.syncNodes.Add(node);
			this.pBar.Maximum = 1;
			this.Text = "Synchronizing " + ((BlogView) node.Tag).Content.title;
		}

		public SyncForm(TreeNode selected, TreeNodeCollection nodes, mainForm mf, int count)
		{
			InitializeComponent();
			this.mf = mf;
			this.AddSyncNodes(nodes);
			// count comes from the caller and may differ from syncNodes.Count; the tick clamps the
			// bar value to it.
			this.pBar.Maximum = count;
			this.Text = "Synchronizing " + ((BlogView) selected.Tag).Content.title;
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
			this.components = new System.ComponentModel.Container();
			this.lblFeed = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.pBar = new System.Windows.Forms.ProgressBar();
			this.btnCancel = new System.Windows.Forms.Button();
			this.syncTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// lblFeed
			// 
			this.lblFeed.Location = new System.Drawing.Point(8, 12);
			this.lblFeed.Name = "lblFeed";
			this.lblFeed.Size = new System.Drawing.Size(368, 16);
			this.lblFeed.TabIndex = 0;
			this.lblFeed.Text = "Starting...";
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(8, 32);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(368, 16);
			this.lblStatus.TabIndex = 1;
			// 
			// pBar
			// 
			this.pBar.Location = new System.Drawing.Point(8, 56);
			this.pBar.Name = "pBar";
			this.pBar.Size = new System.Drawing.Size(368, 16);
			this.pBar.Step = 1;
			this.pBar.TabIndex = 2;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(301, 84);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// syncTimer
			// 
			this.syncTimer.Interval = 100;
			this.syncTimer.Tick += new System.EventHandler(this.syncTimer_Tick);
			// 
			// SyncForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(384, 116);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.pBar);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.lblFeed);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SyncForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Synchronizing";
			this.Shown += new System.EventHandler(this.SyncForm_Shown);
			this.ResumeLayout(false);
		}
		#endregion

		private void AddSyncNodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode child in nodes)
			{
				NodeContent nc = ((BlogView) child.Tag).Content;
				// Recursion reaches every descendant, so a syncable subscription nested at any
				// depth is found; other nodes are only walked through.
				if (nc.NodeType == NodeTypes.Subscription && nc.CanSync)
					this.syncNodes.Add(child);
				this.AddSyncNodes(child.Nodes);
			}
		}

		/// <summary>
		/// Stops the sync after the feed it is on.
		/// </summary>
		public void CancelAction()
		{
			this.cancelled = true;
			this.lblFeed.Text = "Cancelling...";
		}

		/// <summary>
		/// Cancel has no DialogResult and is the form's CancelButton, so Escape also lands here and
		/// only raises the flag.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.CancelAction();
		}

		private void SyncForm_Shown(object sender, System.EventArgs e)
		{
			this.syncTimer.Start();
		}

		// One feed a tick, so that Cancel is heard between two feeds.
		private void syncTimer_Tick(object sender, System.EventArgs e)
		{
			// Stopping first makes the 100 ms gap count from the end of each feed.
			this.syncTimer.Stop();
			if (this.cancelled || this.syncIndex >= this.syncNodes.Count)
			{
				this.syncDone = !this.cancelled && this.mf.optionRecord.Notify;
				this.Close();
				return;
			}
			// The post-increment makes syncIndex 1-based while SyncNode runs, so the first of five
			// feeds shows (1/5).
			this.SyncNode((TreeNode) this.syncNodes[this.syncIndex++]);
			// Example: with Maximum 3 and five nodes, the bar goes 1, 2, 3, 3, 3.
			this.pBar.Value = Math.Min(this.syncIndex, this.pBar.Maximum);
			this.syncTimer.Start();
		}

		private void SyncNode(TreeNode node)
		{
			BlogView bv = (BlogView) node.Tag;
			string errMsg = "";
			this.lblFeed.Text = "Synchronizing " + bv.Content.title + " (" + this.syncIndex + "/" + this.syncNodes.Count + ")";
			this.lblStatus.Text = "";
			this.Refresh();
			try
			{
				DateTime lastSyncDate = bv.Content.lastSyncDate;
				WebFetch theFetch = new WebFetch(new Uri(bv.Content.FeedAddr), this.lblStatus, this.mf.optionRecord.ProxyUri(), ref lastSyncDate);
				// An unchanged feed returns quietly, with no update and no error box.
				if (theFetch.errMsg == "NOT MODIFIED")
					return;
				// Where nothing came, WebFetch tells why, as New Subscription's Check shows it.
				errMsg = theFetch.errMsg;
				// Empty text skips parsing and leaves errMsg as WebFetch set it.
				ArrayList feedArray = theFetch.Text == "" ? null : XmlFormatter.Rss2Array(theFetch.Text, ref errMsg);
				if (feedArray != null)
				{
					// The view gets the date that WebFetch left in lastSyncDate.
					bv.UpdateContent(feedArray, lastSyncDate);
					return;
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			// Reached on every failure: empty text, a null parse result, or an exception.
			new TimeMsgBox(this, "Cannot synchronize '" + bv.Content.title + "'. " + errMsg, "Synchronization Error", 5);
		}
	}
}
