/*
 * The Check button drives this dialog. btnCheck_Click runs WebFetch and XmlFormatter.Rss2Info, and
 * only on success fills the title, enables OK and moves the Enter key to it. tbURI_TextChanged
 * undoes that on any edit, and the Shown handler presses Check itself when the form opens with an
 * address.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace BlogExpress
{
	/// <summary>
	/// Asks for a feed's address, fetches it and checks that it is RSS or Atom. OK is given only
	/// for a feed that checked; its text and date are then kept in XmlStr and lastModifiedDate.
	/// </summary>
	public class SubscriptionForm : System.Windows.Forms.Form
	{
		private mainForm mf;
		/// <summary>
		/// Null until a check succeeds.
		/// </summary>
		public string XmlStr = null;
		/// <summary>
		/// DateTime.MinValue until a check succeeds; after that, whatever WebFetch left in its ref
		/// argument.
		/// </summary>
		public DateTime lastModifiedDate = DateTime.MinValue;

		private System.Windows.Forms.Label lblURI;
		public System.Windows.Forms.TextBox tbURI;
		private System.Windows.Forms.Button btnCheck;
		private System.Windows.Forms.Label lblTitleCaption;
		public System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		public SubscriptionForm(string URI, mainForm mf)
		{
			InitializeComponent();
			this.mf = mf;
			this.tbURI.Text = URI;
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
			this.lblURI = new System.Windows.Forms.Label();
			this.tbURI = new System.Windows.Forms.TextBox();
			this.btnCheck = new System.Windows.Forms.Button();
			this.lblTitleCaption = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblURI
			// 
			this.lblURI.Location = new System.Drawing.Point(8, 12);
			this.lblURI.Name = "lblURI";
			this.lblURI.Size = new System.Drawing.Size(360, 16);
			this.lblURI.TabIndex = 0;
			this.lblURI.Text = "Address of the RSS or Atom feed:";
			// 
			// tbURI
			// 
			this.tbURI.Location = new System.Drawing.Point(8, 32);
			this.tbURI.Name = "tbURI";
			this.tbURI.Size = new System.Drawing.Size(336, 20);
			this.tbURI.TabIndex = 1;
			this.tbURI.TextChanged += new System.EventHandler(this.tbURI_TextChanged);
			// 
			// btnCheck
			// 
			this.btnCheck.Location = new System.Drawing.Point(352, 31);
			this.btnCheck.Name = "btnCheck";
			this.btnCheck.TabIndex = 2;
			this.btnCheck.Text = "Check";
			this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
			// 
			// lblTitleCaption
			// 
			this.lblTitleCaption.Location = new System.Drawing.Point(8, 64);
			this.lblTitleCaption.Name = "lblTitleCaption";
			this.lblTitleCaption.Size = new System.Drawing.Size(40, 16);
			this.lblTitleCaption.TabIndex = 3;
			this.lblTitleCaption.Text = "Title:";
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(48, 64);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(376, 16);
			this.lblTitle.TabIndex = 4;
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(8, 88);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(416, 16);
			this.lblStatus.TabIndex = 5;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(268, 116);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(352, 116);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// SubscriptionForm
			// 
			this.AcceptButton = this.btnCheck;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(434, 148);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblTitleCaption);
			this.Controls.Add(this.btnCheck);
			this.Controls.Add(this.tbURI);
			this.Controls.Add(this.lblURI);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SubscriptionForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New Subscription";
			this.Shown += new System.EventHandler(this.SubscriptionForm_Shown);
			this.ResumeLayout(false);
		}
		#endregion

		private void SubscriptionForm_Shown(object sender, System.EventArgs e)
		{
			// A dropped or passed address is checked at once.
			if (this.tbURI.Text != "")
				this.btnCheck.PerformClick();
		}

		private void tbURI_TextChanged(object sender, System.EventArgs e)
		{
			// Any edit makes the last check stale, so OK is disabled and Enter goes back to Check.
			this.btnOK.Enabled = false;
			this.AcceptButton = this.btnCheck;
			this.lblTitle.Text = "";
		}

		private void btnCheck_Click(object sender, System.EventArgs e)
		{
			string errMsg = "";
			// An address of only whitespace counts as empty.
			if (this.tbURI.Text.Trim() == "")
			{
				MessageBox.Show(this, "Please enter the address of an RSS or Atom feed.", "No Address", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			this.Cursor = Cursors.WaitCursor;
			this.lblStatus.Text = "";
			// Passed by ref starting at MinValue; the value WebFetch leaves in it is kept only if
			// the text then parses as a feed.
			DateTime checkDate = DateTime.MinValue;
			WebFetch theFetch = null;
			// An address the Uri constructor rejects throws here. The catch leaves theFetch null,
			// which leads to the error box below.
			try
			{
				theFetch = new WebFetch(new Uri(this.tbURI.Text.Trim()), this.lblStatus, this.mf.optionRecord.ProxyUri(), ref checkDate);
				errMsg = theFetch.errMsg;
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			// Restored on both the success path and the exception path, before any message box
			// appears.
			this.Cursor = Cursors.Default;
			if (theFetch == null || theFetch.Text == "")
			{
				MessageBox.Show(this, "Cannot read '" + this.tbURI.Text + "'. " + errMsg, "Error Reading", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			ArrayList feedInfo = XmlFormatter.Rss2Info(theFetch.Text, ref errMsg);
			// A null result means the text did not parse; errMsg, passed by ref, is appended to
			// the message.
			if (feedInfo == null)
			{
				MessageBox.Show(this, "'" + this.tbURI.Text + "' is not an RSS or Atom feed. " + errMsg, "Not a Feed", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			this.XmlStr = theFetch.Text;
			this.lastModifiedDate = checkDate;
			// The first element of the feed information is shown as the title.
			this.lblTitle.Text = (string) feedInfo[0];
			this.btnOK.Enabled = true;
			// From here on, Enter accepts the checked feed.
			this.AcceptButton = this.btnOK;
		}
	}
}
