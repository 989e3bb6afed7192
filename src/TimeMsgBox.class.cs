/*
 * Shows a modal message box with an OK button that closes itself after a countdown in seconds. The
 * constructor fills in the text, starts a one-second timer and calls ShowDialog, so it returns
 * only after the box has been closed by OK or by the timer.
 */
#region namespace
using System;
using System.Drawing;
using System.Windows.Forms;
#endregion

#region namespace BlogExpress
namespace BlogExpress
{
	#region public class TimeMsgBox
	/// <summary>
	/// Display a time limited message box OK  button.
	/// </summary>
	public class TimeMsgBox : System.Windows.Forms.Form
	{
		#region Component Designer Variables
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblTime;
		/// <summary>
		/// waitTimeout is in seconds, as the timer ticks every 1000 ms, and waitCount counts the
		/// ticks so far.
		/// </summary>
		private int waitTimeout;
		private int waitCount = 0;
		private System.Windows.Forms.Timer waitTimer;
		private System.Windows.Forms.Label Msg;
		private System.ComponentModel.IContainer components;
		#endregion

		#region constructor TimeMsgBox
		/// <summary>
		/// Displays a timed message box.
		/// </summary>
		/// 
		/// <param name="owner">parent window</param>
		/// <param name="Msg">msg string</param>
		/// <param name="Title">message box title</param>
		/// <param name="waitTimeout">time to dismiss</param>
		public TimeMsgBox(IWin32Window owner, string Msg, string Title, int waitTimeout)
		{
			InitializeComponent();
			this.Msg.Text = Msg;
			this.Text = Title;
			this.waitTimeout = waitTimeout;
			SetTimeLabel();
			waitTimer.Enabled = true;

			ShowDialog(owner);			//Show form as owned by parent window
		}
		#endregion

		#region destructor Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		#endregion

		#region private method InitializeComponent
		#region Windows Forms Designer generated
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnOK = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lblTime = new System.Windows.Forms.Label();
			this.waitTimer = new System.Windows.Forms.Timer(this.components);
			this.Msg = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(100, 96);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(16, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "This message will be dismissed in:";
			// 
			// lblTime
			// 
			this.lblTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblTime.Location = new System.Drawing.Point(184, 72);
			this.lblTime.Name = "lblTime";
			this.lblTime.Size = new System.Drawing.Size(64, 16);
			this.lblTime.TabIndex = 3;
			// 
			// waitTimer
			// 
			this.waitTimer.Interval = 1000;
			this.waitTimer.Tick += new System.EventHandler(this.waitTimer_Tick);
			// 
			// Msg
			// 
			this.Msg.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.Msg.Location = new System.Drawing.Point(16, 8);
			this.Msg.Name = "Msg";
			this.Msg.Size = new System.Drawing.Size(248, 56);
			this.Msg.TabIndex = 4;
			//
			// TimeMsgBox
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(274, 128);
			this.ControlBox = false;
			this.Controls.Add(this.Msg);
			this.Controls.Add(this.lblTime);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "TimeMsgBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "TimeMsgBox";
			this.ResumeLayout(false);
		}
		#endregion
		#endregion

		#region private method SetTimeLabel
		/// <summary>
		/// Update time label in time message box.
		/// </summary>
		private void SetTimeLabel() 
		{
			// A 5-second box first shows "5 sec." and counts down to "0 sec.".
			int WaitTimeLeft = waitTimeout - waitCount;
			lblTime.Text = WaitTimeLeft.ToString() + " sec.";
		}
		#endregion

		#region event handlers: btnOK_Click, waitTimer_Tick
		/// <summary>
		/// OK button event handler.
		/// </summary>
		///
		/// <remarks>
		/// This one dismsses the form on click.
		/// </remarks>
		///
		/// <param name="sender">button click sender</param>
		/// <param name="e">event argument</param>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			base.Close();
		}

		/// <summary>
		/// Timer for timed message box.
		/// </summary>
		///
		/// <remarks>
		/// On timeout the form is dismissed.
		/// </remarks>
		/// 
		/// <param name="sender">Timer event sender</param>
		/// <param name="e">event argument</param>
		private void waitTimer_Tick(object sender, System.EventArgs e) 
		{
			// The check comes before the increment, so the box closes on the tick after the label
			// reaches 0: with waitTimeout 3 the ticks show 2, 1 and 0, and the fourth tick closes
			// it, about four seconds in. A waitTimeout of 0 or less closes it at the first tick.
			if (waitCount >= waitTimeout) 
			{
				base.Close();
				return;
			}
			waitCount++;
			SetTimeLabel();
			return;
		}
		#endregion
	}
	#endregion
}
#endregion
