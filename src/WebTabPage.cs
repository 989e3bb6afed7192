/*
 * Builds a browser tab that hosts an ActiveX web browser under a title bar, a toolbar, an address
 * bar and a bottom progress bar. The constructor lays out the controls and then wires every
 * handler, so nothing reacts before layout ends. Browser events keep the title label, tab caption,
 * address box and progress bar in step with the page. Toolbar clicks and string drops onto buttons
 * 5 to 7 are passed to the owning main form. Buttons are found by position, so their order in the
 * constructor must match the switch cases and the drop hit-tests.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using AxSHDocVw;

namespace BlogExpress
{
	public class WebTabPage : System.Windows.Forms.TabPage
	{
		/// <summary>
		/// Owning form; it supplies the toolbar image list, the tab control, the options and the
		/// subscription, browser and web-tab actions.
		/// </summary>
		mainForm mf;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.ToolBar tabToolBar;
		private System.Windows.Forms.TextBox AddrBox;
		private System.Windows.Forms.Button btnGo;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ProgressBar pBar;

		public AxWebBrowser wb;
		/// <summary>
		/// Last page title; status text overwrites lblTitle while loading, and this value is put
		/// back once the status clears.
		/// </summary>
		private string TitleString=string.Empty;
		private System.ComponentModel.Container components = null;

		public WebTabPage(string Text, string URL,mainForm mf)
		{
			this.Text=Text;
			this.mf=mf;

			SuspendLayout();
			// Added first, so it sits last in docking order and fills whatever space the top and
			// bottom bars leave.
			Controls.Add(new AxWebBrowser());
			wb=(AxWebBrowser)Controls[Controls.Count-1];

			wb.Dock=System.Windows.Forms.DockStyle.Fill;


			tabToolBar = new ToolBar();
			tabToolBar.Dock=DockStyle.Top;
			tabToolBar.Divider=false;
			tabToolBar.AllowDrop=true;
			tabToolBar.ImageList=mf.imageListWebTab;

			// Creates eight buttons, indices 0 to 7, which the click switch and the drop hit-tests
			// address by number.
			for(int i=0; i<=7; i++){
				tabToolBar.Buttons.Add(new ToolBarButton());
			}

			tabToolBar.Buttons[0].ToolTipText="Back";
			tabToolBar.Buttons[0].ImageIndex=0;

			tabToolBar.Buttons[1].ToolTipText="Forward";
			tabToolBar.Buttons[1].ImageIndex=1;

			tabToolBar.Buttons[2].ToolTipText="Stop";
			tabToolBar.Buttons[2].ImageIndex=2;

			tabToolBar.Buttons[3].ToolTipText="Refresh";
			tabToolBar.Buttons[3].ImageIndex=3;

			tabToolBar.Buttons[4].ToolTipText="Email This Page";
			tabToolBar.Buttons[4].ImageIndex=4;

			tabToolBar.Buttons[5].ToolTipText="Subscribe - Drag a link of RSS or Atom and drop it here";
			tabToolBar.Buttons[5].ImageIndex=9;

			tabToolBar.Buttons[6].ToolTipText="Open in Internet Explorer - Drag a link and drop it here";
			tabToolBar.Buttons[6].ImageIndex=10;

			tabToolBar.Buttons[7].ToolTipText="New Web Tab - Drag a link and drop it here";
			tabToolBar.Buttons[7].ImageIndex=11;

			pBar=new ProgressBar();
			pBar.Dock=DockStyle.Bottom;
			pBar.Height=16;

			btnGo=new Button();
			btnGo.Text="Go";
			btnGo.FlatStyle=FlatStyle.Flat;
			btnGo.Width=34;
			btnGo.Dock=DockStyle.Right;

			Button btnAddress=new Button();
			btnAddress.Text="Address";
			btnAddress.FlatStyle=FlatStyle.Flat;
			btnAddress.ForeColor=SystemColors.ActiveCaption;
			btnAddress.Width=60;
			// Disabled, so it acts only as a caption beside the address box.
			btnAddress.Enabled=false;
			btnAddress.Dock=DockStyle.Left;

			Label lbl1=new Label();
			lbl1.Width=1;
			lbl1.Dock=DockStyle.Left;

			Label lbl2=new Label();
			lbl2.Width=2;
			lbl2.Dock=DockStyle.Right;

			AddrBox=new TextBox();
			AddrBox.Text=URL;
			AddrBox.Dock=DockStyle.Fill;

			Label lbl3=new Label();
			lbl3.Height=1;
			lbl3.Dock=DockStyle.Top;

			Panel addrBoxPanel=new Panel();
			addrBoxPanel.SuspendLayout();
			addrBoxPanel.Dock=DockStyle.Fill;
			// lbl3 is added after AddrBox, so it docks first and leaves a one-pixel gap above the
			// text box.
			addrBoxPanel.Controls.AddRange(new Control[]{AddrBox, lbl3});
			addrBoxPanel.ResumeLayout();

			Panel panel2=new Panel();
			panel2.SuspendLayout();
			panel2.Height=22;
			panel2.Dock=DockStyle.Top;
			// Docking runs from the last control back: btnGo takes the right edge, lbl2 a 2-pixel
			// gap, btnAddress the left, lbl1 a 1-pixel gap, and addrBoxPanel fills the rest.
			panel2.Controls.AddRange(new Control[]{addrBoxPanel,lbl1,btnAddress,lbl2, btnGo});
			panel2.ResumeLayout(false);

			lblTitle=new Label();
			lblTitle.Text="...";
			lblTitle.Dock=DockStyle.Fill;
			lblTitle.TextAlign=ContentAlignment.MiddleLeft;
			lblTitle.Font=new Font("Verdana",lblTitle.Font.Size,FontStyle.Bold);

			btnClose=new Button();
			btnClose.Text="Close";
			btnClose.FlatStyle=FlatStyle.Flat;
			btnClose.Width=60;
			btnClose.Dock=DockStyle.Right;

			Panel titlePanel=new Panel();
			titlePanel.SuspendLayout();
			titlePanel.BackColor=SystemColors.ControlLightLight;
			titlePanel.Height=24;
			titlePanel.Dock=DockStyle.Top;
			titlePanel.Controls.AddRange(new Control[]{lblTitle, btnClose});
			titlePanel.ResumeLayout(false);

			// titlePanel is added last, so it docks topmost, with tabToolBar and then panel2 below
			// it.
			Controls.Add(pBar);
			Controls.Add(panel2);
			Controls.Add(tabToolBar);
			Controls.Add(titlePanel);
			ResumeLayout(false);

			// Event Handler
			btnGo.Click+=new EventHandler(btnGo_Click);
			btnClose.Click+=new EventHandler(btnClose_Click);
			AddrBox.KeyDown+=new KeyEventHandler(AddrBox_KeyDown);
			tabToolBar.ButtonClick+=new ToolBarButtonClickEventHandler(tabToolBar_ButtonClick);
			tabToolBar.DragEnter+=new DragEventHandler(tabToolBar_DragEnter);
			tabToolBar.DragDrop+=new DragEventHandler(tabToolBar_DragDrop);
			wb.TitleChange+=new DWebBrowserEvents2_TitleChangeEventHandler(wb_TitleChange);
			wb.StatusTextChange+=new DWebBrowserEvents2_StatusTextChangeEventHandler(wb_StatusTextChange);
			wb.ProgressChange+=new DWebBrowserEvents2_ProgressChangeEventHandler(wb_ProgressChange);
			wb.NavigateComplete2+=new DWebBrowserEvents2_NavigateComplete2EventHandler(wb_NavigateComplete2);
			wb.NewWindow2+=new DWebBrowserEvents2_NewWindow2EventHandler(wb_NewWindow2);
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// A closed tab shows the one before it: Mono's tab control fails to take away
				// the page that it shows.
				if(mf.mainTabControl.SelectedTab == this)
					mf.mainTabControl.SelectedIndex--;
			}
			base.Dispose( disposing );
		}

		public void Navigate(string URL)
		{
			object o=null;
			// Null is passed for the optional flags, target frame, post data and headers.
			wb.Navigate(URL, ref o, ref o, ref o, ref o);
		}
		private void btnGo_Click(object sender, System.EventArgs e)
		{
			Navigate(AddrBox.Text);
		}

		/// <summary>
		/// Disposing the page also removes it from its parent tab control.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			Dispose(true);
		}

		private void AddrBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Any key in the address box makes Go the form's accept button, so Enter navigates;
			// nothing here resets it.
			mf.AcceptButton=btnGo;
		}

		private void tabToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			switch(tabToolBar.Buttons.IndexOf(e.Button)){
				case 0: // Back
					// Browser errors are ignored, so Back with no history does nothing.
					try{wb.GoBack();}catch{}
					break;
				case 1: // Forward
					try{wb.GoForward();}catch{}
					break;
				case 2: // Stop
					try{wb.Stop();}catch{}
					break;
				case 3: // Refresh
					try{
						object obj=null;
						wb.Refresh2(ref obj);
					}catch{}
					break;
				case 4: // Email This Page
					// Logs on with this tab's handle and sends the link as the body; the subject
					// uses lblTitle, which may hold status text during a load. Logoff follows both
					// a send and a failed send.
					MapiWrap mw=new MapiWrap();
					if(mw.Logon(this.Handle)==false){
						MessageBox.Show(this,"Cannot logon to your default email application.","MAPI Logon Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					if(mw.Send("[BlogExpress] "+lblTitle.Text,wb.LocationURL+"\n\n")==false){
						MessageBox.Show(this,"Action cancelled by user or unknown error. Email is not sent.","MAPI", MessageBoxButtons.OK, MessageBoxIcon.Information);
						mw.Logoff();
						return;
					}
					mw.Logoff();
					break;
				case 5: // Subscription
					// An empty string is passed because a click carries no link.
					mf.doNewSubscription("");
					break;
				case 6: // To Browser
					mf.OpenBrowser(wb.LocationURL);
					break;
				case 7: // To Web Tab
					mf.OpenWebTab("about:blank","about:blank");
					break;
				default: break;
			}// switch
		}

		private void tabToolBar_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Only string data gets the Link effect; anything else keeps the default effect, so
			// the drop handler ignores it.
			if(e.Data.GetDataPresent(typeof(System.String))){
				e.Effect=System.Windows.Forms.DragDropEffects.Link;
			}
		}
		private void tabToolBar_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// The drop point arrives in screen coordinates and must be turned into toolbar
			// coordinates before testing button rectangles.
			Point p=tabToolBar.PointToClient(new Point(e.X,e.Y));
			if(e.Effect==System.Windows.Forms.DragDropEffects.Link){
				string linkStr=e.Data.GetData(typeof(System.String)).ToString();

				if(tabToolBar.Buttons[5].Rectangle.Contains(p)){ // Subscribe
					mf.doNewSubscription(linkStr);
				}else if(tabToolBar.Buttons[6].Rectangle.Contains(p)){ // Open in IE
					mf.OpenBrowser(linkStr);
				}else if(tabToolBar.Buttons[7].Rectangle.Contains(p)){ // Open new Web Tab
					mf.OpenWebTab("...",linkStr);

					if(mf.optionRecord.SwingWebTab==true){
						// With SwingWebTab set, the UI thread waits half a second after the new
						// tab opens, then this tab is selected again.
						Thread.Sleep(500);
						mf.mainTabControl.SelectedTab=this;
					}
				}
			}
		}

		// Event Handler for Web Browser Control - Title
		private void wb_TitleChange(object sender, AxSHDocVw.DWebBrowserEvents2_TitleChangeEvent e)
		{
			// The full title goes to the label and tooltip and is kept for restoring; titles over
			// 20 characters keep 17 and gain "...", so a 25-character title becomes 20.
			TitleString=ToolTipText=lblTitle.Text=e.text;
			if(e.text.Length>20){
				this.Text=e.text.Substring(0,17)+"...";
			}else{
				this.Text=e.text;
			}
		}

		// Event Handler for Web Browser Control - Status
		private void wb_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
		{
			if(e.text==string.Empty || e.text=="Done"){
				lblTitle.Text=TitleString;
			}else{
				lblTitle.Text=e.text;
			}
		}

		// Event Handler for Web Browser Control - ProgressBar
		private void wb_ProgressChange(object sender, AxSHDocVw.DWebBrowserEvents2_ProgressChangeEvent e)
		{
			// A zero or negative value marks loading as ended: the bar hides, the address box
			// takes the final URL and button 6 is enabled again.
			if(e.progress<=0 || e.progressMax<=0){
				pBar.Hide();
				AddrBox.Text=wb.LocationURL;
				tabToolBar.Buttons[6].Enabled=true;
			}else{
				// Button 6 stays disabled for the whole load.
				tabToolBar.Buttons[6].Enabled=false;

				if(pBar.Visible==false){
					pBar.Visible=true;
				}
				pBar.Maximum=e.progressMax;
				// Maximum is set before Value, and Value is clamped because it must not exceed
				// Maximum; progress 120 of 100 shows as 100.
				pBar.Value=Math.Min(e.progress, e.progressMax);
			}
		}

		// Event Handler for Web Browser Control - URL
		private void wb_NavigateComplete2(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			AddrBox.Text=e.uRL.ToString();
			// A blank page shows an empty address box so the user can type at once.
			if(AddrBox.Text=="about:blank"){
				AddrBox.Text="";
			}
		}

		// Event Handler for Web Browser Control - New Window
		private void wb_NewWindow2(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow2Event e)
		{
			DialogResult r=MessageBox.Show(this,"A Web Tab attempts to open an external IE window. It might be an unsolicited banner. Do you want to continue?", "Open an External IE Window?",MessageBoxButtons.OKCancel,MessageBoxIcon.Information);
			// Cancel sets e.cancel and stops the window; OK lets the browser open it.
			if(r==DialogResult.Cancel){
				e.cancel=true;
			}
		}
	} // class WebTabPage
} // namespace BlogExpress
