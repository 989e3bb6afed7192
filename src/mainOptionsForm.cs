/*
 * An options dialog that copies each field of a ReaderOptionRecord into a control when built, and
 * copies every control back in btnOK_Click. Nothing is written before OK is pressed; the OK
 * button's DialogResult then closes the form. Values are copied one for one, except the sync
 * interval, which is clamped on the way in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BlogExpress
{
	/// <summary>
	/// Edits the options of the reader. OK writes them into the option record; Cancel leaves it.
	/// </summary>
	public class mainOptionsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The record read by the constructor and written by btnOK_Click.
		/// </summary>
		private ReaderOptionRecord optionRecord;

		private System.Windows.Forms.Label lblBEDir;
		private System.Windows.Forms.TextBox tbBEDir;
		private System.Windows.Forms.CheckBox cbAutoSync;
		private System.Windows.Forms.NumericUpDown nudSyncInterval;
		private System.Windows.Forms.Label lblMinutes;
		private System.Windows.Forms.CheckBox cbSyncAtStartUp;
		private System.Windows.Forms.CheckBox cbNotify;
		private System.Windows.Forms.CheckBox cbShowTooltip;
		private System.Windows.Forms.CheckBox cbSwingWebTab;
		private System.Windows.Forms.CheckBox cbLeftPanel;
		private System.Windows.Forms.CheckBox cbUseProxy;
		private System.Windows.Forms.Label lblProxyAddress;
		private System.Windows.Forms.TextBox tbProxyAddress;
		private System.Windows.Forms.Label lblProxyPort;
		private System.Windows.Forms.TextBox tbProxyPort;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		public mainOptionsForm(ReaderOptionRecord optionRecord, mainForm mf)
		{
			InitializeComponent();
			this.optionRecord = optionRecord;

			this.tbBEDir.Text = optionRecord.BEDir;
			this.cbAutoSync.Checked = optionRecord.AutoSync;
			// NumericUpDown throws for a value outside its range of 5 to 360, so the stored
			// minutes are clamped first: 2 shows as 5, and 500 as 360.
			this.nudSyncInterval.Value = Math.Max(5, Math.Min(360, optionRecord.SyncInterval));
			this.cbSyncAtStartUp.Checked = optionRecord.SyncAtStartUp;
			this.cbNotify.Checked = optionRecord.Notify;
			this.cbShowTooltip.Checked = optionRecord.ShowTooltip;
			this.cbSwingWebTab.Checked = optionRecord.SwingWebTab;
			this.cbLeftPanel.Checked = optionRecord.leftPanel;
			this.cbUseProxy.Checked = optionRecord.UseProxy;
			this.tbProxyAddress.Text = optionRecord.ProxyAddress;
			// The proxy port stays text both here and on save; nothing checks that it is a number.
			this.tbProxyPort.Text = optionRecord.ProxyPort;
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
			this.lblBEDir = new System.Windows.Forms.Label();
			this.tbBEDir = new System.Windows.Forms.TextBox();
			this.cbAutoSync = new System.Windows.Forms.CheckBox();
			this.nudSyncInterval = new System.Windows.Forms.NumericUpDown();
			this.lblMinutes = new System.Windows.Forms.Label();
			this.cbSyncAtStartUp = new System.Windows.Forms.CheckBox();
			this.cbNotify = new System.Windows.Forms.CheckBox();
			this.cbShowTooltip = new System.Windows.Forms.CheckBox();
			this.cbSwingWebTab = new System.Windows.Forms.CheckBox();
			this.cbLeftPanel = new System.Windows.Forms.CheckBox();
			this.cbUseProxy = new System.Windows.Forms.CheckBox();
			this.lblProxyAddress = new System.Windows.Forms.Label();
			this.tbProxyAddress = new System.Windows.Forms.TextBox();
			this.lblProxyPort = new System.Windows.Forms.Label();
			this.tbProxyPort = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudSyncInterval)).BeginInit();
			this.SuspendLayout();
			// 
			// lblBEDir
			// 
			this.lblBEDir.Location = new System.Drawing.Point(8, 12);
			this.lblBEDir.Name = "lblBEDir";
			this.lblBEDir.Size = new System.Drawing.Size(360, 16);
			this.lblBEDir.TabIndex = 0;
			this.lblBEDir.Text = "Data folder:";
			// 
			// tbBEDir
			// 
			this.tbBEDir.Location = new System.Drawing.Point(8, 30);
			this.tbBEDir.Name = "tbBEDir";
			this.tbBEDir.Size = new System.Drawing.Size(360, 20);
			this.tbBEDir.TabIndex = 1;
			// 
			// cbAutoSync
			// 
			this.cbAutoSync.Location = new System.Drawing.Point(8, 60);
			this.cbAutoSync.Name = "cbAutoSync";
			this.cbAutoSync.Size = new System.Drawing.Size(180, 20);
			this.cbAutoSync.TabIndex = 2;
			this.cbAutoSync.Text = "Synchronize all feeds every";
			// 
			// nudSyncInterval
			// 
			this.nudSyncInterval.Location = new System.Drawing.Point(192, 60);
			this.nudSyncInterval.Maximum = new System.Decimal(new int[] {360, 0, 0, 0});
			this.nudSyncInterval.Minimum = new System.Decimal(new int[] {5, 0, 0, 0});
			this.nudSyncInterval.Name = "nudSyncInterval";
			this.nudSyncInterval.Size = new System.Drawing.Size(56, 20);
			this.nudSyncInterval.TabIndex = 3;
			this.nudSyncInterval.Value = new System.Decimal(new int[] {30, 0, 0, 0});
			// 
			// lblMinutes
			// 
			this.lblMinutes.Location = new System.Drawing.Point(256, 62);
			this.lblMinutes.Name = "lblMinutes";
			this.lblMinutes.Size = new System.Drawing.Size(60, 16);
			this.lblMinutes.TabIndex = 4;
			this.lblMinutes.Text = "minutes";
			// 
			// cbSyncAtStartUp
			// 
			this.cbSyncAtStartUp.Location = new System.Drawing.Point(8, 84);
			this.cbSyncAtStartUp.Name = "cbSyncAtStartUp";
			this.cbSyncAtStartUp.Size = new System.Drawing.Size(360, 20);
			this.cbSyncAtStartUp.TabIndex = 5;
			this.cbSyncAtStartUp.Text = "Synchronize all feeds at start-up";
			// 
			// cbNotify
			// 
			this.cbNotify.Location = new System.Drawing.Point(8, 108);
			this.cbNotify.Name = "cbNotify";
			this.cbNotify.Size = new System.Drawing.Size(360, 20);
			this.cbNotify.TabIndex = 6;
			this.cbNotify.Text = "Show a pop-up with the count of new items after a sync";
			// 
			// cbShowTooltip
			// 
			this.cbShowTooltip.Location = new System.Drawing.Point(8, 132);
			this.cbShowTooltip.Name = "cbShowTooltip";
			this.cbShowTooltip.Size = new System.Drawing.Size(360, 20);
			this.cbShowTooltip.TabIndex = 7;
			this.cbShowTooltip.Text = "Show tooltips in the tree";
			// 
			// cbSwingWebTab
			// 
			this.cbSwingWebTab.Location = new System.Drawing.Point(8, 156);
			this.cbSwingWebTab.Name = "cbSwingWebTab";
			this.cbSwingWebTab.Size = new System.Drawing.Size(360, 20);
			this.cbSwingWebTab.TabIndex = 8;
			this.cbSwingWebTab.Text = "Swing back from a new Web Tab";
			// 
			// cbLeftPanel
			// 
			this.cbLeftPanel.Location = new System.Drawing.Point(8, 180);
			this.cbLeftPanel.Name = "cbLeftPanel";
			this.cbLeftPanel.Size = new System.Drawing.Size(360, 20);
			this.cbLeftPanel.TabIndex = 9;
			this.cbLeftPanel.Text = "Show the tree on the left";
			// 
			// cbUseProxy
			// 
			this.cbUseProxy.Location = new System.Drawing.Point(8, 204);
			this.cbUseProxy.Name = "cbUseProxy";
			this.cbUseProxy.Size = new System.Drawing.Size(360, 20);
			this.cbUseProxy.TabIndex = 10;
			this.cbUseProxy.Text = "Use a proxy server";
			// 
			// lblProxyAddress
			// 
			this.lblProxyAddress.Location = new System.Drawing.Point(24, 230);
			this.lblProxyAddress.Name = "lblProxyAddress";
			this.lblProxyAddress.Size = new System.Drawing.Size(56, 16);
			this.lblProxyAddress.TabIndex = 11;
			this.lblProxyAddress.Text = "Address:";
			// 
			// tbProxyAddress
			// 
			this.tbProxyAddress.Location = new System.Drawing.Point(80, 228);
			this.tbProxyAddress.Name = "tbProxyAddress";
			this.tbProxyAddress.Size = new System.Drawing.Size(160, 20);
			this.tbProxyAddress.TabIndex = 12;
			// 
			// lblProxyPort
			// 
			this.lblProxyPort.Location = new System.Drawing.Point(256, 230);
			this.lblProxyPort.Name = "lblProxyPort";
			this.lblProxyPort.Size = new System.Drawing.Size(32, 16);
			this.lblProxyPort.TabIndex = 13;
			this.lblProxyPort.Text = "Port:";
			// 
			// tbProxyPort
			// 
			this.tbProxyPort.Location = new System.Drawing.Point(292, 228);
			this.tbProxyPort.Name = "tbProxyPort";
			this.tbProxyPort.Size = new System.Drawing.Size(76, 20);
			this.tbProxyPort.TabIndex = 14;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(212, 264);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 15;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(293, 264);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 16;
			this.btnCancel.Text = "Cancel";
			// 
			// mainOptionsForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(376, 296);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tbProxyPort);
			this.Controls.Add(this.lblProxyPort);
			this.Controls.Add(this.tbProxyAddress);
			this.Controls.Add(this.lblProxyAddress);
			this.Controls.Add(this.cbUseProxy);
			this.Controls.Add(this.cbLeftPanel);
			this.Controls.Add(this.cbSwingWebTab);
			this.Controls.Add(this.cbShowTooltip);
			this.Controls.Add(this.cbNotify);
			this.Controls.Add(this.cbSyncAtStartUp);
			this.Controls.Add(this.lblMinutes);
			this.Controls.Add(this.nudSyncInterval);
			this.Controls.Add(this.cbAutoSync);
			this.Controls.Add(this.tbBEDir);
			this.Controls.Add(this.lblBEDir);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "mainOptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BlogExpress Options";
			((System.ComponentModel.ISupportInitialize)(this.nudSyncInterval)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Every option is overwritten whether or not it changed, in the same order the
			// constructor reads them.
			this.optionRecord.BEDir = this.tbBEDir.Text;
			this.optionRecord.AutoSync = this.cbAutoSync.Checked;
			// The control keeps its value within 5 to 360, so the cast always fits an int.
			this.optionRecord.SyncInterval = (int) this.nudSyncInterval.Value;
			this.optionRecord.SyncAtStartUp = this.cbSyncAtStartUp.Checked;
			this.optionRecord.Notify = this.cbNotify.Checked;
			this.optionRecord.ShowTooltip = this.cbShowTooltip.Checked;
			this.optionRecord.SwingWebTab = this.cbSwingWebTab.Checked;
			this.optionRecord.leftPanel = this.cbLeftPanel.Checked;
			this.optionRecord.UseProxy = this.cbUseProxy.Checked;
			this.optionRecord.ProxyAddress = this.tbProxyAddress.Text;
			this.optionRecord.ProxyPort = this.tbProxyPort.Text;
		}
	}
}
