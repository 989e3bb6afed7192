/*
 * The main window of a feed reader. It shows a tree of one root, categories and subscriptions
 * beside an embedded browser, which displays a page generated for the selected node, and it can
 * open more browser pages as extra tabs. The constructor restores options and window placement
 * from the current user's registry key and rebuilds the tree from a binary file. It also
 * subscribes to the browser's events, so links on the overview page open web tabs, select nodes or
 * catch them up, and it may import a default OPML file or sync when it starts. Every tree node's
 * Tag is a BlogView whose TNode points back at that node. Each tree edit rewrites the whole file
 * through SerializeData and records its nodes for a single-step undo. Main refuses to start while
 * a window with this form's caption exists.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using Microsoft.Win32;
using SHDocVw;

namespace BlogExpress
{
	/// <summary>
	/// Summary description for mainForm.
	/// </summary>
	public class mainForm : System.Windows.Forms.Form, SHDocVw.DWebBrowserEvents
	{
		/// <summary>
		/// Finds a top-level window by its caption; Main passes the caption that
		/// InitializeComponent gives this form, so a running copy is detected.
		/// </summary>
		[DllImport("USER32.DLL", EntryPoint = "FindWindow")]   
		static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		/// <summary>
		/// Connection point of the overview browser for the DWebBrowserEvents interface that this
		/// form implements. It is set by FindConnectionPoint in the constructor and later used by
		/// Dispose to unadvise.
		/// </summary>
		private UCOMIConnectionPoint icp;
		/// <summary>
		/// Cookie from Advise; it stays -1 until registration succeeds, and Dispose unadvises only
		/// when it is not -1.
		/// </summary>
		private int cookie = -1;
		/// <summary>
		/// Holds the last undoable tree action and its saved nodes. menuItemUndo_Click reads Action
		/// and objHolder from it and then clears it.
		/// </summary>
		private UndoRecorder undoRecorder;
		/// <summary>
		/// Options loaded by applyStates and written back by saveStates. It also supplies the data
		/// directory, the serial file and the temp directory where the overview page is written.
		/// </summary>
		public ReaderOptionRecord optionRecord = new ReaderOptionRecord();
		/// <summary>
		/// Non-null only while a sync dialog is open. doSyncItem and doSyncAll return at once while
		/// it is set, and hiding, unhiding and activating the form bring it forward.
		/// </summary>
		private SyncForm syncForm;
		/// <summary>
		/// Set only while the new-subscription dialog is open; SyncTimer_Tick skips the timed sync
		/// while it is non-null.
		/// </summary>
		private SubscriptionForm subForm;
		/// <summary>
		/// Node marked by Cut; it stays in the tree until the next Paste moves it, and Paste then
		/// clears this field.
		/// </summary>
		private TreeNode cutNode;
		/// <summary>
		/// Delegate wrapping NodesAdd; it is created in the constructor and is public so that it
		/// can be invoked from outside this class.
		/// </summary>
		public DelegateNodesAdd m_DelegateNodesAdd;
		/// <summary>
		/// Window state to restore when coming back from the tray; it is recorded by
		/// mainForm_Resize and by the Hide menu item.
		/// </summary>
		private FormWindowState savedWindowState;
		/// <summary>
		/// Last node about to collapse; AfterSelect does not re-expand this node, so a node that
		/// collapses while being selected stays collapsed.
		/// </summary>
		private TreeNode justCollapseNode;
		/// <summary>
		/// Set false when the saved file cannot be read. Main then closes the form without running
		/// it, and SerializeData refuses to write, so the unreadable file is left as it was.
		/// </summary>
		public bool loadingSuccess = true;

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.StatusBar mainStatusBar;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemBEHomepage;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItemContentnIndex;
		private System.Windows.Forms.MenuItem menuItemPageSetup;
		private System.Windows.Forms.MenuItem menuItemPrint;
		private System.Windows.Forms.MenuItem menuItem5;
		public System.Windows.Forms.TreeView mainTreeView;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemCopy;
		private System.Windows.Forms.MenuItem menuItemPaste;
		private System.Windows.Forms.MenuItem menuItemOptions;
		private System.Windows.Forms.ImageList imageListTree;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemDelete;
		private System.Windows.Forms.MenuItem menuItemRename;
		private System.Windows.Forms.MenuItem menuItemProperties;
		private System.Windows.Forms.MenuItem menuItemCut;
		private System.Windows.Forms.MenuItem menuItemView;
		private System.Windows.Forms.ContextMenu mainContextMenu;
		private System.Windows.Forms.MenuItem menuItemPrintPreview;
		private System.Windows.Forms.MenuItem menuItemNewCategory;
		private System.Windows.Forms.MenuItem menuItemNewSubscription;
		private System.Windows.Forms.MenuItem menuItemUndo;
		private System.Windows.Forms.MenuItem menuItem4;
		public System.Windows.Forms.TabControl mainTabControl;
		private System.Windows.Forms.TabPage tabPageOverview;
		private System.Windows.Forms.MenuItem menuItemSyncAll;
		private System.Windows.Forms.MenuItem menuItemCatchUp;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItemSyncItem;
		private System.Windows.Forms.MenuItem menuItemCatchUpAll;
		private System.Windows.Forms.MenuItem menuItemImport;
		private System.Windows.Forms.MenuItem menuItemExport;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.StatusBar.StatusBarPanelCollection sbarPanel;
		private System.Windows.Forms.MenuItem menuItemNewWebTab;
		private AxSHDocVw.AxWebBrowser mainWB;
		private System.Windows.Forms.MenuItem menuItemImportOPML;
		private System.Windows.Forms.MenuItem menuItemExportOPML;
		private System.Windows.Forms.MenuItem menuItemExportHTML;
		private System.Windows.Forms.Timer SyncTimer;
		private System.Windows.Forms.NotifyIcon mainNotifyIcon;
		private System.Windows.Forms.ImageList imageListToolBar;
		public System.Windows.Forms.ImageList imageListWebTab;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.Panel pnlWB;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItemDonation;
		private System.Windows.Forms.MenuItem menuItemLicense;
		private System.Windows.Forms.ToolBar SideToolBar;
		private System.Windows.Forms.ToolBarButton tbbNewSubscription;
		private System.Windows.Forms.ToolBarButton tbbNewCategory;
		private System.Windows.Forms.ToolBarButton tbbNewWebTab;
		private System.Windows.Forms.ToolBarButton tbbSyncAll;
		private System.Windows.Forms.ToolBar mainToolBar;
		private System.Windows.Forms.ToolBarButton tbbCatchUp;
		private System.Windows.Forms.ToolBarButton tbbProperties;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.ToolBarButton tbbDonation;
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.ToolBarButton tbbSyncItem;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.MenuItem menuItemInetOptions;
		private System.Windows.Forms.ToolBarButton tbbHome;
		private System.Windows.Forms.Panel pnlView;
		public System.Windows.Forms.Splitter splitterSide;
		public System.Windows.Forms.Panel pnlSide;
		private System.Windows.Forms.ToolTip mainToolTip;
		private System.Windows.Forms.ContextMenu trayContextMenu;
		private System.Windows.Forms.MenuItem trayMenuShow;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem trayMenuExit;
		private System.Windows.Forms.MenuItem menuItemHide;
		private System.Windows.Forms.ToolBarButton tbbIE;
		private System.Windows.Forms.ContextMenu tabContextMenu;
		private System.Windows.Forms.MenuItem menuItemCloseThisTab;
		private System.Windows.Forms.ToolBarButton tbbWebTab;
		private System.Windows.Forms.MenuItem menuItemMerge;
		private System.Windows.Forms.MenuItem menuItemMergeOPML;
		private System.ComponentModel.IContainer components;

		public mainForm()
		{
			// The splash form stays up through the whole constructor and shows a message before
			// each step.
			splashForm theSplashForm = new splashForm();
			theSplashForm.Show();
			theSplashForm.Message("Loading...");
			this.Cursor = Cursors.AppStarting;

			theSplashForm.Message("Initializing Components...");
			// InitializeComponent must come first, because every step below uses the controls it
			// creates.
			InitializeComponent();

			this.m_DelegateNodesAdd = new DelegateNodesAdd(this.NodesAdd);

			theSplashForm.Message("Initializing Browsers...");

			//Use IConnectionPoint.Advise to get IDWebBrowserEvents 
			UCOMIConnectionPointContainer icpc = (UCOMIConnectionPointContainer) this.mainWB.GetOcx();
			// The GUID of DWebBrowserEvents selects the connection point. Advise registers this
			// form as the sink, so BeforeNavigate, TitleChange and StatusTextChange below are
			// called for mainWB.
			Guid g = typeof( DWebBrowserEvents ).GUID;
			icpc.FindConnectionPoint( ref g, out this.icp);
			icp.Advise(this,out this.cookie);

			theSplashForm.Message("Reapplying States...");
			// applyStates must run before InitBEDir, because it is what loads the BEDir value from
			// the registry into optionRecord.
			applyStates();

			theSplashForm.Message("Initializing Data Directory...");
			optionRecord.InitBEDir();

			theSplashForm.Message("Initializing System Managers...");
			optionRecord.InitTempCollection("blogview.html");
			// The timer interval and whether it runs come from SyncInterval and AutoSync, which
			// applyStates has just loaded.
			setSyncTimer();
			undoRecorder = new UndoRecorder(this.menuItemUndo);

			theSplashForm.Message("Initilizing Presentation Managers...");
			// The status bar starts with no panels; one spring panel is added, and sbarPanel[0]
			// becomes the status text that the catch-up methods write to.
			mainStatusBar.Panels.Add(new System.Windows.Forms.StatusBarPanel());
			this.sbarPanel = this.mainStatusBar.Panels;
			sbarPanel[0].BorderStyle = StatusBarPanelBorderStyle.None;
			sbarPanel[0].AutoSize = StatusBarPanelAutoSize.Spring;
			mainStatusBar.ShowPanels = true;
			sbarPanel[0].Text = "Ready";
			mainStatusBar.Panels[0].BorderStyle = StatusBarPanelBorderStyle.Raised;

			theSplashForm.Message("Loading Data...");
			// On a first run there is no file, the tree stays empty and the root is created just
			// below.
			if (System.IO.File.Exists(optionRecord.serialFile.ToString()))
			{
				// A failed read is reported and the run is abandoned, so that an empty tree is
				// never saved over the existing file.
				if (!DeserializeData())
				{
					theSplashForm.ShowInTaskbar = true;
					MessageBox.Show(this, "Cannot read saved data from '" + optionRecord.serialFile.ToString() + "'. This application cannot continue. If you want to start this application without loading the saved data, move the file from the specified address and start this application again.",
						"Reading Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					loadingSuccess = false;
				}
			}

			// An empty tree gets a single root node with images 0 and 1 and a Root BlogView. The
			// rest of the form treats Nodes[0] as this root.
			if (this.mainTreeView.Nodes.Count == 0)
			{
				this.mainTreeView.Nodes.Add(new TreeNode("BlogExpress", 0, 1));
				this.mainTreeView.Nodes[0].Tag = new BlogView(NodeTypes.Root, "BlogExpress", "", this.mainTreeView.Nodes[0]);
			}
			if (this.mainTreeView.Nodes[0] != null)
			{
				// Selecting the root and showing its page also sets the menus for the Root type
				// through ViewNodeHtml.
				this.mainTreeView.SelectedNode = mainTreeView.Nodes[0];
				this.mainTreeView.SelectedNode.Expand();
				this.ViewNodeHtml(this.mainTreeView.SelectedNode);
				this.mainTreeView.SelectedNode.EnsureVisible();
				this.mainTreeView.Focus();
			}

			theSplashForm.Message("Registering Handlers...");
			// Move and the side panel's Resize are attached only after applyStates has placed the
			// window and sized the panel, so restoring them does not write the same values
			// straight back.
			this.Resize += new EventHandler (this.mainForm_Resize);
			this.Move += new EventHandler (this.mainForm_Move);
			this.pnlSide.Resize += new EventHandler (this.pnlSide_Resize);

			theSplashForm.Message("Displaying...");
			this.Cursor = Cursors.Default;
			theSplashForm.Close();
			if (loadingSuccess)
			{
				// The default OPML import runs only while the root has no children, as on a first
				// run.
				if (this.mainTreeView.Nodes[0].Nodes.Count == 0)
				{
					doDefaultOpmlImport();
				}

				this.Show();
				this.Activate();

				// A startup sync runs only after the form is shown, so the modal sync dialog has a
				// visible owner window.
				if (optionRecord.SyncAtStartUp)
				{
					doSyncAll();
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Data and window states are saved on every call, before the disposing check.
			// SerializeData does nothing when loading failed, but saveStates still writes.
			this.SerializeData();

			this.saveStates();

			if( disposing )
			{
				// Unadvise only after a successful Advise. Resetting the cookie to -1 keeps a
				// second call from unadvising again.
				if (this.cookie != -1)
					this.icp.Unadvise(this.cookie);
				this.cookie = -1;

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(mainForm));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItemNewCategory = new System.Windows.Forms.MenuItem();
			this.menuItemNewSubscription = new System.Windows.Forms.MenuItem();
			this.menuItemNewWebTab = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemImport = new System.Windows.Forms.MenuItem();
			this.menuItemImportOPML = new System.Windows.Forms.MenuItem();
			this.menuItemMerge = new System.Windows.Forms.MenuItem();
			this.menuItemMergeOPML = new System.Windows.Forms.MenuItem();
			this.menuItemExport = new System.Windows.Forms.MenuItem();
			this.menuItemExportOPML = new System.Windows.Forms.MenuItem();
			this.menuItemExportHTML = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItemPageSetup = new System.Windows.Forms.MenuItem();
			this.menuItemPrint = new System.Windows.Forms.MenuItem();
			this.menuItemPrintPreview = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItemHide = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemUndo = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItemCut = new System.Windows.Forms.MenuItem();
			this.menuItemCopy = new System.Windows.Forms.MenuItem();
			this.menuItemPaste = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.menuItemRename = new System.Windows.Forms.MenuItem();
			this.menuItemProperties = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItemInetOptions = new System.Windows.Forms.MenuItem();
			this.menuItemOptions = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItemSyncItem = new System.Windows.Forms.MenuItem();
			this.menuItemSyncAll = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItemCatchUp = new System.Windows.Forms.MenuItem();
			this.menuItemCatchUpAll = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItemDonation = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemContentnIndex = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemBEHomepage = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItemLicense = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.mainStatusBar = new System.Windows.Forms.StatusBar();
			this.imageListToolBar = new System.Windows.Forms.ImageList(this.components);
			this.mainTreeView = new System.Windows.Forms.TreeView();
			this.mainContextMenu = new System.Windows.Forms.ContextMenu();
			this.imageListTree = new System.Windows.Forms.ImageList(this.components);
			this.mainTabControl = new System.Windows.Forms.TabControl();
			this.tabContextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItemCloseThisTab = new System.Windows.Forms.MenuItem();
			this.tabPageOverview = new System.Windows.Forms.TabPage();
			this.pnlView = new System.Windows.Forms.Panel();
			this.mainWB = new AxSHDocVw.AxWebBrowser();
			this.mainToolBar = new System.Windows.Forms.ToolBar();
			this.tbbHome = new System.Windows.Forms.ToolBarButton();
			this.tbbSyncItem = new System.Windows.Forms.ToolBarButton();
			this.tbbCatchUp = new System.Windows.Forms.ToolBarButton();
			this.tbbProperties = new System.Windows.Forms.ToolBarButton();
			this.tbbIE = new System.Windows.Forms.ToolBarButton();
			this.tbbWebTab = new System.Windows.Forms.ToolBarButton();
			this.imageListWebTab = new System.Windows.Forms.ImageList(this.components);
			this.splitterSide = new System.Windows.Forms.Splitter();
			this.pnlSide = new System.Windows.Forms.Panel();
			this.SideToolBar = new System.Windows.Forms.ToolBar();
			this.tbbNewSubscription = new System.Windows.Forms.ToolBarButton();
			this.tbbNewCategory = new System.Windows.Forms.ToolBarButton();
			this.tbbNewWebTab = new System.Windows.Forms.ToolBarButton();
			this.tbbSyncAll = new System.Windows.Forms.ToolBarButton();
			this.tbbDonation = new System.Windows.Forms.ToolBarButton();
			this.pnlWB = new System.Windows.Forms.Panel();
			this.lblTitle = new System.Windows.Forms.Label();
			this.SyncTimer = new System.Windows.Forms.Timer(this.components);
			this.mainNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.trayContextMenu = new System.Windows.Forms.ContextMenu();
			this.trayMenuShow = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.trayMenuExit = new System.Windows.Forms.MenuItem();
			this.panel5 = new System.Windows.Forms.Panel();
			this.mainPanel = new System.Windows.Forms.Panel();
			this.mainToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.mainTabControl.SuspendLayout();
			this.tabPageOverview.SuspendLayout();
			this.pnlView.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mainWB)).BeginInit();
			this.pnlSide.SuspendLayout();
			this.pnlWB.SuspendLayout();
			this.mainPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItemFile,
																					 this.menuItemEdit,
																					 this.menuItemView,
																					 this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemNew,
																						 this.menuItem1,
																						 this.menuItemImport,
																						 this.menuItemMerge,
																						 this.menuItemExport,
																						 this.menuItem9,
																						 this.menuItemPageSetup,
																						 this.menuItemPrint,
																						 this.menuItemPrintPreview,
																						 this.menuItem5,
																						 this.menuItemHide,
																						 this.menuItemExit});
			this.menuItemFile.Text = "&File";
			this.menuItemFile.Popup += new System.EventHandler(this.menuItem_mainMenuPopUp_Click);
			// 
			// menuItemNew
			// 
			this.menuItemNew.Index = 0;
			this.menuItemNew.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItemNewCategory,
																						this.menuItemNewSubscription,
																						this.menuItemNewWebTab});
			this.menuItemNew.Text = "&New";
			// 
			// menuItemNewCategory
			// 
			this.menuItemNewCategory.Index = 0;
			this.menuItemNewCategory.Shortcut = System.Windows.Forms.Shortcut.CtrlM;
			this.menuItemNewCategory.Text = "&Category";
			this.menuItemNewCategory.Click += new System.EventHandler(this.menuItemNewCategory_Click);
			// 
			// menuItemNewSubscription
			// 
			this.menuItemNewSubscription.Index = 1;
			this.menuItemNewSubscription.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.menuItemNewSubscription.Text = "&Subscription";
			this.menuItemNewSubscription.Click += new System.EventHandler(this.menuItemNewSubscription_Click);
			// 
			// menuItemNewWebTab
			// 
			this.menuItemNewWebTab.Index = 2;
			this.menuItemNewWebTab.Shortcut = System.Windows.Forms.Shortcut.CtrlW;
			this.menuItemNewWebTab.Text = "&Web Tab";
			this.menuItemNewWebTab.Click += new System.EventHandler(this.menuItemNewWebTab_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// menuItemImport
			// 
			this.menuItemImport.Index = 2;
			this.menuItemImport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemImportOPML});
			this.menuItemImport.Text = "&Import";
			this.menuItemImport.Visible = false;
			// 
			// menuItemImportOPML
			// 
			this.menuItemImportOPML.Index = 0;
			this.menuItemImportOPML.Text = "OPML";
			this.menuItemImportOPML.Click += new System.EventHandler(this.menuItemImportOPML_Click);
			// 
			// menuItemMerge
			// 
			this.menuItemMerge.Index = 3;
			this.menuItemMerge.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemMergeOPML});
			this.menuItemMerge.Text = "&Import/Merge";
			// 
			// menuItemMergeOPML
			// 
			this.menuItemMergeOPML.Index = 0;
			this.menuItemMergeOPML.Text = "OPML";
			this.menuItemMergeOPML.Click += new System.EventHandler(this.menuItemMergeOPML_Click);
			// 
			// menuItemExport
			// 
			this.menuItemExport.Index = 4;
			this.menuItemExport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemExportOPML,
																						   this.menuItemExportHTML});
			this.menuItemExport.Text = "&Export";
			// 
			// menuItemExportOPML
			// 
			this.menuItemExportOPML.Index = 0;
			this.menuItemExportOPML.Text = "OPML";
			this.menuItemExportOPML.Click += new System.EventHandler(this.menuItemExportOPML_Click);
			// 
			// menuItemExportHTML
			// 
			this.menuItemExportHTML.Index = 1;
			this.menuItemExportHTML.Text = "HTML";
			this.menuItemExportHTML.Click += new System.EventHandler(this.menuItemExportHTML_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 5;
			this.menuItem9.Text = "-";
			// 
			// menuItemPageSetup
			// 
			this.menuItemPageSetup.Index = 6;
			this.menuItemPageSetup.Text = "Page Set&up...";
			this.menuItemPageSetup.Visible = false;
			this.menuItemPageSetup.Click += new System.EventHandler(this.menuItemPageSetup_Click);
			// 
			// menuItemPrint
			// 
			this.menuItemPrint.Index = 7;
			this.menuItemPrint.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.menuItemPrint.Text = "&Print...";
			this.menuItemPrint.Visible = false;
			this.menuItemPrint.Click += new System.EventHandler(this.menuItemPrint_Click);
			// 
			// menuItemPrintPreview
			// 
			this.menuItemPrintPreview.Index = 8;
			this.menuItemPrintPreview.Text = "Print Pre&view...";
			this.menuItemPrintPreview.Visible = false;
			this.menuItemPrintPreview.Click += new System.EventHandler(this.menuItemPrintPreview_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 9;
			this.menuItem5.Text = "-";
			this.menuItem5.Visible = false;
			// 
			// menuItemHide
			// 
			this.menuItemHide.Index = 10;
			this.menuItemHide.Text = "&Hide";
			this.menuItemHide.Click += new System.EventHandler(this.menuItemHide_Click);
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 11;
			this.menuItemExit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemEdit
			// 
			this.menuItemEdit.Index = 1;
			this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemUndo,
																						 this.menuItem4,
																						 this.menuItemCut,
																						 this.menuItemCopy,
																						 this.menuItemPaste,
																						 this.menuItem16,
																						 this.menuItemDelete,
																						 this.menuItemRename,
																						 this.menuItemProperties,
																						 this.menuItem3,
																						 this.menuItemInetOptions,
																						 this.menuItemOptions});
			this.menuItemEdit.Text = "&Edit";
			this.menuItemEdit.Popup += new System.EventHandler(this.menuItem_mainMenuPopUp_Click);
			// 
			// menuItemUndo
			// 
			this.menuItemUndo.Enabled = false;
			this.menuItemUndo.Index = 0;
			this.menuItemUndo.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
			this.menuItemUndo.Text = "&Undo";
			this.menuItemUndo.Visible = false;
			this.menuItemUndo.Click += new System.EventHandler(this.menuItemUndo_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 1;
			this.menuItem4.Text = "-";
			this.menuItem4.Visible = false;
			// 
			// menuItemCut
			// 
			this.menuItemCut.Index = 2;
			this.menuItemCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.menuItemCut.Text = "Cu&t";
			this.menuItemCut.Click += new System.EventHandler(this.menuItemCut_Click);
			// 
			// menuItemCopy
			// 
			this.menuItemCopy.Index = 3;
			this.menuItemCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.menuItemCopy.Text = "&Copy Address";
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// menuItemPaste
			// 
			this.menuItemPaste.Enabled = false;
			this.menuItemPaste.Index = 4;
			this.menuItemPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.menuItemPaste.Text = "&Paste";
			this.menuItemPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 5;
			this.menuItem16.Text = "-";
			// 
			// menuItemDelete
			// 
			this.menuItemDelete.Index = 6;
			this.menuItemDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.menuItemDelete.Text = "&Delete";
			this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// menuItemRename
			// 
			this.menuItemRename.Index = 7;
			this.menuItemRename.Shortcut = System.Windows.Forms.Shortcut.F2;
			this.menuItemRename.Text = "&Rename";
			this.menuItemRename.Click += new System.EventHandler(this.menuItemRename_Click);
			// 
			// menuItemProperties
			// 
			this.menuItemProperties.Index = 8;
			this.menuItemProperties.Text = "Properties";
			this.menuItemProperties.Click += new System.EventHandler(this.menuItemProperties_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 9;
			this.menuItem3.Text = "-";
			// 
			// menuItemInetOptions
			// 
			this.menuItemInetOptions.Index = 10;
			this.menuItemInetOptions.Text = "&Internet Options for Web Tab";
			this.menuItemInetOptions.Click += new System.EventHandler(this.menuItemInetOptions_Click);
			// 
			// menuItemOptions
			// 
			this.menuItemOptions.Index = 11;
			this.menuItemOptions.Text = "BlogExpress &Options...";
			this.menuItemOptions.Click += new System.EventHandler(this.menuItemOptions_Click);
			// 
			// menuItemView
			// 
			this.menuItemView.Index = 2;
			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemSyncItem,
																						 this.menuItemSyncAll,
																						 this.menuItem6,
																						 this.menuItemCatchUp,
																						 this.menuItemCatchUpAll,
																						 this.menuItem10,
																						 this.menuItemDonation});
			this.menuItemView.Text = "&View";
			this.menuItemView.Popup += new System.EventHandler(this.menuItem_mainMenuPopUp_Click);
			// 
			// menuItemSyncItem
			// 
			this.menuItemSyncItem.Index = 0;
			this.menuItemSyncItem.Shortcut = System.Windows.Forms.Shortcut.F8;
			this.menuItemSyncItem.Text = "Synchroni&ze";
			this.menuItemSyncItem.Click += new System.EventHandler(this.menuItemSyncItem_Click);
			// 
			// menuItemSyncAll
			// 
			this.menuItemSyncAll.Index = 1;
			this.menuItemSyncAll.Shortcut = System.Windows.Forms.Shortcut.CtrlF8;
			this.menuItemSyncAll.Text = "&Synchronize All";
			this.menuItemSyncAll.Click += new System.EventHandler(this.menuItemSyncAll_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 2;
			this.menuItem6.Text = "-";
			// 
			// menuItemCatchUp
			// 
			this.menuItemCatchUp.Index = 3;
			this.menuItemCatchUp.Shortcut = System.Windows.Forms.Shortcut.F4;
			this.menuItemCatchUp.Text = "Catch &Up";
			this.menuItemCatchUp.Click += new System.EventHandler(this.menuItemCatchUp_Click);
			// 
			// menuItemCatchUpAll
			// 
			this.menuItemCatchUpAll.Index = 4;
			this.menuItemCatchUpAll.Shortcut = System.Windows.Forms.Shortcut.CtrlF4;
			this.menuItemCatchUpAll.Text = "&Catch Up All";
			this.menuItemCatchUpAll.Click += new System.EventHandler(this.menuItemCatchUpAll_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 5;
			this.menuItem10.Text = "-";
			// 
			// menuItemDonation
			// 
			this.menuItemDonation.Index = 6;
			this.menuItemDonation.Text = "&Donation...";
			this.menuItemDonation.Click += new System.EventHandler(this.menuItemDonation_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 3;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemContentnIndex,
																						 this.menuItem2,
																						 this.menuItemBEHomepage,
																						 this.menuItem8,
																						 this.menuItemLicense,
																						 this.menuItemAbout});
			this.menuItemHelp.Text = "&Help";
			this.menuItemHelp.Popup += new System.EventHandler(this.menuItem_mainMenuPopUp_Click);
			// 
			// menuItemContentnIndex
			// 
			this.menuItemContentnIndex.Index = 0;
			this.menuItemContentnIndex.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.menuItemContentnIndex.Text = "&Contents and Index";
			this.menuItemContentnIndex.Visible = false;
			this.menuItemContentnIndex.Click += new System.EventHandler(this.menuItemContentnIndex_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			this.menuItem2.Visible = false;
			// 
			// menuItemBEHomepage
			// 
			this.menuItemBEHomepage.Index = 2;
			this.menuItemBEHomepage.Text = "&BlogExpress Homepage";
			this.menuItemBEHomepage.Click += new System.EventHandler(this.menuItemBEHomepage_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 3;
			this.menuItem8.Text = "-";
			// 
			// menuItemLicense
			// 
			this.menuItemLicense.Index = 4;
			this.menuItemLicense.Text = "Creative Commons Deed";
			this.menuItemLicense.Click += new System.EventHandler(this.menuItemLicense_Click);
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 5;
			this.menuItemAbout.Text = "&About BlogExpress...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// mainStatusBar
			// 
			this.mainStatusBar.Location = new System.Drawing.Point(0, 376);
			this.mainStatusBar.Name = "mainStatusBar";
			this.mainStatusBar.Size = new System.Drawing.Size(485, 22);
			this.mainStatusBar.TabIndex = 0;
			// 
			// imageListToolBar
			// 
			this.imageListToolBar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListToolBar.ImageSize = new System.Drawing.Size(32, 32);
			this.imageListToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolBar.ImageStream")));
			this.imageListToolBar.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mainTreeView
			// 
			this.mainTreeView.AllowDrop = true;
			this.mainTreeView.BackColor = System.Drawing.SystemColors.Window;
			this.mainTreeView.ContextMenu = this.mainContextMenu;
			this.mainTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainTreeView.HideSelection = false;
			this.mainTreeView.ImageList = this.imageListTree;
			this.mainTreeView.Indent = 19;
			this.mainTreeView.Location = new System.Drawing.Point(0, 42);
			this.mainTreeView.Name = "mainTreeView";
			this.mainTreeView.ShowRootLines = false;
			this.mainTreeView.Size = new System.Drawing.Size(200, 356);
			this.mainTreeView.Sorted = true;
			this.mainTreeView.TabIndex = 0;
			this.mainTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mainTreeView_MouseDown);
			this.mainTreeView.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.mainTreeView_AfterCollapse);
			this.mainTreeView.MouseHover += new System.EventHandler(this.mainTreeView_MouseHover);
			this.mainTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.mainTreeView_AfterSelect);
			this.mainTreeView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.mainTreeView_BeforeCollapse);
			this.mainTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.mainTreeView_DragEnter);
			this.mainTreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.mainTreeView_MouseMove);
			this.mainTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.mainTreeView_ItemDrag);
			this.mainTreeView.MouseLeave += new System.EventHandler(this.mainTreeView_MouseLeave);
			this.mainTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.mainTreeView_DragDrop);
			// 
			// imageListTree
			// 
			this.imageListTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListTree.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTree.ImageStream")));
			this.imageListTree.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mainTabControl
			// 
			this.mainTabControl.ContextMenu = this.tabContextMenu;
			this.mainTabControl.Controls.Add(this.tabPageOverview);
			this.mainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainTabControl.Location = new System.Drawing.Point(0, 0);
			this.mainTabControl.Multiline = true;
			this.mainTabControl.Name = "mainTabControl";
			this.mainTabControl.SelectedIndex = 0;
			this.mainTabControl.ShowToolTips = true;
			this.mainTabControl.Size = new System.Drawing.Size(696, 448);
			this.mainTabControl.TabIndex = 4;
			this.mainTabControl.Enter += new System.EventHandler(this.mainTabControl_Enter);
			this.mainTabControl.Leave += new System.EventHandler(this.mainTabControl_Leave);
			this.mainTabControl.SelectedIndexChanged += new System.EventHandler(this.mainTabControl_SelectedIndexChanged);
			// 
			// tabContextMenu
			// 
			this.tabContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemCloseThisTab});
			this.tabContextMenu.Popup += new System.EventHandler(this.tabContextMenu_Popup);
			// 
			// menuItemCloseThisTab
			// 
			this.menuItemCloseThisTab.Index = 0;
			this.menuItemCloseThisTab.Text = "&Close The Active Tab";
			this.menuItemCloseThisTab.Click += new System.EventHandler(this.menuItemCloseThisTab_Click);
			// 
			// tabPageOverview
			// 
			this.tabPageOverview.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageOverview.Controls.Add(this.pnlView);
			this.tabPageOverview.Controls.Add(this.splitterSide);
			this.tabPageOverview.Controls.Add(this.pnlSide);
			this.tabPageOverview.Controls.Add(this.pnlWB);
			this.tabPageOverview.Location = new System.Drawing.Point(4, 22);
			this.tabPageOverview.Name = "tabPageOverview";
			this.tabPageOverview.Size = new System.Drawing.Size(688, 422);
			this.tabPageOverview.TabIndex = 0;
			this.tabPageOverview.Text = "Overview";
			this.tabPageOverview.ToolTipText = "Overview";
			// 
			// pnlView
			// 
			this.pnlView.Controls.Add(this.mainWB);
			this.pnlView.Controls.Add(this.mainToolBar);
			this.pnlView.Controls.Add(this.mainStatusBar);
			this.pnlView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlView.Location = new System.Drawing.Point(203, 24);
			this.pnlView.Name = "pnlView";
			this.pnlView.Size = new System.Drawing.Size(485, 398);
			this.pnlView.TabIndex = 9;
			// 
			// mainWB
			// 
			this.mainWB.ContainingControl = this;
			this.mainWB.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainWB.Enabled = true;
			this.mainWB.Location = new System.Drawing.Point(0, 42);
			this.mainWB.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("mainWB.OcxState")));
			this.mainWB.Size = new System.Drawing.Size(485, 334);
			this.mainWB.TabIndex = 5;
			this.mainWB.Enter += new System.EventHandler(this.mainWB_Enter);
			this.mainWB.Leave += new System.EventHandler(this.mainWB_Leave);
			// 
			// mainToolBar
			// 
			this.mainToolBar.AllowDrop = true;
			this.mainToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.mainToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.tbbHome,
																						   this.tbbSyncItem,
																						   this.tbbCatchUp,
																						   this.tbbProperties,
																						   this.tbbIE,
																						   this.tbbWebTab});
			this.mainToolBar.ButtonSize = new System.Drawing.Size(32, 32);
			this.mainToolBar.Divider = false;
			this.mainToolBar.DropDownArrows = true;
			this.mainToolBar.ImageList = this.imageListWebTab;
			this.mainToolBar.Location = new System.Drawing.Point(0, 0);
			this.mainToolBar.Name = "mainToolBar";
			this.mainToolBar.ShowToolTips = true;
			this.mainToolBar.Size = new System.Drawing.Size(485, 42);
			this.mainToolBar.TabIndex = 8;
			this.mainToolBar.DragEnter += new System.Windows.Forms.DragEventHandler(this.mainToolBar_DragEnter);
			this.mainToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.mainToolBar_ButtonClick);
			this.mainToolBar.DragDrop += new System.Windows.Forms.DragEventHandler(this.mainToolBar_DragDrop);
			// 
			// tbbHome
			// 
			this.tbbHome.ImageIndex = 8;
			this.tbbHome.ToolTipText = "BlogExpress Summary";
			// 
			// tbbSyncItem
			// 
			this.tbbSyncItem.ImageIndex = 6;
			this.tbbSyncItem.ToolTipText = "Synchronize This Subscription";
			// 
			// tbbCatchUp
			// 
			this.tbbCatchUp.ImageIndex = 7;
			this.tbbCatchUp.ToolTipText = "Catch Up";
			// 
			// tbbProperties
			// 
			this.tbbProperties.ImageIndex = 5;
			this.tbbProperties.ToolTipText = "Properties";
			// 
			// tbbIE
			// 
			this.tbbIE.ImageIndex = 10;
			this.tbbIE.ToolTipText = "Open in Internet Explorer - Drag a link and drop it here";
			// 
			// tbbWebTab
			// 
			this.tbbWebTab.ImageIndex = 11;
			this.tbbWebTab.ToolTipText = "New Web Tab - Drag a link and drop it here";
			// 
			// imageListWebTab
			// 
			this.imageListWebTab.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListWebTab.ImageSize = new System.Drawing.Size(32, 32);
			this.imageListWebTab.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListWebTab.ImageStream")));
			this.imageListWebTab.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splitterSide
			// 
			this.splitterSide.Location = new System.Drawing.Point(200, 24);
			this.splitterSide.Name = "splitterSide";
			this.splitterSide.Size = new System.Drawing.Size(3, 398);
			this.splitterSide.TabIndex = 11;
			this.splitterSide.TabStop = false;
			// 
			// pnlSide
			// 
			this.pnlSide.Controls.Add(this.mainTreeView);
			this.pnlSide.Controls.Add(this.SideToolBar);
			this.pnlSide.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlSide.Location = new System.Drawing.Point(0, 24);
			this.pnlSide.Name = "pnlSide";
			this.pnlSide.Size = new System.Drawing.Size(200, 398);
			this.pnlSide.TabIndex = 10;
			// 
			// SideToolBar
			// 
			this.SideToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.SideToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.tbbNewSubscription,
																							this.tbbNewCategory,
																							this.tbbNewWebTab,
																							this.tbbSyncAll,
																							this.tbbDonation});
			this.SideToolBar.ButtonSize = new System.Drawing.Size(32, 32);
			this.SideToolBar.Divider = false;
			this.SideToolBar.DropDownArrows = true;
			this.SideToolBar.ImageList = this.imageListToolBar;
			this.SideToolBar.Location = new System.Drawing.Point(0, 0);
			this.SideToolBar.Name = "SideToolBar";
			this.SideToolBar.ShowToolTips = true;
			this.SideToolBar.Size = new System.Drawing.Size(200, 42);
			this.SideToolBar.TabIndex = 9;
			this.SideToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.SideToolBar_ButtonClick);
			// 
			// tbbNewSubscription
			// 
			this.tbbNewSubscription.ImageIndex = 0;
			this.tbbNewSubscription.ToolTipText = "New Subscription";
			// 
			// tbbNewCategory
			// 
			this.tbbNewCategory.ImageIndex = 1;
			this.tbbNewCategory.ToolTipText = "New Category";
			// 
			// tbbNewWebTab
			// 
			this.tbbNewWebTab.ImageIndex = 2;
			this.tbbNewWebTab.ToolTipText = "New Web Tab";
			// 
			// tbbSyncAll
			// 
			this.tbbSyncAll.ImageIndex = 3;
			this.tbbSyncAll.ToolTipText = "Synchronize All";
			// 
			// tbbDonation
			// 
			this.tbbDonation.ImageIndex = 4;
			this.tbbDonation.ToolTipText = "Donation - Please support BlogExpress";
			// 
			// pnlWB
			// 
			this.pnlWB.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.pnlWB.Controls.Add(this.lblTitle);
			this.pnlWB.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlWB.Location = new System.Drawing.Point(0, 0);
			this.pnlWB.Name = "pnlWB";
			this.pnlWB.Size = new System.Drawing.Size(688, 24);
			this.pnlWB.TabIndex = 6;
			// 
			// lblTitle
			// 
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTitle.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(222)));
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(688, 24);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SyncTimer
			// 
			this.SyncTimer.Enabled = true;
			this.SyncTimer.Tick += new System.EventHandler(this.SyncTimer_Tick);
			// 
			// mainNotifyIcon
			// 
			this.mainNotifyIcon.ContextMenu = this.trayContextMenu;
			this.mainNotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("mainNotifyIcon.Icon")));
			this.mainNotifyIcon.Text = "BlogExpress";
			this.mainNotifyIcon.MouseMove += new System.Windows.Forms.MouseEventHandler(this.mainNotifyIcon_MouseMove);
			this.mainNotifyIcon.DoubleClick += new System.EventHandler(this.mainNotifyIcon_DoubleClick);
			this.mainNotifyIcon.Click += new System.EventHandler(this.mainNotifyIcon_Click);
			// 
			// trayContextMenu
			// 
			this.trayContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.trayMenuShow,
																							this.menuItem11,
																							this.trayMenuExit});
			this.trayContextMenu.Popup += new System.EventHandler(this.trayContextMenu_Popup);
			// 
			// trayMenuShow
			// 
			this.trayMenuShow.Index = 0;
			this.trayMenuShow.Text = "&Show BlogExpress";
			this.trayMenuShow.Click += new System.EventHandler(this.trayMenuShow_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 1;
			this.menuItem11.Text = "-";
			// 
			// trayMenuExit
			// 
			this.trayMenuExit.Index = 2;
			this.trayMenuExit.Text = "E&xit";
			this.trayMenuExit.Click += new System.EventHandler(this.trayMenuExit_Click);
			// 
			// panel5
			// 
			this.panel5.BackColor = System.Drawing.SystemColors.Control;
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(0, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(696, 1);
			this.panel5.TabIndex = 9;
			// 
			// mainPanel
			// 
			this.mainPanel.Controls.Add(this.mainTabControl);
			this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainPanel.Location = new System.Drawing.Point(0, 1);
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.Size = new System.Drawing.Size(696, 448);
			this.mainPanel.TabIndex = 11;
			// 
			// mainToolTip
			// 
			this.mainToolTip.AutomaticDelay = 100;
			this.mainToolTip.AutoPopDelay = 5000;
			this.mainToolTip.InitialDelay = 10000;
			this.mainToolTip.ReshowDelay = 100;
			// 
			// mainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(696, 449);
			this.Controls.Add(this.mainPanel);
			this.Controls.Add(this.panel5);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "mainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
			this.Text = "BlogExpress Reader";
			this.Resize += new System.EventHandler(this.mainForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.mainForm_Closing);
			this.Activated += new System.EventHandler(this.mainForm_Activated);
			this.Deactivate += new System.EventHandler(this.mainForm_Deactivate);
			this.mainTabControl.ResumeLayout(false);
			this.tabPageOverview.ResumeLayout(false);
			this.pnlView.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.mainWB)).EndInit();
			this.pnlSide.ResumeLayout(false);
			this.pnlWB.ResumeLayout(false);
			this.mainPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The WebBrowser ActiveX control, the clipboard and drag and drop all require a
		/// single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The caption searched for is the Text that InitializeComponent gives this form, so
			// any open window of this program matches it.
			if (FindWindow(null, "BlogExpress Reader") != IntPtr.Zero)
			{
				MessageBox.Show(Form.ActiveForm, "BlogExpress is already running.", "BlogExpress Running Detected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				Application.Exit();
			}
			else
			{
				mainForm theMainForm = new mainForm();

				// The constructor has already shown the reading error; the form is closed without
				// starting a message loop.
				if (!theMainForm.loadingSuccess)
					theMainForm.Close();
				else
					Application.Run(theMainForm);
			}
		} 

		public void BeforeNavigate(
			string URL, 
			int Flags, 
			string TargetFrameName, 
			ref object PostData, 
			string Headers, 
			ref bool Cancel)
		{
			if (Regex.IsMatch(URL, "^http"))
			{
				Cancel = true;
				OpenWebTab("...", URL);
				// With SwingWebTab on, the overview tab is selected again after a half-second
				// pause, so the new tab is opened behind it.
				if (this.optionRecord.SwingWebTab)
				{
					System.Threading.Thread.Sleep(500);
					this.mainTabControl.SelectedTab = this.mainTabControl.TabPages[0];
				}
			}
			else if (Regex.IsMatch(URL, "^subscription"))
			{
				Cancel = true;

				TreeNode foundNode = findNodeByHandle(mainTreeView.Nodes[0], Regex.Replace(Regex.Replace(URL, "^subscription://",""), "/$",""));
				this.mainTreeView.SelectedNode = (foundNode != null)? foundNode : this.mainTreeView.Nodes[0];
				this.ViewNodeHtml(this.mainTreeView.SelectedNode);

			}
			else if (Regex.IsMatch(URL, "^catchup"))
			{
				Cancel = true;

				// The node found is caught up directly, and the selected node's page is then
				// regenerated so its counts show the change.
				TreeNode foundNode = findNodeByHandle(mainTreeView.Nodes[0], Regex.Replace(Regex.Replace(URL, "^catchup://",""), "/$",""));
				this.doCatchUp(foundNode);
				this.ViewNodeHtml(this.mainTreeView.SelectedNode);

			}
		}
		public void PropertyChange(string Property)
		{
		}
		public void NavigateComplete(string URL)
		{
		}
		public void WindowActivate()
		{
		}
		public void FrameBeforeNavigate(
			string URL, 
			int Flags, 
			string TargetFrameName, 
			ref object PostData,
			string Headers, 
			ref bool Cancel)
		{
		}
		public void NewWindow(
			string URL, 
			int Flags, 
			string TargetFrameName, 
			ref object PostData,
			string Headers, 
			ref bool Processed)
		{
		}
		public void FrameNewWindow(
			string URL, 
			int Flags,
			string TargetFrameName, 
			ref object PostData,
			string Headers, 
			ref bool Processed)
		{
		}
		/// <summary>
		/// The tooltip gets the full title, while the tab text is cut to 20 characters plus "...".
		/// For example, "A very long blog title here" becomes "A very long blog tit...". The
		/// generated page's title "blogview.html" shows as plain "Overview".
		/// </summary>
		public void TitleChange(string Text)
		{
			this.mainTabControl.TabPages[0].ToolTipText = "Overview: " + Text;
			if (Text.Length > 20)
				Text = Text.Substring(0, 20) + "...";
			if (Text != "blogview.html")
			{
				this.mainTabControl.TabPages[0].Text = "Overview: " + Text;
			}
			else
			{
				this.mainTabControl.TabPages[0].Text = "Overview";
			}
		}
		public void DownloadBegin()
		{
		}
		public void DownloadComplete()
		{
		}
		public void WindowMove()
		{
		}
		public void WindowResize()
		{
		}
		public void Quit(ref bool Cancel)
		{
		}
		public void ProgressChange(
			int Progress, 
			int ProgressMax)
		{
		}
		public void StatusTextChange(string Text)
		{
			if (Text == string.Empty || Text == "Done")
			{
				mainStatusBar.Hide();
				this.lblTitle.Text = ((BlogView) this.mainTreeView.SelectedNode.Tag).Content.title;
			}
			else
			{
				if(((BlogView)this.mainTreeView.SelectedNode.Tag).Content.NodeType == NodeTypes.Subscription && Regex.IsMatch(Text, "^subscription") == false)
					this.lblTitle.Text = Text;
			}
		}
		public void CommandStateChange(
			int Command, 
			bool Enable)
		{
		}   
		public void FrameNavigateComplete(string URL)
		{
		}
		
		/// <summary>
		/// Flattens the tree into nested ArrayLists. A node without children becomes its
		/// NodeContent, and a node with children becomes a two-element list of its NodeContent and
		/// the list of its children. For example, a root holding category A (feeds f1 and f2) and
		/// an empty category B gives [[root, [[A, [f1, f2]], B]]]. TagIntake reads the same shape
		/// back.
		/// </summary>
		private ArrayList TagExtractor(TreeNodeCollection Nodes)
		{
			ArrayList outArray = new ArrayList();
			foreach(TreeNode child in Nodes)
			{
				if (child.Nodes.Count == 0)
					outArray.Add(((BlogView) child.Tag).Content);
				else
				{
					ArrayList childLoad = new ArrayList();
					childLoad.Add(((BlogView) child.Tag).Content);
					childLoad.Add(TagExtractor(child.Nodes));
					outArray.Add(childLoad);
				}
			}
			return outArray;
		}
		/// <summary>
		/// Writes the whole tree to the serial file, replacing what was there. It returns false
		/// without writing when the startup read failed.
		/// </summary>
		public bool SerializeData()
		{
			if (!this.loadingSuccess)
				return false;
			
			Cursor currentCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			bool doneFlag = false;

			//The best way to serialize the tag? try array way
			ArrayList objHolder = new ArrayList();

			// The whole forest is wrapped in one more ArrayList, which is why DeserializeData
			// reads objHolder[0].
			objHolder.Add(TagExtractor(mainTreeView.Nodes));

			IFormatter formatter = new BinaryFormatter();
			// FileMode.Create truncates an existing file, so the file always holds only the latest
			// tree.
			Stream stream = new FileStream(this.optionRecord.serialFile.ToString(), FileMode.Create, FileAccess.Write, FileShare.None);
			formatter.Serialize(stream, objHolder);
			if (stream!= null && formatter != null)
				doneFlag = true;
			stream.Close();
			// The caller's cursor is restored, so a wait cursor set by an outer operation survives
			// the save.
			this.Cursor = currentCursor;
			return doneFlag;
		}
		/// <summary>
		/// Rebuilds tree nodes from the shape TagExtractor writes, adding each entry to Nodes.
		/// Images are 0 and 1 for the root, 2 and 3 for a category and 4 and 5 for a subscription.
		/// A plain entry gets the full BlogView constructor with its feed data. An entry with
		/// children gets the short constructor, which passes only type, title and description.
		/// </summary>
		private bool TagIntake(ArrayList al_in, TreeNodeCollection Nodes)
		{
			int tnInserted;
			int[] iconTable;
			NodeContent tmpnc;
			for (int i=0; i<al_in.Count; i++)
			{
				//If part is if the object is NodeContent type, meaning it's category or subscription node
				//Else part is if the object is ArrayLIst type, meaning it's category node with childs
				if (al_in[i].GetType() == Type.GetType("BlogExpress.NodeContent"))
				{
					tmpnc = (NodeContent) al_in[i];

					//set image index of the new node
					if (tmpnc.NodeType == NodeTypes.Root)
					{
						iconTable = new int[] {0, 1};
					}
					else if (tmpnc.NodeType == NodeTypes.Category)
					{
						iconTable = new int[] {2, 3};
					}
					else
					{
						// A plain entry that is neither root nor category is a subscription; an
						// empty category is caught by the branch above, because it is saved as a
						// plain entry.
						iconTable = new int[] {4, 5};
					}

					//add the new node and save the index
					tnInserted = Nodes.Add(new TreeNode(tmpnc.title, iconTable[0], iconTable[1]));
					
					//set tag of the new node
					Nodes[tnInserted].Tag = new BlogView(tmpnc.NodeType,
						tmpnc.FeedAddr, tmpnc.title, tmpnc.link, 
						tmpnc.description, tmpnc.pubDate, 
						tmpnc.lastBuildDate, tmpnc.ttl, tmpnc.image_url,
						tmpnc.textInput, Nodes[tnInserted], 
						tmpnc.ItemList, tmpnc.SavedItemList, tmpnc.CanSync, tmpnc.lastSyncDate);
				}
				else
				{
					tmpnc = (NodeContent) ((ArrayList) al_in[i])[0];

					//set image index of the new node
					if (tmpnc.NodeType == NodeTypes.Root)
					{
						iconTable = new int[] {0, 1};
					}
					else 
					{
						iconTable = new int[] {2, 3};
					}

					//add the new node and save the index
					tnInserted = Nodes.Add(new TreeNode(tmpnc.title, iconTable[0], iconTable[1]));

					//set tag of the new node
					Nodes[tnInserted].Tag = new BlogView(tmpnc.NodeType,
						tmpnc.title, tmpnc.description, Nodes[tnInserted]);

					//do this tag again
					if (((ArrayList) al_in[i])[1] != null)
					{
						// The second element holds the children's list, which is rebuilt under the
						// node just added.
						TagIntake((ArrayList) ((ArrayList) al_in[i])[1], Nodes[tnInserted].Nodes);
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Reads the serial file and fills the empty tree. It returns true only when the file
		/// deserializes to an ArrayList and TagIntake completes.
		/// </summary>
		private bool DeserializeData()
		{
			bool doneFlag = false;

			ArrayList objHolder = null;

			//Deserialize treeview
			//The best way to deserialize the tag? try array way
			IFormatter formatter = new BinaryFormatter();
			Stream stream = new FileStream(this.optionRecord.serialFile.ToString(), FileMode.Open, FileAccess.Read, FileShare.Read);
			try
			{
				// A corrupt or incompatible file leaves objHolder null, and the method then reports
				// failure instead of throwing.
				objHolder = (ArrayList) formatter.Deserialize(stream);
			}
			catch
			{
			}
			if (stream!= null && formatter != null && objHolder != null)
				doneFlag = true;
			stream.Close();
			
			if (doneFlag)
			{
				// An exception while rebuilding reports failure: the tree may be only partly
				// filled, and must not be saved over the file.
				try
				{
					//Reproduce tag from objHolder using original way
					doneFlag = TagIntake((ArrayList) objHolder[0], mainTreeView.Nodes);
				}
				catch
				{
					doneFlag = false;
				}
			}
			return doneFlag;
		}
		
		/// <summary>
		/// Restores window placement and options from the registry. Each value is read in its own
		/// try, so a missing or wrongly typed value keeps its default. Flags are stored as
		/// integers, where 1 means on.
		/// </summary>
		private void applyStates()
		{
			// CreateSubKey opens the key or creates it empty, so a first run reads no values and
			// every default applies.
			RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\BlogExpress\Reader");
			// The saved place and sizes are the window's own, not to be scaled to the font at load.
			this.AutoScale = false;

			int x = 0, y = 0;
			try
			{
				x = (int) regKey.GetValue("mainX");
				y = (int) regKey.GetValue("mainY");
			}
			catch
			{
			}

			// A saved position is used only when it lies inside some screen. For example, (2000,
			// 100) with a single 1920-pixel-wide screen is ignored, and the default placement
			// stays. A coordinate of 0 counts as unsaved.
			if (x != 0 && y != 0)
			{
				foreach( Screen s in Screen.AllScreens)
				{
					if ( x >= s.Bounds.Left && x <= s.Bounds.Right &&
						y >= s.Bounds.Top && y <= s.Bounds.Bottom)
					{
						this.StartPosition = FormStartPosition.Manual;
						this.DesktopLocation = new Point(x, y);
					}
				}
			}

			int w = 0, h = 0; 
			try
			{
				w = (int) regKey.GetValue("mainWidth");
				h = (int) regKey.GetValue("mainHeight");
			}
			catch
			{
			}
			if (w != 0 && h != 0)
			{
				// The saved size is applied to the client area, matching what saveStates and
				// mainForm_Resize write.
				this.ClientSize = new Size(w, h);
			}

			int ws = 0; 
			try
			{
				ws = (int) regKey.GetValue("winState");
			}
			catch
			{
			}
			// A 1 is written by saveStates only for a maximized window; anything else leaves the
			// state normal.
			if (ws == 1)
			{
				this.WindowState = FormWindowState.Maximized;
			}

			try
			{
				this.pnlSide.Size = new Size( (int) regKey.GetValue("plWidth"), this.pnlSide.Size.Height);
			}
			catch
			{
			}

			try
			{
				optionRecord.BEDir = regKey.GetValue("BEDir").ToString();
			}
			catch
			{
			}
			
			// Defaults differ by option: AutoSync, ShowTooltip and leftPanel start on, while
			// UseProxy, SyncAtStartUp, SwingWebTab and Notify start off.
			int tmpOption = 1;
			try
			{
				tmpOption = (int) regKey.GetValue("AutoSync");
			}
			catch
			{
			}
			this.optionRecord.AutoSync = (tmpOption==1);
			tmpOption = 0;
			try
			{
				tmpOption = (int) regKey.GetValue("UseProxy");
			}
			catch
			{
			}
			this.optionRecord.UseProxy = (tmpOption==1);
			tmpOption = 1;
			try
			{
				tmpOption = (int) regKey.GetValue("ShowTooltip");
			}
			catch
			{
			}
			this.optionRecord.ShowTooltip = (tmpOption==1);
			tmpOption = 0;
			try
			{
				tmpOption = (int) regKey.GetValue("SyncAtStartUp");
			}
			catch
			{
			}
			this.optionRecord.SyncAtStartUp = (tmpOption==1);
			tmpOption = 0;
			try
			{
				tmpOption = (int) regKey.GetValue("SwingWebTab");
			}
			catch
			{
			}
			this.optionRecord.SwingWebTab = (tmpOption==1);

			// The default interval is whatever optionRecord already holds; a stored value replaces
			// it.
			tmpOption = this.optionRecord.SyncInterval;
			try
			{
				tmpOption = (int) regKey.GetValue("SyncInterval");
			}
			catch
			{
			}
			// The interval is clamped to 5 through 360 minutes, so a stored 1 becomes 5 and 1000
			// becomes 360. In setSyncTimer, 360 minutes becomes 21,600,000 ms.
			if (tmpOption > 360)
				tmpOption = 360;
			if (tmpOption < 5)
				tmpOption = 5;
			this.optionRecord.SyncInterval = tmpOption;

			tmpOption = 0;
			try
			{
				tmpOption = (int) regKey.GetValue("Notify");
			}
			catch
			{
			}
			this.optionRecord.Notify = (tmpOption==1);

			tmpOption = 1;
			try
			{
				tmpOption = (int) regKey.GetValue("leftPanel");
			}
			catch
			{
			}
			this.optionRecord.leftPanel = (tmpOption==1);
			// The splitter is docked to the same side as the panel, so it stays between the tree
			// and the browser.
			if (this.optionRecord.leftPanel)
			{
				this.pnlSide.Dock = DockStyle.Left;
				this.splitterSide.Dock = DockStyle.Left;
			}
			else
			{
				this.pnlSide.Dock = DockStyle.Right;
				this.splitterSide.Dock = DockStyle.Right;
			}

			try
			{
				// A missing value casts to null, so the proxy settings become null rather than
				// keeping an earlier value.
				optionRecord.ProxyAddress = (string) regKey.GetValue("ProxyAddress");
			}
			catch
			{
			}
			try
			{
				optionRecord.ProxyPort = (string) regKey.GetValue("ProxyPort");
			}
			catch
			{
			}
			
			regKey.Close();
		}
		/// <summary>
		/// Writes back the values applyStates reads, each in its own try, so one failed write does
		/// not stop the rest.
		/// </summary>
		private void saveStates()
		{
			RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\BlogExpress\Reader");
			if (this.optionRecord.BEDir != null)
			{
				try
				{
					regKey.SetValue("BEDir", this.optionRecord.BEDir);
				}
				catch
				{
				}
			}

			int tmpOption = (optionRecord.AutoSync? 1:0);
			try
			{
				regKey.SetValue("AutoSync", tmpOption);
			}
			catch
			{
			}
			tmpOption = (optionRecord.UseProxy? 1:0);
			try
			{
				regKey.SetValue("UseProxy", tmpOption);
			}
			catch
			{
			}
			tmpOption = (optionRecord.ShowTooltip? 1:0);
			try
			{
				regKey.SetValue("ShowTooltip", tmpOption);
			}
			catch
			{
			}
			tmpOption = (optionRecord.SyncAtStartUp? 1:0);
			try
			{
				regKey.SetValue("SyncAtStartUp", tmpOption);
			}
			catch
			{
			}
			tmpOption = (optionRecord.SwingWebTab? 1:0);
			try
			{
				regKey.SetValue("SwingWebTab", tmpOption);
			}
			catch
			{
			}
			try
			{
				regKey.SetValue("SyncInterval", optionRecord.SyncInterval);
			}
			catch
			{
			}

			tmpOption = (optionRecord.Notify? 1:0);
			try
			{
				regKey.SetValue("Notify", tmpOption);
			}
			catch
			{
			}

			tmpOption = (optionRecord.leftPanel? 1:0);
			try
			{
				regKey.SetValue("leftPanel", tmpOption);
			}
			catch
			{
			}

			try
			{
				regKey.SetValue("ProxyAddress", optionRecord.ProxyAddress);
			}
			catch
			{
			}
			try
			{
				regKey.SetValue("ProxyPort", optionRecord.ProxyPort);
			}
			catch
			{
			}
			
			// For a maximized window only the flag is written; the normal position and size last
			// saved by the Move and Resize handlers stay in place for the next restore.
			if (this.WindowState == FormWindowState.Maximized)
			{
				try
				{
					regKey.SetValue("winState", 1);
				}
				catch
				{
				}
			}
			else
			{
				try
				{
					// FormWindowState.Normal is 0, which applyStates reads as not maximized.
					regKey.SetValue("winState", (int) FormWindowState.Normal);
				}
				catch
				{
				}
				// A minimized window records Normal but writes no position or size, so the values
				// from its last normal state remain.
				if (this.WindowState == FormWindowState.Normal)
				{
					try
					{
						regKey.SetValue("mainX", this.DesktopLocation.X);
						regKey.SetValue("mainY", this.DesktopLocation.Y);
					}
					catch
					{
					}
					try
					{
						regKey.SetValue("mainWidth", this.ClientSize.Width);
						regKey.SetValue("mainHeight", this.ClientSize.Height);
					}
					catch
					{
					}
				}
			}
			regKey.Close();
		}
		
		/// <summary>
		/// Sets menu texts and enabled states for a node type. The titles come from the selected
		/// node, and "&amp;" becomes "and" because "&amp;" in menu text marks an access key.
		/// </summary>
		private void arrangeMenuItems(NodeTypes selectedItem)
		{
			string selectedTitle = Regex.Replace(((BlogView) this.mainTreeView.SelectedNode.Tag).Content.title, "&", "and");
			// Merging into a subscription goes into its parent category, as doOpmlMerge does, so
			// the menu names the parent.
			if (selectedItem == NodeTypes.Subscription)
			{
				string parentTitle = Regex.Replace(((BlogView) this.mainTreeView.SelectedNode.Parent.Tag).Content.title, "&", "and");
				menuItemImportOPML.Text = "from OPML to '" + parentTitle + "'";
				menuItemMergeOPML.Text = "from OPML to '" + parentTitle + "'";
			}
			else
			{
				menuItemImportOPML.Text = "from OPML to '" + selectedTitle + "'";
				menuItemMergeOPML.Text = "from OPML to '" + selectedTitle + "'";
			}
			menuItemExportOPML.Text = "from '" + selectedTitle + "' to OPML";
			menuItemExportHTML.Text = "from '" + selectedTitle + "' to HTML";

			// Catch Up is enabled only when the selected node or a node below it has new items.
			if (CountNew(this.mainTreeView.SelectedNode) > 0)
			{
				this.menuItemCatchUp.Enabled = true;
				this.tbbCatchUp.Enabled = true;
			}
			else
			{
				this.menuItemCatchUp.Enabled = false;
				this.tbbCatchUp.Enabled = false;
			}
			
			// The root allows no editing; a category can be cut, deleted and renamed; only a
			// subscription can also copy its feed address and open properties.
			switch(selectedItem)
			{
				case NodeTypes.Root:
					menuItemCut.Enabled = false;
					menuItemCopy.Enabled = false;
					menuItemDelete.Enabled = false;
					menuItemRename.Enabled = false;
					menuItemProperties.Enabled = false;
					this.tbbProperties.Enabled = false;
					break;
				case NodeTypes.Category:
					menuItemCut.Enabled = true;
					menuItemCopy.Enabled = false;
					menuItemDelete.Enabled = true;
					menuItemRename.Enabled = true;
					menuItemProperties.Enabled = false;
					this.tbbProperties.Enabled = false;
					break;
				case NodeTypes.Subscription:
					menuItemCut.Enabled = true;
					menuItemCopy.Enabled = true;
					menuItemDelete.Enabled = true;
					menuItemRename.Enabled = true;
					menuItemProperties.Enabled = true;
					this.tbbProperties.Enabled = true;
					break;
			}
		}

		/// <summary>
		/// The tab page is added last and selected before navigating, so SelectedTab is the new
		/// page when Navigate is called.
		/// </summary>
		public void OpenWebTab(string Title, string URL)
		{
			this.mainTabControl.TabPages.Add(new WebTabPage(Title, URL, this));
			int idxNewTab = this.mainTabControl.TabPages.Count - 1;
			this.mainTabControl.SelectedTab = this.mainTabControl.TabPages[idxNewTab];
			((WebTabPage) this.mainTabControl.SelectedTab).Navigate(URL);
		}

		/// <summary>
		/// Starts a separate Internet Explorer through COM, makes it visible and navigates it; the
		/// optional navigation arguments are passed as null.
		/// </summary>
		public void OpenBrowser(string url)
		{
			object Empty = null;

			InternetExplorer IEApp = new InternetExplorerClass();

			SHDocVw.IWebBrowserApp axWebApp = IEApp;
			axWebApp.Visible = true;
			axWebApp.Navigate(url, ref Empty, ref Empty, ref Empty, ref Empty);  
		}

		/// <summary>
		/// Searches depth-first below baseTN, not baseTN itself, for a node whose handle text
		/// equals strHandle. A later match replaces an earlier one, and the result is null when
		/// nothing matches.
		/// </summary>
		private TreeNode findNodeByHandle(TreeNode baseTN, string strHandle)
		{
			TreeNode findNode = null;

			foreach(TreeNode tn in baseTN.Nodes)
			{
				if (tn.Handle.ToString() == strHandle)
					findNode = tn;
				if(tn.Nodes.Count > 0)
				{
					TreeNode findNodeInner = this.findNodeByHandle(tn, strHandle);

					if (findNodeInner != null)
						findNode = findNodeInner;
				}
			}
			return findNode;
		}

		/// <summary>
		/// Checks only the direct children of tn, by exact text; a null tn gives false.
		/// </summary>
		private bool LabelExist(TreeNode tn, string Label)
		{
			bool boolExist = false;
			for(int i = 0; !boolExist && tn != null && i < tn.Nodes.Count; i++)
			{
				if (tn.Nodes[i].Text == Label) boolExist = true;							
			}
			return boolExist;
		}

		private void doDonation()
		{
			this.OpenWebTab("Donation", "http://reader-home.example/donation");
		}

		/// <summary>
		/// The parent is selected before the removal, so the selection never refers to a node that
		/// has left the tree. The tree is then saved and the parent's page shown.
		/// </summary>
		private void doNodeDelete(TreeView tv, TreeNode delNode)
		{
			tv.BeginUpdate();
			tv.SelectedNode = delNode.Parent;
			delNode.Remove();
			SerializeData();
			tv.EndUpdate();
			this.ViewNodeHtml(tv.SelectedNode);
		}

		/// <summary>
		/// Replaces the node with a renamed clone under the same parent. ReassignNodeTag points the
		/// tags of the clone and its descendants at their new nodes. The parent is collapsed, and
		/// the renamed node is selected, expanded and saved. Undo of a rename calls this again with
		/// the old text.
		/// </summary>
		public void doRename(TreeNode renamedNode, string newName)
		{
			TreeView tv = renamedNode.TreeView;
			tv.BeginUpdate();
			TreeNode newNode = (TreeNode) renamedNode.Clone();
			TreeNode pNode = renamedNode.Parent;
			renamedNode.Remove();
			newNode.Text = newName;
			((BlogView) newNode.Tag).Content.title = newName;
			int newNodeIdx = pNode.Nodes.Add(newNode);
			ReassignNodeTag(pNode.Nodes[newNodeIdx]);
			pNode.Collapse();
			tv.SelectedNode = pNode.Nodes[newNodeIdx];
			tv.SelectedNode.Expand();
			tv.SelectedNode.EnsureVisible();
			SerializeData();
			tv.EndUpdate();
		}

		/// <summary>
		/// The BlogView does the catching up for one subscription.
		/// </summary>
		private void doCatchUp(TreeNode Node)
		{
			((BlogView) Node.Tag).CatchUp();
		}
		/// <summary>
		/// Catches up one subscription, or every subscription below a root or category, then saves
		/// the tree and redraws the selected node's page.
		/// </summary>
		private void doCatchUpClick(TreeNode Node)
		{
			this.Cursor = Cursors.WaitCursor;
			if (((BlogView) Node.Tag).Content.NodeType == NodeTypes.Subscription)
			{
				doCatchUp(Node);
			}
			else
			{
				doCatchUpAll(Node.Nodes);
				this.sbarPanel[0].Text = "Done";
			}
			SerializeData();
			this.ViewNodeHtml(this.mainTreeView.SelectedNode);
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Walks the whole subtree, naming each child in the status bar as it is reached, and
		/// recurses into every non-subscription node.
		/// </summary>
		private void doCatchUpAll(TreeNodeCollection Nodes)
		{
			foreach(TreeNode child in Nodes)
			{
				this.sbarPanel[0].Text = "Catching up " + ((BlogView) child.Tag).Content.title + "...";
				if (((BlogView) child.Tag).Content.NodeType == NodeTypes.Subscription)
				{
					doCatchUp(child);
				}
				else
				{
					doCatchUpAll(child.Nodes);
				}
			}
		}
		/// <summary>
		/// True when TargetNode lies anywhere below Node. Node itself is not counted, so callers
		/// compare the two separately.
		/// </summary>
		private bool ContainsAll(TreeNode Node, TreeNode TargetNode)
		{
			bool foundFlag = Node.Nodes.Contains(TargetNode);
			if (foundFlag == false && Node.Nodes.Count > 0)
			{
				foreach(TreeNode nextNode in Node.Nodes)
				{
					if (foundFlag == false)
						foundFlag = ContainsAll(nextNode, TargetNode);
				}
			}
			return foundFlag;
		}

		/// <summary>
		/// Points each BlogView's TNode at its own node, through the whole subtree, after nodes
		/// have been cloned or re-added.
		/// </summary>
		private void ReassignNodeTag(TreeNode Node)
		{
			((BlogView) Node.Tag).TNode = Node;
			foreach(TreeNode child in Node.Nodes)
			{
				ReassignNodeTag(child);
			}
		}
		/// <summary>
		/// Moves Node under TargetNode by adding a clone there and removing the original. A target
		/// that is a subscription means its category. Moving a node into itself, below itself or
		/// into its current parent is refused with a message. Undo gets the old parent and the new
		/// node, so it moves the node back the same way.
		/// </summary>
		private void doMove(TreeNode Node, TreeNode TargetNode)
		{
			ArrayList savedNodes = new ArrayList();
			savedNodes.Add(Node.Parent);
			if (((BlogView) TargetNode.Tag).Content.NodeType == NodeTypes.Subscription)
				TargetNode = TargetNode.Parent;
			
			if (ContainsAll(Node, TargetNode) || Node == TargetNode)
			{
				MessageBox.Show(this, "Cannot move an item '" + Node.Text + "' to its subitem '" + TargetNode.Text + "'.", "Moving Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				TargetNode.TreeView.BeginUpdate();
				TreeNode newNode = (TreeNode) Node.Clone();
				if (Node.Parent != TargetNode)
				{
					Node.Remove();
					int newIdx = TargetNode.Nodes.Add(newNode);
					ReassignNodeTag(TargetNode.Nodes[newIdx]);
					TargetNode.Nodes[newIdx].Expand();
					TargetNode.Nodes[newIdx].EnsureVisible();
					TargetNode.TreeView.SelectedNode = TargetNode.Nodes[newIdx];
					SerializeData();
					savedNodes.Add(TargetNode.Nodes[newIdx]);
					undoRecorder.Record("Move", savedNodes);
				}
				else
				{
					MessageBox.Show(this, "Cannot move the selected item. The destination category is the same as the source category.", "Moving Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				TargetNode.TreeView.EndUpdate();
			}
		}

		/// <summary>
		/// Menus are arranged from the selected node's type while the page is generated for Node.
		/// The page is written over the same temp file each time and then loaded; a failed
		/// navigation is ignored, and the bold fonts of the whole tree are refreshed.
		/// </summary>
		public void ViewNodeHtml(TreeNode Node)
		{
			this.arrangeMenuItems(((BlogView) this.mainTreeView.SelectedNode.Tag).Content.NodeType);
			this.lblTitle.Text = ((BlogView) Node.Tag).Content.title;

			StreamWriter swHtml = new StreamWriter(this.optionRecord.tempCollection.TempDir + "blogview.html", false);
			swHtml.Write(((BlogView) Node.Tag).CompleteHtml(this.optionRecord.ThemeFileCSS));
			swHtml.Close();

			object Empty = null;
			try
			{
				mainWB.Navigate(this.optionRecord.tempCollection.TempDir + "blogview.html", ref Empty , ref Empty, ref Empty, ref Empty);
			}
			catch
			{
			}

			AdjustBoldTreeNode(this.mainTreeView.Nodes);
		}

		/// <summary>
		/// Sets a bold font on each node that can sync and has new items, and a regular font on the
		/// others that can sync. Children are visited only below nodes that can sync.
		/// </summary>
		private void AdjustBoldTreeNode(TreeNodeCollection rootNodes)
		{
			foreach(TreeNode tn in rootNodes)
			{
				if (((BlogView) tn.Tag).Content.CanSync)
				{
					// The font of the last refresh is released once the new one is set; a node that
					// has none yet gives the tree's own.
					System.Drawing.Font oldFont = tn.NodeFont;
					if (((BlogView) tn.Tag).CountNew > 0)
					{
						tn.NodeFont = new System.Drawing.Font(tn.TreeView.Font, System.Drawing.FontStyle.Bold);
					}
					else
					{
						tn.NodeFont = new System.Drawing.Font(tn.TreeView.Font, System.Drawing.FontStyle.Regular);
					}
					if (oldFont != null && oldFont != tn.TreeView.Font)
						oldFont.Dispose();
					if (tn.Nodes.Count > 0)
					{
						this.AdjustBoldTreeNode(tn.Nodes);
					}
				}
			}
		}

		/// <summary>
		/// Builds nested HTML list items with every text and address HTML-encoded. For example,
		/// category "News" holding feed "A &amp; B" gives
		/// "&lt;li&gt;News\n&lt;ul&gt;\n&lt;li&gt;&lt;a href=...&gt;A &amp;amp; B&lt;/a&gt; (feed
		/// link)&lt;/li&gt;\n&lt;/ul&gt;\n&lt;/li&gt;\n".
		/// </summary>
		private string GenHtmlList(TreeNode tn)
		{
			string outStr = "";
			if (((BlogView) tn.Tag).Content.NodeType != NodeTypes.Subscription)
			{
				outStr += "<li>" + System.Net.WebUtility.HtmlEncode(((BlogView) tn.Tag).Content.title) + "\n<ul>\n";
				foreach(TreeNode subnode in tn.Nodes)
				{
					outStr += this.GenHtmlList(subnode);
				}
				outStr += "</ul>\n</li>\n";
			}
			else
			{
				outStr += "<li>";
				outStr += "<a href=\"" + System.Net.WebUtility.HtmlEncode(((BlogView) tn.Tag).Content.link) + "\">";
				outStr += System.Net.WebUtility.HtmlEncode(((BlogView) tn.Tag).Content.title) + "</a>";
				outStr += " (<a href=\"" + System.Net.WebUtility.HtmlEncode(((BlogView) tn.Tag).Content.FeedAddr) + "\">" + System.Net.WebUtility.HtmlEncode(((BlogView) tn.Tag).Content.FeedAddr) + "</a>)";
				outStr += "</li>\n";
			}
			return outStr;
		}
		/// <summary>
		/// The root writes no outline of its own, only its children. A category writes an outline
		/// with type "category" around its children, and a subscription writes one empty outline
		/// carrying its feed attributes. Exporting from a subscription therefore gives a body with
		/// that single outline.
		/// </summary>
		private void GenOpmlOutline(XmlTextWriter xw, TreeNode tn)
		{
			BlogView tmpBV = (BlogView) tn.Tag;
			switch(tmpBV.Content.NodeType)
			{
				case NodeTypes.Root:
					foreach(TreeNode subnode in tn.Nodes)
					{
						this.GenOpmlOutline(xw, subnode);
					}
					break;
				case NodeTypes.Category:
					xw.WriteStartElement("outline");
					xw.WriteAttributeString("text", tmpBV.Content.title);
					xw.WriteAttributeString("type", "category");
					foreach(TreeNode subnode in tn.Nodes)
					{
						this.GenOpmlOutline(xw, subnode);
					}
					xw.WriteEndElement();
					break;
				case NodeTypes.Subscription:
					xw.WriteStartElement("outline");
					xw.WriteAttributeString("text", tmpBV.Content.title);
					xw.WriteAttributeString("description", tmpBV.Content.description);
					xw.WriteAttributeString("htmlUrl", tmpBV.Content.link);
					xw.WriteAttributeString("title", tmpBV.Content.title);
					xw.WriteAttributeString("type", "rss");
					xw.WriteAttributeString("version", "RSS");
					xw.WriteAttributeString("xmlUrl", tmpBV.Content.FeedAddr);
					xw.WriteEndElement();
					break;
			}
		}


		/// <summary>
		/// Writes the selected node's subtree as one UTF-8 HTML page. The generated list is wrapped
		/// in an outer ul, and the saved file can then be opened in a web tab.
		/// </summary>
		private void doHtmlExport()
		{
			Stream saveStream;

			SaveFileDialog saveHTMLDialog = new SaveFileDialog();

			saveHTMLDialog.Title = "Save the exported HTML file as";
			saveHTMLDialog.Filter = "HTML File (*.html)|*.html";
			saveHTMLDialog.FilterIndex = 1;
			saveHTMLDialog.RestoreDirectory = true;

			if (saveHTMLDialog.ShowDialog() == DialogResult.OK)
			{
				if ((saveStream = saveHTMLDialog.OpenFile()) != null)
				{
					this.Cursor = Cursors.WaitCursor;
					UTF8Encoding theCoder = new UTF8Encoding();
					byte[] tmpByte = theCoder.GetBytes("<html><head><title>" + System.Net.WebUtility.HtmlEncode(((BlogView) mainTreeView.SelectedNode.Tag).Content.title) + "</title>\n"
						+ "<style type=\"text/css\">BODY { font-family: sans-serif; }</style>\n</head>\n"
						+ "<body>\n<ul>\n" + this.GenHtmlList(mainTreeView.SelectedNode) + "</ul>\n</body>\n</html>\n");
					saveStream.Write(tmpByte, 0, tmpByte.Length);
					saveStream.Close();
					this.Cursor = Cursors.Default;
					if (MessageBox.Show(this, "HTML export is complete. Do you want to view it in a Web Tab now?", "View HTML File?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						OpenWebTab(saveHTMLDialog.FileName, saveHTMLDialog.FileName);
					}
				}
				else
				{
					MessageBox.Show(this, "Cannot save " + saveHTMLDialog.FileName, "Error Writing", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Writes the selected node's subtree as OPML. The head holds the file name as title, and
		/// the current time in RFC 1123 format is written for both dates.
		/// </summary>
		private void doOpmlExport()
		{
			Stream saveStream;

			SaveFileDialog saveOpmlDialog = new SaveFileDialog();
			saveOpmlDialog.Title = "Save the exported OPML file as";
			saveOpmlDialog.Filter = "XML File (*.xml)|*.xml|OPML File (*.opml)|*.opml";
			saveOpmlDialog.FilterIndex = 1;
			saveOpmlDialog.RestoreDirectory = true;

			if (saveOpmlDialog.ShowDialog() == DialogResult.OK)
			{
				if ((saveStream = saveOpmlDialog.OpenFile()) != null)
				{
				
					this.Cursor = Cursors.WaitCursor;

					DateTime nowDate = DateTime.Now;
					FileInfo theFile = new FileInfo(saveOpmlDialog.FileName);

					// A null encoding makes XmlTextWriter write UTF-8 without an encoding
					// attribute. Closing the writer also closes the file stream.
					XmlTextWriter xw = new XmlTextWriter(saveStream, null);
					xw.Formatting = Formatting.Indented;
					
					xw.WriteStartDocument();
					xw.WriteComment("OPML generated by BlogExpress on " + nowDate.ToString("r"));
					xw.WriteStartElement("opml");
					xw.WriteAttributeString("version", "1.0");
					
					xw.WriteStartElement("head");
					xw.WriteStartElement("title");
					xw.WriteString(theFile.Name);
					xw.WriteEndElement();
					xw.WriteStartElement("dateCreated");
					xw.WriteString(nowDate.ToString("r"));
					xw.WriteEndElement();
					xw.WriteStartElement("dateModified");
					xw.WriteString(nowDate.ToString("r"));
					xw.WriteEndElement();
					xw.WriteEndElement();

					xw.WriteStartElement("body");
					GenOpmlOutline(xw, this.mainTreeView.SelectedNode);
					xw.WriteEndElement();
					
					xw.WriteEndElement();
					xw.WriteEndDocument();
					
					xw.Close();

					this.Cursor = Cursors.Default;
					if (MessageBox.Show(this, "OPML export is complete. Do you want to view it in a Web Tab now?", "View OPML File?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						OpenWebTab(saveOpmlDialog.FileName, saveOpmlDialog.FileName);
					}
				}
				else
				{
					MessageBox.Show(this, "Cannot save " + saveOpmlDialog.FileName, "Error Writing", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Adds tn to nodes and returns the index it was given in the collection.
		/// </summary>
		private int NodesAdd(TreeNodeCollection nodes, TreeNode tn)
		{
			return nodes.Add(tn);
		}

		/// <summary>
		/// Loads "Default.opml" from the current working directory and merges it into the selected
		/// node, which is the root at startup, with no duplicate check. A missing or unreadable
		/// file is silently skipped.
		/// </summary>
		private void doDefaultOpmlImport()
		{
			this.Cursor = Cursors.WaitCursor;
			this.mainTreeView.BeginUpdate();

			FileStream inputFile = null;
			ArrayList result = null;
			try
			{
				inputFile = new FileStream("Default.opml", FileMode.Open);
			}
			catch
			{
			}
			if (inputFile != null)
			{
				XmlFormatter theXmlFormatter = new XmlFormatter();
				string tmpmsg = string.Empty;
				result = theXmlFormatter.Opml2Array(inputFile, ref tmpmsg);
				if (result != null)
				{
					// MergeOPMLForm gets the parsed outlines and the selected node's children to
					// add them to, with duplicate checking off and entries created as they are in
					// the file.
					MergeOPMLForm theMergeOPMLForm = new MergeOPMLForm(this, result, this.mainTreeView.SelectedNode.Nodes, MergeDupCheckOptions.NotCheck, MergeCreateOptions.AsIn);
					theMergeOPMLForm.ShowDialog();
				}
				inputFile.Close();
			}
			this.mainTreeView.EndUpdate();
			this.Cursor = Cursors.Default;
			this.mainTreeView.SelectedNode.Expand();
		}

		/// <summary>
		/// Lets the user pick an OPML file and merge options, then merges the outlines into the
		/// selected category, or into a subscription's parent. Afterwards it offers to sync that
		/// category.
		/// </summary>
		private void doOpmlMerge()
		{
			if (((BlogView) this.mainTreeView.SelectedNode.Tag).Content.NodeType == NodeTypes.Subscription)
				this.mainTreeView.SelectedNode = this.mainTreeView.SelectedNode.Parent;

			OpenFileDialog openOpmlDialog = new OpenFileDialog();
			openOpmlDialog.Title = "Select an OPML file to merge";
			openOpmlDialog.Filter = "XML File (*.xml)|*.xml|OPML File (*.opml)|*.opml|All File (*.*)|*.*";
			openOpmlDialog.FilterIndex = 1;
			openOpmlDialog.RestoreDirectory = true;

			if (openOpmlDialog.ShowDialog() == DialogResult.OK)
			{
				string tmpmsg = string.Empty;
				Stream openStream;
				if ((openStream = openOpmlDialog.OpenFile()) != null)
				{
						MergeOptionForm theOpmlMOF = new MergeOptionForm();
						if (theOpmlMOF.ShowDialog() == DialogResult.OK)
						{
							Cursor = Cursors.WaitCursor;
							XmlFormatter theXmlFormatter = new XmlFormatter();
							// Opml2Array returns null on a parse error and puts the reason in
							// tmpmsg, which the error message below shows.
							ArrayList outlines = theXmlFormatter.Opml2Array(openStream, ref tmpmsg);
							Cursor = Cursors.Default;
							if (outlines != null)
							{
								this.mainTreeView.BeginUpdate();
								MergeOPMLForm theMergeOPMLForm = new MergeOPMLForm(this, outlines, this.mainTreeView.SelectedNode.Nodes, theOpmlMOF.dupCheck, theOpmlMOF.createOption);
								theMergeOPMLForm.ShowDialog();
								this.mainTreeView.EndUpdate();
								this.mainTreeView.SelectedNode.Expand();
								if (MessageBox.Show(this, "You've just merged feed subscriptions from an OPML file. Do you want to synchronize the new feeds with their sources now?", "Synchronize Now?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
								{
									// The selected node is still the category just merged into, so
									// only that category is synchronized.
									doSyncItem();
								}
							}
							else
							{
								MessageBox.Show(this, "Cannot phrase " + openOpmlDialog.FileName + ". " + tmpmsg, "Error Reading", MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
						// The file is closed whether the merge goes on or is cancelled.
						openStream.Close();
				}
				else
				{
					MessageBox.Show(this, "Cannot open " + openOpmlDialog.FileName, "Error Reading", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Counts leaf subscriptions that can sync, descending into any node that has children. A
		/// category without children adds nothing. For example, a root holding category A (f1, f2)
		/// and feed f3, all able to sync, gives 3.
		/// </summary>
		private int CountSubNodes(TreeNodeCollection Nodes, bool countOnlyCanSync)
		{
			int outNode = 0;
			foreach(TreeNode child in Nodes)
			{
				if (child.Nodes.Count > 0)
				{
					outNode += CountSubNodes(child.Nodes, countOnlyCanSync);
				}
				else if (((BlogView) child.Tag).Content.NodeType == NodeTypes.Subscription && ((BlogView) child.Tag).Content.CanSync)
				{
					if (countOnlyCanSync)
					{
						if (((BlogView) child.Tag).Content.CanSync)
							outNode++;
					}
					else
					{
						outNode++;
					}
				}
			}
			return outNode;
		}
		/// <summary>
		/// Adds the NewCount of the node and of every node below it. For example, a category with 0
		/// new items holding feeds with 2 and 3 new items gives 5.
		/// </summary>
		private int CountNew(TreeNode node)
		{
			int checkCounter;
			checkCounter = ((BlogView)node.Tag).Content.NewCount;
			foreach (TreeNode childnode in node.Nodes)
			{
				if (childnode.Nodes.Count > 0)
				{
					checkCounter += CountNew(childnode);
				}
				else
				{
					checkCounter += ((BlogView)childnode.Tag).Content.NewCount;
				}
			}
			return checkCounter;
		}

		private void doNewCategory()
		{
			MessageTextBox ntb = new MessageTextBox("Category Name", "New Category", null);
			DialogResult checkResult = ntb.ShowDialog();
			// The dialog is shown again until the name is unique among the children of the
			// category it goes into (a subscription's parent) or the user cancels.
			TreeNode pNode = this.mainTreeView.SelectedNode;
			if (((BlogView) pNode.Tag).Content.NodeType == NodeTypes.Subscription)
				pNode = pNode.Parent;
			while (checkResult == DialogResult.OK && LabelExist(pNode, ntb.textBox.Text))
			{
				MessageBox.Show(this, "Cannot create a category named '" + ntb.textBox.Text + 
					"'. A category with the name you entered has already existed. Please specify a different name.", 
					"Error Creating Category", MessageBoxButtons.OK, MessageBoxIcon.Error);
				checkResult = ntb.ShowDialog();
			}
			// An empty name closes the dialog without adding anything.
			if (checkResult == DialogResult.OK && ntb.textBox.Text != "")
			{
				if (((BlogView) this.mainTreeView.SelectedNode.Tag).Content.NodeType == NodeTypes.Subscription)
					this.mainTreeView.SelectedNode = this.mainTreeView.SelectedNode.Parent;

				this.mainTreeView.BeginUpdate();
				// New categories use images 2 and 3, and undo records the new node so that undo
				// deletes it.
				int iAdd = this.mainTreeView.SelectedNode.Nodes.Add(new TreeNode(ntb.textBox.Text, 2, 3));
				this.mainTreeView.SelectedNode.Nodes[iAdd].Tag = new BlogView(NodeTypes.Category, ntb.textBox.Text, null, this.mainTreeView.SelectedNode.Nodes[iAdd]);
				this.mainTreeView.SelectedNode = this.mainTreeView.SelectedNode.Nodes[iAdd];
				ArrayList savedNodes = new ArrayList();
				savedNodes.Add(this.mainTreeView.SelectedNode);
				undoRecorder.Record("New Category", savedNodes);
				this.SerializeData();
				this.mainTreeView.EndUpdate();
			}
		}

		/// <summary>
		/// Adds a subscription under the selected category, or under a subscription's parent. URI
		/// is null from menus and toolbars, and holds a dropped link from the tree. The overview
		/// tab is selected first, so the dialog and the new node appear there.
		/// </summary>
		public void doNewSubscription(string URI)
		{
			this.mainTabControl.SelectedTab = this.mainTabControl.TabPages[0];
			this.subForm = new SubscriptionForm(URI, this);
			DialogResult checkResult = this.subForm.ShowDialog(this);
			if (checkResult == DialogResult.OK)
			{
				if (((BlogView) this.mainTreeView.SelectedNode.Tag).Content.NodeType == NodeTypes.Subscription)
					this.mainTreeView.SelectedNode = this.mainTreeView.SelectedNode.Parent;

				this.mainTreeView.BeginUpdate();
				// The node uses images 4 and 5. Its BlogView is built from the dialog's address,
				// title, fetched XML and last-modified date.
				int iAdd = this.mainTreeView.SelectedNode.Nodes.Add(new TreeNode(this.subForm.lblTitle.Text, 4, 5));
				this.mainTreeView.SelectedNode.Nodes[iAdd].Tag = new BlogView(
					NodeTypes.Subscription, this.subForm.tbURI.Text, this.subForm.lblTitle.Text, this.mainTreeView.SelectedNode.Nodes[iAdd], this.subForm.XmlStr, this.subForm.lastModifiedDate);
				this.mainTreeView.SelectedNode = this.mainTreeView.SelectedNode.Nodes[iAdd];
				
				ArrayList savedNodes = new ArrayList();
				savedNodes.Add(this.mainTreeView.SelectedNode);
				undoRecorder.Record("New Subscription", savedNodes);
				
				this.SerializeData();
				this.mainTreeView.EndUpdate();
			}
			// The dialog is disposed and cleared whatever the result, which lets the timed sync
			// run again.
			this.subForm.Dispose();
			this.subForm = null;
		}

		/// <summary>
		/// Builds a message such as "1 new item in Name" or "3 new items in Name". Only
		/// constructing the NotifyForm is done here; nothing further is done with it.
		/// </summary>
		private void showNotify(TreeNode tn)
		{
			int ncCount;
			ncCount = ((BlogView) tn.Tag).CountNew;
			if (ncCount > 0)
			{
				string displayText = ncCount.ToString();
				displayText += ((ncCount > 1)? " new items " : " new item ");
				displayText += "in " + ((BlogView) tn.Tag).Content.title;
				NotifyForm frmNotify = new NotifyForm(displayText);
			}
		}

		/// <summary>
		/// Syncs the selected subscription, or every syncable subscription below the selected
		/// category, in a modal dialog. syncDone is read before the dialog is disposed, and then
		/// the page is redrawn and a notice is shown if anything was synced.
		/// </summary>
		private void doSyncItem()
		{
			bool notifyFlag = false;
			if (this.syncForm != null)
				return;
			if (((BlogView)this.mainTreeView.SelectedNode.Tag).Content.NodeType == NodeTypes.Subscription)
			{
				this.syncForm = new SyncForm(this.mainTreeView.SelectedNode, this);
			}
			else
			{
				this.syncForm = new SyncForm(this.mainTreeView.SelectedNode, this.mainTreeView.SelectedNode.Nodes, this, CountSubNodes(this.mainTreeView.SelectedNode.Nodes, true));
			}
			this.syncForm.ShowDialog();
			notifyFlag = this.syncForm.syncDone;
			this.syncForm.Dispose();
			this.syncForm = null;

			this.ViewNodeHtml(this.mainTreeView.SelectedNode);
			if (notifyFlag)
				showNotify(this.mainTreeView.SelectedNode);
		}
		/// <summary>
		/// Syncs every syncable subscription in the tree. The timer is stopped for the duration so
		/// that no tick starts another sync, and the notice is about the root's totals.
		/// </summary>
		private void doSyncAll()
		{
			this.SyncTimer.Stop();
			bool notifyFlag = false;
			if (this.syncForm != null)
				return;

			this.syncForm = new SyncForm(this.mainTreeView.SelectedNode, this.mainTreeView.Nodes, this, CountSubNodes(this.mainTreeView.Nodes, true));
			this.syncForm.ShowDialog();
			notifyFlag = this.syncForm.syncDone;
			this.syncForm.Dispose();
			this.syncForm = null;
			this.SyncTimer.Start();
			
			this.ViewNodeHtml(this.mainTreeView.SelectedNode);
			if (notifyFlag)
				showNotify(this.mainTreeView.Nodes[0]);
		}

		private void doProperties()
		{
			mainPropertiesForm propForm = new mainPropertiesForm((BlogView) this.mainTreeView.SelectedNode.Tag, this);
			propForm.Show();
		}

		/// <summary>
		/// Converts minutes to milliseconds, so 30 gives 1,800,000. The timer is stopped first so a
		/// new interval starts counting afresh, and it is restarted only when AutoSync is on.
		/// </summary>
		private void setSyncTimer()
		{
			this.SyncTimer.Stop();
			this.SyncTimer.Interval = optionRecord.SyncInterval * 60 * 1000;
			if (optionRecord.AutoSync)
				this.SyncTimer.Start();
		}

		/// <summary>
		/// Brings the form back from the tray with the state saved before hiding, and brings
		/// forward a sync dialog that is still open.
		/// </summary>
		private void Unhide()
		{
			this.mainNotifyIcon.Visible = false;
			this.Show();
			this.WindowState = this.savedWindowState;
			this.Activate();
			if (this.syncForm != null)
			{
				this.syncForm.Visible = true;
				this.syncForm.WindowState = FormWindowState.Normal;
				this.syncForm.Activate();
			}
		}
		/// <summary>
		/// Hides the form and shows the tray icon; a sync dialog that is still open stays visible
		/// in its normal state.
		/// </summary>
		private void doHide()
		{
			this.Hide();
			this.mainNotifyIcon.Visible = true;
			if (this.syncForm != null)
			{
				this.syncForm.Visible = true;
				this.syncForm.WindowState = FormWindowState.Normal;
			}
		}
		private void UnavailableFeature()
		{
			MessageBox.Show(this, "This feature is not yet available in this version of BlogExpress. Please check for the latest version.", "Unavailable Feature", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void mainForm_Resize(object sender, System.EventArgs e)
		{
			if (this.WindowState == FormWindowState.Normal)
			{
				this.savedWindowState = FormWindowState.Normal;
				// A client area under 50 pixels in either direction is reset to 600 by 400.
				if (this.ClientSize.Width < 50 || this.ClientSize.Height < 50)
				{
					this.SetClientSizeCore(600,400);
				}
				// Before the form shows, applyStates holds the key open; Mono's registry loses an
				// open key when the same key is opened and closed again, and the size came from
				// there anyway.
				if (this.Visible)
				{
					try
					{
						RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\BlogExpress\Reader");
						regKey.SetValue("mainWidth", this.ClientSize.Width);
						regKey.SetValue("mainHeight", this.ClientSize.Height);
						regKey.Close();
					}
					catch
					{
					}
				}
			}
			else if (this.WindowState == FormWindowState.Minimized)
			{
				// Minimizing hides the form to the tray; Unhide restores the state that the last
				// resize before it recorded.
				this.doHide();
			}
			else
			{
				// Maximized is remembered so that Unhide restores a maximized window after a trip
				// to the tray.
				this.savedWindowState = FormWindowState.Maximized;
			}
		}

		private void mainForm_Move(object sender, System.EventArgs e)
		{
			// Only a normal window's position is checked and saved. A position outside every
			// screen is moved to (100, 100) before being written.
			if (this.WindowState == FormWindowState.Normal)
			{
				bool inScreen = false;
				foreach( Screen s in Screen.AllScreens)
				{
					if ( this.DesktopLocation.X >= s.Bounds.Left && this.DesktopLocation.X <= s.Bounds.Right &&
						this.DesktopLocation.Y >= s.Bounds.Top && this.DesktopLocation.Y <= s.Bounds.Bottom)
					{
						inScreen = true;
					}
				}
				if (inScreen == false)
				{
					this.SetDesktopLocation(100, 100);
				}

				try
				{
					RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\BlogExpress\Reader");
					regKey.SetValue("mainX", this.DesktopLocation.X);
					regKey.SetValue("mainY", this.DesktopLocation.Y);
					regKey.Close();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Saves the side panel's width on every resize, for applyStates to restore.
		/// </summary>
		private void pnlSide_Resize(object sender, System.EventArgs e)
		{
			RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\BlogExpress\Reader");
			try
			{
				regKey.SetValue("plWidth", this.pnlSide.Size.Width);
			}
			catch
			{
			}
			regKey.Close();
		}

		private void mainTreeView_MouseDown(object sender, MouseEventArgs e)
		{
			//select the node under the right click
			this.mainTabControl.SelectedTab = this.mainTabControl.TabPages[0];
			// Any button switches to the overview tab, but only a right click selects a node and
			// rebuilds the context menu.
			if (e.Button == MouseButtons.Right)
			{
				TreeNode actNode = null;
				actNode = this.mainTreeView.GetNodeAt(e.X, e.Y);
				// A right click selects the node under the pointer. Clicking empty space leaves the
				// selection as it is.
				if (actNode != null)
					this.mainTreeView.SelectedNode = actNode;

				//arrange context menu
				if (actNode != null)
				{
					if (actNode == this.mainTreeView.Nodes[0])
					{
						this.arrangeMenuItems(NodeTypes.Root);
					}
					else if (((BlogView) actNode.Tag).Content.NodeType == NodeTypes.Category)
					{
						this.arrangeMenuItems(NodeTypes.Category);
					}
					else if (((BlogView) actNode.Tag).Content.NodeType == NodeTypes.Subscription)
					{
						this.arrangeMenuItems(NodeTypes.Subscription);
					}
					// The context menu is rebuilt from clones of the main menu items after
					// arrangeMenuItems has set their texts and enabled states, so the clones carry
					// the same states. The root gets Synchronize All and Catch Up All in place of
					// the single-item commands.
					this.mainContextMenu.MenuItems.Clear();

					if (((BlogView) actNode.Tag).Content.NodeType == NodeTypes.Subscription)
					{
						this.mainContextMenu.MenuItems.AddRange(new MenuItem[] {this.menuItemSyncItem.CloneMenu(), this.menuItemCatchUp.CloneMenu(),
																				   new MenuItem("-"), this.menuItemNew.CloneMenu(),
																				   new MenuItem("-"), this.menuItemMerge.CloneMenu(), this.menuItemExport.CloneMenu(),
																				   new MenuItem("-"), this.menuItemCut.CloneMenu(), this.menuItemCopy.CloneMenu(),
																				   this.menuItemPaste.CloneMenu(),new MenuItem("-"), this.menuItemDelete.CloneMenu(), 
																				   this.menuItemRename.CloneMenu(), new MenuItem("-"), this.menuItemProperties.CloneMenu()});
					}
					else if (((BlogView) actNode.Tag).Content.NodeType == NodeTypes.Root)
					{
						this.mainContextMenu.MenuItems.AddRange(new MenuItem[] {this.menuItemSyncAll.CloneMenu(), this.menuItemCatchUpAll.CloneMenu(),
																				   new MenuItem("-"), this.menuItemNew.CloneMenu(),
																				   new MenuItem("-"), this.menuItemMerge.CloneMenu(), this.menuItemExport.CloneMenu(),
																				   new MenuItem("-"), this.menuItemCut.CloneMenu(), this.menuItemCopy.CloneMenu(),
																				   this.menuItemPaste.CloneMenu(),new MenuItem("-"), this.menuItemDelete.CloneMenu(), 
																				   this.menuItemRename.CloneMenu(), new MenuItem("-"), this.menuItemProperties.CloneMenu()});
					}
					else
					{
						this.mainContextMenu.MenuItems.AddRange(new MenuItem[] {this.menuItemSyncItem.CloneMenu(), this.menuItemCatchUp.CloneMenu(),
																				   new MenuItem("-"), this.menuItemNew.CloneMenu(),
																				   new MenuItem("-"), this.menuItemMerge.CloneMenu(), this.menuItemExport.CloneMenu(),
																				   new MenuItem("-"), this.menuItemCut.CloneMenu(), this.menuItemCopy.CloneMenu(),
																				   this.menuItemPaste.CloneMenu(),new MenuItem("-"), this.menuItemDelete.CloneMenu(), 
																				   this.menuItemRename.CloneMenu(), new MenuItem("-"), this.menuItemProperties.CloneMenu()});
					}
				}
				else
				{
					// Right-clicking empty space leaves an empty context menu.
					this.mainContextMenu.MenuItems.Clear();
				}
			}
		}

		private void mainTreeView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//[Tooltip control] show node information
			TreeNode tnInfo;
			// Rebuilds the tooltip on each move over a node. For example, a category with 3 new
			// items from 2 feeds shows "3 new items from 2 feeds", and a subscription shows only
			// its new-item count.
			tnInfo = this.mainTreeView.GetNodeAt(new Point(e.X, e.Y));
			if (tnInfo != null)
			{
				string outStr = string.Empty;
				string outStr2 = string.Empty;
				string ncTitle = ((BlogView) tnInfo.Tag).Content.title + " - ";
				
				//Show new item count
				int ncNewItemCount;
				ncNewItemCount = ((BlogView) tnInfo.Tag).CountNew;
				if (ncNewItemCount > 1)
				{
					outStr = ncNewItemCount.ToString() + " new items";
				}
				else if (ncNewItemCount > 0)
				{
					outStr = ncNewItemCount.ToString() + " new item";
				}
				else
				{
					outStr = "No new item";
				}
				ncTitle += outStr;
			
				//Show child count if this node is Root or Category
				if (((BlogView) tnInfo.Tag).Content.NodeType != NodeTypes.Subscription)
				{
					int iCount = CountSubNodes(tnInfo.Nodes, false);
					if (iCount > 1)
					{
						outStr2 += " from " + iCount + " feeds";
					}
					else
					{
						outStr2 += " from " + iCount + " feed";
					}
					ncTitle += outStr2;
					outStr += outStr2;
				}
				//Show content description if this node is Subscription
				else if (((BlogView) tnInfo.Tag).Content.NodeType == NodeTypes.Subscription && ((BlogView) tnInfo.Tag).Content.description.Length > 0)
				{
					outStr2 = ((BlogView) tnInfo.Tag).Content.description;
					// Longer descriptions are cut to 97 characters plus "...", which is 100 in
					// all.
					if (outStr2.Length > 100)
						outStr2 = outStr2.Substring(0,97) + "...";
				}
				//More information for subscription
				if (((BlogView) tnInfo.Tag).Content.NodeType == NodeTypes.Subscription)
				{
					outStr2 = "Last Sync/Modified: " + ((BlogView) tnInfo.Tag).Content.lastSyncDate.ToString("r");
					ncTitle += " - " + outStr2;
				}

				if (this.optionRecord.ShowTooltip)
				{
					if (outStr != null)
						this.mainToolTip.SetToolTip(this.mainTreeView, outStr);
					else
						this.mainToolTip.SetToolTip(this.mainTreeView, "No new item");
				}
			}
			else
			{
				// Moving off every node removes the tooltip.
				this.mainToolTip.RemoveAll();
			}
		}
		private void mainTreeView_MouseLeave(object sender, System.EventArgs e)
		{
		}
		private void mainTreeView_MouseHover(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Arranges menus for the new node, expands it unless it is the one just collapsed, shows
		/// its page and returns to the overview tab.
		/// </summary>
		private void mainTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			this.arrangeMenuItems(((BlogView) e.Node.Tag).Content.NodeType);
			if (e.Node != this.justCollapseNode)
			{
				e.Node.Expand();
			}
			this.ViewNodeHtml(e.Node);
			this.mainTabControl.SelectedTab = this.mainTabControl.TabPages[0];
		}
		private void mainTreeView_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// Recorded so that AfterSelect does not expand the node again when collapsing changes
			// the selection.
			this.justCollapseNode = e.Node;
		}
		private void mainTreeView_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
		}
		private void menuItemExit_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void menuItemAbout_Click(object sender, EventArgs e)
		{
			aboutForm frmAbout = new aboutForm();
			frmAbout.ShowDialog();
		}

		/// <summary>
		/// The old serial file and data directory are remembered before the options form edits
		/// optionRecord. After OK, the directory and temp files are set up again, the layout, timer
		/// and tooltips follow the new options, and the data and states are saved under the new
		/// location.
		/// </summary>
		private void menuItemOptions_Click(object sender, System.EventArgs e)
		{
			FileInfo oldSerialFile = optionRecord.serialFile;
			string oldBEDir = optionRecord.BEDir;
			mainOptionsForm theOptionForm = new mainOptionsForm(optionRecord, this);
			if (theOptionForm.ShowDialog() == DialogResult.OK)
			{
				optionRecord.InitBEDir();
				optionRecord.InitTempCollection("blogview.html");
				if (optionRecord.leftPanel)
				{
					this.pnlSide.Dock = DockStyle.Left;
				}
				else
				{
					this.pnlSide.Dock = DockStyle.Right;
				}
				// The splitter follows the panel, as at the start, to stay between the tree and the
				// browser.
				this.splitterSide.Dock = this.pnlSide.Dock;
				SerializeData();
				this.ViewNodeHtml(this.mainTreeView.SelectedNode);
				setSyncTimer();
				this.mainToolTip.RemoveAll();
				this.saveStates();
				// Where the data folder stays the same, the file just written is the old one.
				if (oldSerialFile.ToString() != optionRecord.serialFile.ToString())
				{
					//clear up the old serial file
					try
					{
						// Only after saving to the new location is the old file deleted, so the
						// data always exists in one place.
						File.Delete(oldSerialFile.ToString());
					}
					catch
					{
					}
					//clear up the old temp directory
					try
					{
						// Directory.Delete without recursion removes only an empty directory; any
						// failure is ignored.
						Directory.Delete(oldBEDir);
					}
					catch
					{
					}
				}
			}
		}

		private void menuItemProperties_Click(object sender, System.EventArgs e)
		{
			doProperties();
		}

		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(this, 
				"Are you sure you want to delete \"" + ((BlogView) this.mainTreeView.SelectedNode.Tag).Content.title + 
				"\"?", "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// Undo receives the node and its parent, and re-adds the node under that parent.
				ArrayList savedNodes = new ArrayList();
				savedNodes.Add(this.mainTreeView.SelectedNode);
				savedNodes.Add(this.mainTreeView.SelectedNode.Parent);
				undoRecorder.Record("Delete", savedNodes);
				doNodeDelete(this.mainTreeView, this.mainTreeView.SelectedNode);
			}
		}

		private void menuItemRename_Click(object sender, System.EventArgs e)
		{
			MessageTextBox ntb = new MessageTextBox("New Name", "Rename", ((BlogView) this.mainTreeView.SelectedNode.Tag).Content.title);
			DialogResult checkResult = ntb.ShowDialog();
			// The dialog is shown again while the new name matches a sibling's. Keeping the
			// current name is allowed through, and is then ignored below.
			while (checkResult == DialogResult.OK && ntb.textBox.Text != this.mainTreeView.SelectedNode.Text 
				&& LabelExist(this.mainTreeView.SelectedNode.Parent, ntb.textBox.Text))
			{
				MessageBox.Show(this, "Cannot rename \"" + this.mainTreeView.SelectedNode.Text + "\" to \"" 
					+ ntb.textBox.Text + "\". An item with the name you specified has already existed. Please specify a different name.", 
					"Rename Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				checkResult = ntb.ShowDialog();
			}

			if (checkResult == DialogResult.OK && ntb.textBox.Text != "" && ntb.textBox.Text != this.mainTreeView.SelectedNode.Text)
			{
				// Undo receives the old node, which keeps the old text, and the renamed clone,
				// which doRename has just selected.
				ArrayList savedNodes = new ArrayList();
				savedNodes.Add(this.mainTreeView.SelectedNode);
				this.doRename(this.mainTreeView.SelectedNode, ntb.textBox.Text);
				savedNodes.Add(this.mainTreeView.SelectedNode);
				undoRecorder.Record("Rename", savedNodes);
			}
			((BlogView) this.mainTreeView.SelectedNode.Tag).UpdateView();

		}

		private void menuItemNewCategory_Click(object sender, System.EventArgs e)
		{
			doNewCategory();
		}

		private void menuItemNewSubscription_Click(object sender, System.EventArgs e)
		{
			this.doNewSubscription(null);
		}

		private void menuItemBEHomepage_Click(object sender, System.EventArgs e)
		{
			this.OpenWebTab("BlogExpress Homepage", "http://reader-home.example");
		}

		/// <summary>
		/// Undoes the single recorded action, then clears the record and saves the tree.
		/// </summary>
		private void menuItemUndo_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			if (undoRecorder.Action != null)
			{
				switch(undoRecorder.Action)
				{
					case "New Category":
					case "New Subscription":
						// A new category or subscription is undone by deleting the node that was
						// recorded.
						this.doNodeDelete(this.mainTreeView, (TreeNode) undoRecorder.objHolder[0]);
						break;
					case "Cut":
					case "Paste":
					case "Delete":
						this.mainTreeView.BeginUpdate();
						// For Paste, objHolder[0] and objHolder[2] are the same node object,
						// because Paste moves the node itself. It is removed from its new place
						// and added back under objHolder[1], its old parent.
						if (undoRecorder.Action == "Paste")
							doNodeDelete(this.mainTreeView, (TreeNode) undoRecorder.objHolder[2]);
						((TreeNode) undoRecorder.objHolder[1]).Nodes.Add((TreeNode) undoRecorder.objHolder[0]);
						this.mainTreeView.SelectedNode = (TreeNode) undoRecorder.objHolder[0];
						this.mainTreeView.EndUpdate();
						break;
					case "Rename":
						// objHolder[1] is the renamed node and objHolder[0] is the old node, whose
						// text is still the old name.
						this.doRename((TreeNode) undoRecorder.objHolder[1], ((TreeNode) undoRecorder.objHolder[0]).Text);
						break;
					case "Move":
						// objHolder[1] is the moved node and objHolder[0] is its old parent, so
						// the move is repeated in reverse.
						this.doMove((TreeNode) undoRecorder.objHolder[1], (TreeNode) undoRecorder.objHolder[0]);
						break;
				}
			}
			undoRecorder.Clear();
			this.SerializeData();
			this.Cursor = Cursors.Default;
		}

		private void menuItemSyncItem_Click(object sender, System.EventArgs e)
		{
			doSyncItem();
		}

		private void menuItemSyncAll_Click(object sender, System.EventArgs e)
		{
			doSyncAll();
		}

		private void menuItemCatchUp_Click(object sender, System.EventArgs e)
		{
			doCatchUpClick(this.mainTreeView.SelectedNode);
		}

		private void menuItemCatchUpAll_Click(object sender, System.EventArgs e)
		{
			doCatchUpClick(this.mainTreeView.Nodes[0]);
		}

		private void menuItemContentnIndex_Click(object sender, System.EventArgs e)
		{
			UnavailableFeature();
		}

		private void mainTreeView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// The root cannot be dragged.
			if (((BlogView) ((TreeNode) e.Item).Tag).Content.NodeType != NodeTypes.Root)
			{
				this.mainTreeView.DoDragDrop(e.Item, DragDropEffects.Move);
			}
		}

		private void mainTreeView_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// A dragged tree node means a move; dropped text means a link to subscribe to.
			if(e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false)== true)
			{ 
				e.Effect = DragDropEffects.Move; 
			}
			else if(e.Data.GetDataPresent("System.String", true) == true)
			{ 
				e.Effect = DragDropEffects.Link; 
			}
			else 
			{ 
				e.Effect = DragDropEffects.None; 
			}
		}

		private void mainTreeView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Drop coordinates are in screen space and are converted to tree coordinates before
			// finding the node.
			TreeNode destNode = this.mainTreeView.GetNodeAt(this.mainTreeView.PointToClient(new Point(e.X, e.Y)));
			if (e.Effect == DragDropEffects.Move)
			{
				TreeNode mvNode = (TreeNode) e.Data.GetData("System.Windows.Forms.TreeNode", false);
				if(mvNode !=null && destNode != null)
					doMove(mvNode, destNode);
			}
			else if(e.Effect == DragDropEffects.Link && destNode != null)
			{
				// As with a move, a link dropped on empty tree space, where there is no node, does
				// nothing.
				if (((BlogView) destNode.Tag).Content.NodeType == NodeTypes.Subscription)
					destNode = destNode.Parent;
				this.mainTreeView.SelectedNode = destNode;
				string theLink = e.Data.GetData("System.String", true).ToString();
				this.doNewSubscription(theLink);
			}
		}

		private void menuItem_mainMenuPopUp_Click(object sender, System.EventArgs e)
		{
			// Each main menu sets its items for the selected node just before it opens.
			if (this.mainTreeView.SelectedNode == this.mainTreeView.Nodes[0])
			{
				this.arrangeMenuItems(NodeTypes.Root);
			}
			else if (((BlogView) this.mainTreeView.SelectedNode.Tag).Content.NodeType == NodeTypes.Category)
			{
				this.arrangeMenuItems(NodeTypes.Category);
			}
			else if (((BlogView) this.mainTreeView.SelectedNode.Tag).Content.NodeType == NodeTypes.Subscription)
			{
				this.arrangeMenuItems(NodeTypes.Subscription);
			}
		}

		private void menuItemCut_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(((BlogView) this.mainTreeView.SelectedNode.Tag).Content.NodeType == NodeTypes.Subscription)
				{
					// A subscription puts its site link on the clipboard and a category its name.
					// The node is marked for pasting even when the clipboard fails.
					Clipboard.SetDataObject(((BlogView) this.mainTreeView.SelectedNode.Tag).Content.link, true);
				}
				else
				{
					Clipboard.SetDataObject(this.mainTreeView.SelectedNode.Text, true);
				}
			}
			catch
			{
				MessageBox.Show("Cannot copy data into the system clipboard", "Clipboard Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			this.cutNode = this.mainTreeView.SelectedNode;
			this.menuItemPaste.Enabled = true;
		}

		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Copy Address puts the feed's address on the clipboard; it is enabled only for
				// subscriptions.
				Clipboard.SetDataObject(((BlogView) this.mainTreeView.SelectedNode.Tag).Content.FeedAddr, true);
			}
			catch
			{
				MessageBox.Show("Cannot copy data into the system clipboard", "Clipboard Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void menuItemPaste_Click(object sender, System.EventArgs e)
		{
			if (this.cutNode != null)
			{
				// Undo of a paste takes the node out again and puts it back under its old parent.
				ArrayList savedNodes = new ArrayList();
				savedNodes.Add(this.cutNode);
				savedNodes.Add(this.cutNode.Parent);
				// Pasting onto a subscription pastes into its category.
				if (((BlogView) this.mainTreeView.SelectedNode.Tag).Content.NodeType == NodeTypes.Subscription)
					this.mainTreeView.SelectedNode = this.mainTreeView.SelectedNode.Parent;
				// As doMove refuses it, a node is not pasted into itself or under its descendants.
				if (ContainsAll(this.cutNode, this.mainTreeView.SelectedNode) || this.cutNode == this.mainTreeView.SelectedNode)
				{
					MessageBox.Show(this, "Cannot move an item '" + this.cutNode.Text + "' to its subitem '" + this.mainTreeView.SelectedNode.Text + "'.", "Moving Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				this.mainTreeView.BeginUpdate();
				this.cutNode.Remove();
				// The cut node itself is moved, not a clone. Only its own tag is repointed, and a
				// pasted category's children keep their nodes.
				int iAdd = this.mainTreeView.SelectedNode.Nodes.Add(this.cutNode);
				((BlogView) this.mainTreeView.SelectedNode.Nodes[iAdd].Tag).TNode = this.mainTreeView.SelectedNode.Nodes[iAdd];
				this.mainTreeView.SelectedNode = this.mainTreeView.SelectedNode.Nodes[iAdd];

				this.mainTreeView.SelectedNode.Expand();
				this.mainTreeView.SelectedNode.EnsureVisible();
				this.mainTreeView.EndUpdate();
				savedNodes.Add(this.mainTreeView.SelectedNode);
				undoRecorder.Record("Paste", savedNodes);
				this.cutNode = null;
			}
			// Paste is disabled again whether or not a node was waiting.
			this.menuItemPaste.Enabled = false;
		}

		private void menuItemPageSetup_Click(object sender, System.EventArgs e)
		{
			UnavailableFeature();
		}

		private void menuItemPrint_Click(object sender, System.EventArgs e)
		{
			UnavailableFeature();
		}

		private void menuItemPrintPreview_Click(object sender, System.EventArgs e)
		{
			UnavailableFeature();
		}

		private void menuItemNewWebTab_Click(object sender, System.EventArgs e)
		{
			// A blank web tab is captioned "about:blank".
			this.OpenWebTab("about:blank", "about:blank");
		}

		private void menuItemImportOPML_Click(object sender, System.EventArgs e)
		{
			
		}

		private void menuItemMergeOPML_Click(object sender, System.EventArgs e)
		{
			doOpmlMerge();
		}

		private void menuItemExportOPML_Click(object sender, System.EventArgs e)
		{
			doOpmlExport();
		}

		private void menuItemExportHTML_Click(object sender, System.EventArgs e)
		{
			doHtmlExport();
		}

		private void mainToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons are told apart by position, in the order InitializeComponent adds them:
			// summary, sync, catch up, properties, Internet Explorer and web tab.
			switch(mainToolBar.Buttons.IndexOf(e.Button))
			{
				case 0: 
					this.mainTreeView.SelectedNode = this.mainTreeView.Nodes[0];
					this.ViewNodeHtml(this.mainTreeView.SelectedNode);
					break;
				case 1: 
					this.doSyncItem();
					break;
				case 2: 
					this.doCatchUpClick(this.mainTreeView.SelectedNode);
					break;
				case 3: 
					this.doProperties();
					break;
				case 4: 
					OpenBrowser("about:blank");
					break;
				case 5: 
					OpenWebTab("...", "about:blank"); 
					break;
			}
		}

		private void mainToolBar_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Only dragged text starting with "http" is accepted; anything else keeps the default
			// effect, which refuses the drop.
			object draggedData = e.Data.GetData(typeof(string));
			if (draggedData != null && Regex.IsMatch(draggedData.ToString(), "^http"))
			{
				e.Effect = DragDropEffects.Link;
			}
		}

		private void mainToolBar_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// The drop point is converted to toolbar coordinates so it can be tested against each
			// button's rectangle.
			System.Drawing.Point clientPoint = this.mainToolBar.PointToClient( new System.Drawing.Point(e.X, e.Y));

			if (e.Effect == DragDropEffects.Link)
			{
				string linkDropped = e.Data.GetData(typeof(string)).ToString();
				// Button 4 opens the link in Internet Explorer and button 5 in a web tab; a drop
				// on any other button does nothing.
				if (this.mainToolBar.Buttons[4].Rectangle.Contains(clientPoint))
				{
					OpenBrowser(linkDropped);
				}
				else if (this.mainToolBar.Buttons[5].Rectangle.Contains(clientPoint))
				{
					OpenWebTab("...", linkDropped);
					if (this.optionRecord.SwingWebTab)
					{
						System.Threading.Thread.Sleep(500);
						this.mainTabControl.SelectedTab = this.mainTabControl.TabPages[0];
					}
				}
			}
		}

		private void SideToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Positions follow the side toolbar's order: new subscription, new category, new web
			// tab, sync all and donation.
			switch(SideToolBar.Buttons.IndexOf(e.Button))
			{
				case 0: 
					this.doNewSubscription(null);
					break;
				case 1: 
					this.doNewCategory();
					break;
				case 2: 
					this.OpenWebTab("about:blank", "about:blank"); 
					break;
				case 3: 
					this.doSyncAll();
					break;
				case 4:
					this.doDonation();
					break;
			}
		}

		private void SyncTimer_Tick(object sender, System.EventArgs e)
		{
			// Ticks do nothing when AutoSync is off. The timer is stopped while syncing so ticks
			// cannot pile up, and the sync is skipped while the new-subscription dialog is open.
			if (optionRecord.AutoSync)
			{
				this.SyncTimer.Stop();
				if (this.subForm == null)
				{
					doSyncAll();
				}
				this.SyncTimer.Start();
			}
		}
		private void mainForm_Activated(object sender, System.EventArgs e)
		{
			if (this.syncForm != null)
			{
				this.syncForm.Visible = true;
				this.syncForm.WindowState = FormWindowState.Normal;
				// Centers the open sync dialog on this form; for example, a form at left 100 and
				// 800 wide with a 300-wide dialog puts the dialog at left 350.
				this.syncForm.Left = this.Left + this.Width/2 - this.syncForm.Width/2;
				this.syncForm.Top = this.Top + this.Height/2 - this.syncForm.Height/2;
				this.syncForm.Activate();
			}
		}

		private void mainForm_Deactivate(object sender, System.EventArgs e)
		{
		}

		private void mainTabControl_Enter(object sender, System.EventArgs e)
		{
		}

		private void mainTabControl_Leave(object sender, System.EventArgs e)
		{
		}

		private void mainTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// On web tabs the tree's editing shortcuts are removed, so keys such as Ctrl+C and Del
			// reach the web page instead of acting on the tree.
			if (this.mainTabControl.SelectedIndex == 0)
			{
				this.menuItemCut.Shortcut = Shortcut.CtrlX;
				this.menuItemCopy.Shortcut = Shortcut.CtrlC;
				this.menuItemPaste.Shortcut = Shortcut.CtrlV;
				this.menuItemDelete.Shortcut = Shortcut.Del;
				this.menuItemRename.Shortcut = Shortcut.F2;
			}
			else
			{
				this.menuItemCut.Shortcut = Shortcut.None;
				this.menuItemCopy.Shortcut = Shortcut.None;
				this.menuItemPaste.Shortcut = Shortcut.None;
				this.menuItemDelete.Shortcut = Shortcut.None;
				this.menuItemRename.Shortcut = Shortcut.None;
			}
		}

		private void mainWB_Enter(object sender, System.EventArgs e)
		{
		}

		private void mainWB_Leave(object sender, System.EventArgs e)
		{
		}

		private void menuItemDonation_Click(object sender, System.EventArgs e)
		{
			this.doDonation();
		}

		private void menuItemLicense_Click(object sender, System.EventArgs e)
		{
			this.OpenWebTab("Creative Commons Deed", "http://creativecommons.org/licenses/by-nd-nc/1.0/");
		}

		private void menuItemInetOptions_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens the system Internet Options dialog by starting its control panel file.
				System.Diagnostics.Process.Start("inetcpl.cpl");
			}
			catch
			{
				MessageBox.Show(this, "Cannot start 'Internet Options'.", "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void menuItemHide_Click(object sender, System.EventArgs e)
		{
			// The current state is saved first, so Unhide restores a maximized window as
			// maximized.
			this.savedWindowState = this.WindowState;
			this.doHide();
		}

		private void tabContextMenu_Popup(object sender, System.EventArgs e)
		{
			// The overview tab, always the first, cannot be closed.
			if (this.mainTabControl.SelectedTab == this.mainTabControl.TabPages[0])
				this.menuItemCloseThisTab.Enabled = false;
			else
				this.menuItemCloseThisTab.Enabled = true;
		}

		private void menuItemCloseThisTab_Click(object sender, System.EventArgs e)
		{
			// Disposing the selected page also removes it from the tab control.
			this.mainTabControl.SelectedTab.Dispose();
		}

		private void mainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// An open sync is cancelled before the form closes.
			if (this.syncForm != null)
			{
				this.syncForm.CancelAction();
			}
		}

		private void mainForm_VisibleChanged(object sender, System.EventArgs e)
		{
		}



		private void trayMenuShow_Click(object sender, System.EventArgs e)
		{
			this.Unhide();
		}

		private void trayMenuExit_Click(object sender, System.EventArgs e)
		{
			// The form is restored from the tray before closing.
			this.Unhide();
			this.Close();
		}

		private void trayContextMenu_Popup(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// A single click on the tray icon restores the window.
		/// </summary>
		private void mainNotifyIcon_Click(object sender, System.EventArgs e)
		{
			this.Unhide();
		}

		private void mainNotifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
		}

		private void mainNotifyIcon_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			string newPlural, feedPlural;
			int iNewCount;
			// Builds the tray tooltip from the root's totals, for example "BlogExpress Reader - 5
			// new items - 12 feeds"; a count of 0 or 1 uses the singular word.
			iNewCount = ((BlogView) this.mainTreeView.Nodes[0].Tag).CountNew;
			newPlural = (iNewCount > 1)? " new items - " : " new item - ";
			// The "feeds" figure counts the subscriptions under the root, as the tree's tooltip does.
			int iFeedCount = CountSubNodes(this.mainTreeView.Nodes[0].Nodes, false);
			feedPlural = (iFeedCount > 1)? " feeds" : " feed";
			this.mainNotifyIcon.Text = "BlogExpress Reader - " + iNewCount.ToString() + newPlural 
									 + iFeedCount + feedPlural;
		}
	}
}
