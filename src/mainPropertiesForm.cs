/*
 * Shows a subscription's title, feed address, site link, description, last sync time and
 * new-of-total item count in a read-only, borderless text box beside matching captions, in a fixed
 * dialog owned by the main form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BlogExpress
{
	/// <summary>
	/// Shows a subscription's values; it is shown modeless, and Close closes it.
	/// </summary>
	public class mainPropertiesForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblCaptions;
		private System.Windows.Forms.TextBox tbValues;
		private System.Windows.Forms.Button btnClose;
		private System.ComponentModel.Container components = null;

		public mainPropertiesForm(BlogView blogView, mainForm mf)
		{
			InitializeComponent();
			NodeContent nc = blogView.Content;
			this.Owner = mf;
			this.Text = "Properties of " + nc.title;
			// Each value takes one line, in the order of the six captions of lblCaptions; a value
			// that itself holds a line break would push the later values below their captions.
			this.tbValues.Lines = new string[] {nc.title, nc.FeedAddr, nc.link, nc.description,
				nc.lastSyncDate.ToString("F"), nc.NewCount + " new of " + nc.ItemList.Count};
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
			this.lblCaptions = new System.Windows.Forms.Label();
			this.tbValues = new System.Windows.Forms.TextBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblCaptions
			// 
			this.lblCaptions.Location = new System.Drawing.Point(8, 11);
			this.lblCaptions.Name = "lblCaptions";
			this.lblCaptions.Size = new System.Drawing.Size(80, 96);
			this.lblCaptions.TabIndex = 0;
			this.lblCaptions.Text = "Title:\nFeed address:\nSite link:\nDescription:\nLast sync:\nItems:";
			// 
			// tbValues
			// 
			this.tbValues.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbValues.Location = new System.Drawing.Point(92, 11);
			this.tbValues.Multiline = true;
			this.tbValues.Name = "tbValues";
			this.tbValues.ReadOnly = true;
			this.tbValues.Size = new System.Drawing.Size(340, 96);
			this.tbValues.TabIndex = 1;
			this.tbValues.WordWrap = false;
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(357, 116);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// mainPropertiesForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(440, 148);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.tbValues);
			this.Controls.Add(this.lblCaptions);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "mainPropertiesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
