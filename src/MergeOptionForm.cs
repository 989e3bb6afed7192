/*
 * A dialog that turns two radio-button groups into a duplicate-check mode and a category-placement
 * mode. The public fields start at the same choices the designer pre-checks. btnOK_Click
 * overwrites them only when OK is pressed, so after Cancel they still hold those defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BlogExpress
{
	/// <summary>
	/// Asks how an OPML file is merged: which feeds count as already there, and where the new
	/// ones go.
	/// </summary>
	public class MergeOptionForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Public so the chosen values can be read once the dialog has closed.
		/// </summary>
		public MergeDupCheckOptions dupCheck = MergeDupCheckOptions.Check;
		public MergeCreateOptions createOption = MergeCreateOptions.AsIn;

		private System.Windows.Forms.GroupBox gbDupCheck;
		private System.Windows.Forms.RadioButton rbCheck;
		private System.Windows.Forms.RadioButton rbCheckAll;
		private System.Windows.Forms.RadioButton rbNotCheck;
		private System.Windows.Forms.GroupBox gbCreate;
		private System.Windows.Forms.RadioButton rbAsIn;
		private System.Windows.Forms.RadioButton rbHere;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		public MergeOptionForm()
		{
			InitializeComponent();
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
			this.gbDupCheck = new System.Windows.Forms.GroupBox();
			this.rbCheck = new System.Windows.Forms.RadioButton();
			this.rbCheckAll = new System.Windows.Forms.RadioButton();
			this.rbNotCheck = new System.Windows.Forms.RadioButton();
			this.gbCreate = new System.Windows.Forms.GroupBox();
			this.rbAsIn = new System.Windows.Forms.RadioButton();
			this.rbHere = new System.Windows.Forms.RadioButton();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.gbDupCheck.SuspendLayout();
			this.gbCreate.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbDupCheck
			// 
			this.gbDupCheck.Controls.Add(this.rbNotCheck);
			this.gbDupCheck.Controls.Add(this.rbCheckAll);
			this.gbDupCheck.Controls.Add(this.rbCheck);
			this.gbDupCheck.Location = new System.Drawing.Point(8, 8);
			this.gbDupCheck.Name = "gbDupCheck";
			this.gbDupCheck.Size = new System.Drawing.Size(352, 96);
			this.gbDupCheck.TabIndex = 0;
			this.gbDupCheck.TabStop = false;
			this.gbDupCheck.Text = "Feeds already subscribed";
			// 
			// rbCheck
			// 
			this.rbCheck.Checked = true;
			this.rbCheck.Location = new System.Drawing.Point(12, 20);
			this.rbCheck.Name = "rbCheck";
			this.rbCheck.Size = new System.Drawing.Size(332, 20);
			this.rbCheck.TabIndex = 0;
			this.rbCheck.Text = "Skip a feed that the target category already has";
			// 
			// rbCheckAll
			// 
			this.rbCheckAll.Location = new System.Drawing.Point(12, 44);
			this.rbCheckAll.Name = "rbCheckAll";
			this.rbCheckAll.Size = new System.Drawing.Size(332, 20);
			this.rbCheckAll.TabIndex = 1;
			this.rbCheckAll.Text = "Skip a feed that any category already has";
			// 
			// rbNotCheck
			// 
			this.rbNotCheck.Location = new System.Drawing.Point(12, 68);
			this.rbNotCheck.Name = "rbNotCheck";
			this.rbNotCheck.Size = new System.Drawing.Size(332, 20);
			this.rbNotCheck.TabIndex = 2;
			this.rbNotCheck.Text = "Add every feed";
			// 
			// gbCreate
			// 
			this.gbCreate.Controls.Add(this.rbHere);
			this.gbCreate.Controls.Add(this.rbAsIn);
			this.gbCreate.Location = new System.Drawing.Point(8, 112);
			this.gbCreate.Name = "gbCreate";
			this.gbCreate.Size = new System.Drawing.Size(352, 72);
			this.gbCreate.TabIndex = 1;
			this.gbCreate.TabStop = false;
			this.gbCreate.Text = "Categories";
			// 
			// rbAsIn
			// 
			this.rbAsIn.Checked = true;
			this.rbAsIn.Location = new System.Drawing.Point(12, 20);
			this.rbAsIn.Name = "rbAsIn";
			this.rbAsIn.Size = new System.Drawing.Size(332, 20);
			this.rbAsIn.TabIndex = 0;
			this.rbAsIn.Text = "Keep the categories of the file";
			// 
			// rbHere
			// 
			this.rbHere.Location = new System.Drawing.Point(12, 44);
			this.rbHere.Name = "rbHere";
			this.rbHere.Size = new System.Drawing.Size(332, 20);
			this.rbHere.TabIndex = 1;
			this.rbHere.Text = "Put every feed into the target category";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(204, 196);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(285, 196);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// MergeOptionForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(368, 228);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.gbCreate);
			this.Controls.Add(this.gbDupCheck);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MergeOptionForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Merge Options";
			this.gbDupCheck.ResumeLayout(false);
			this.gbCreate.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The radio buttons in one group box are exclusive, so the final else means rbCheck
			// was the one selected.
			if (this.rbCheckAll.Checked)
				this.dupCheck = MergeDupCheckOptions.CheckAll;
			else if (this.rbNotCheck.Checked)
				this.dupCheck = MergeDupCheckOptions.NotCheck;
			else
				this.dupCheck = MergeDupCheckOptions.Check;
			// Any choice other than rbHere keeps the file's categories.
			this.createOption = this.rbHere.Checked ? MergeCreateOptions.Here : MergeCreateOptions.AsIn;
		}
	}
}
