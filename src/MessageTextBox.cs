/*
 * A reusable single-line input dialog whose prompt, caption and starting text come from the
 * constructor; the entered text is read from the public textBox.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BlogExpress
{
	/// <summary>
	/// Asks for one line of text, such as a category's name.
	/// </summary>
	public class MessageTextBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblMessage;
		/// <summary>
		/// Public so the typed text can be read after the dialog returns OK.
		/// </summary>
		public System.Windows.Forms.TextBox textBox;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Label goes to the prompt, Title to the window caption, and Text pre-fills the box.
		/// </summary>
		public MessageTextBox(string Label, string Title, string Text)
		{
			InitializeComponent();
			this.lblMessage.Text = Label;
			this.Text = Title;
			this.textBox.Text = Text;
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
		/// <summary>
		/// Enter presses OK and Escape presses Cancel, each closing the dialog with its
		/// DialogResult.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblMessage = new System.Windows.Forms.Label();
			this.textBox = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(8, 12);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(304, 16);
			this.lblMessage.TabIndex = 0;
			// 
			// textBox
			// 
			this.textBox.Location = new System.Drawing.Point(8, 32);
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(304, 20);
			this.textBox.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(156, 64);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(237, 64);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// MessageTextBox
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(320, 96);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.textBox);
			this.Controls.Add(this.lblMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageTextBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
