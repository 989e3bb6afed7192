/*
 * Drives the running reader end to end through its web views, against a local feed server serving
 * a feed and two linked pages. Each test starts the main form with a category Blogs subscribed to
 * that feed, then clicks links, toolbar buttons and menus, or drops addresses on buttons, on the
 * overview browser and on web tabs. It checks tab counts, titles, addresses, opened windows and
 * written files. Dispose closes every other open form before the main one and then stops the
 * server, so no test leaves windows behind for the next.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BlogExpress;
using Xunit;

public class BrowserTests : IDisposable
{
	/// <summary>
	/// Pages are keyed by path with a leading slash, while Url is joined directly to a relative
	/// name such as "feed", so Url ends in a slash.
	/// </summary>
	FeedServer server = new FeedServer();
	mainForm f;

	// Blogs holds Feed, whose one new item links to a page of this server.
	public BrowserTests()
	{
		this.server.Pages["/feed"] = "<rss version=\"2.0\"><channel><title>Feed</title><link>" + this.server.Url + "</link><description>D</description>"
			+ "<item><title>Alpha</title><link>" + this.server.Url + "one</link></item></channel></rss>";
		// Page One has three links to page two, found by their text: Next and Last open in place,
		// while Elsewhere has target _blank and so takes the new-window path.
		this.server.Pages["/one"] = "<html><head><title>Page One</title></head><body><p>First page. <a href=\"two\">Next</a> <a href=\"two\" target=\"_blank\">Elsewhere</a> <a href=\"two\">Last</a></p></body></html>";
		this.server.Pages["/two"] = "<html><head><title>Page Two</title></head><body>Second page.</body></html>";
		this.f = Reader.Start();
		Reader.Answer(Reader.Name("Blogs"));
		Reader.Click(this.f, "menuItemNewCategory");
		Reader.Subscribe(this.f, this.server.Url + "feed");
	}

	public void Dispose()
	{
		// The forms are copied into an ArrayList first, because disposing a form removes it from
		// OpenForms, which would change the collection while it is being enumerated.
		foreach (Form form in new ArrayList(Application.OpenForms))
			if (form != this.f)
				form.Dispose();
		this.f.Dispose();
		this.server.Dispose();
	}

	Control Overview
	{
		get { return Reader.Get<Control>(this.f, "mainWB"); }
	}

	WebTabPage Tab(int index)
	{
		return (WebTabPage) this.f.mainTabControl.TabPages[index];
	}

	void Press(ToolBar bar, int button)
	{
		// Calls the toolbar's protected OnButtonClick by name, so the same handler runs as for a
		// real click, without a mouse.
		Reader.Call(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(bar.Buttons[button]));
	}

	// A link dropped on a button of the toolbar.
	void Drop(ToolBar bar, int button, string link, string handler)
	{
		Rectangle r = bar.Buttons[button].Rectangle;
		// DragEventArgs carries screen coordinates, so the button's centre is converted to the
		// screen; for example, a button at (23, 0) sized 23 by 22 gives the client point (34, 11)
		// before conversion.
		Point p = bar.PointToScreen(new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
		DragEventArgs e = new DragEventArgs(new DataObject(link), 0, p.X, p.Y, DragDropEffects.All, DragDropEffects.Link);
		// A web tab's own toolbar has its drop handler on the WebTabPage, while the main toolbar's
		// handler is on the main form.
		Reader.Call(bar.Parent is WebTabPage ? (object) bar.Parent : this.f, handler, bar, e);
	}

	int InternetExplorerWindows()
	{
		int count = 0;
		// External browser windows are recognised only by a title ending in "Internet Explorer".
		foreach (Form form in Application.OpenForms)
			if (form.Text.EndsWith("Internet Explorer"))
				count++;
		return count;
	}

	[Fact]
	public void TheOverviewsLinksSelectCatchUpAndOpenWebTabs()
	{
		Reader.Select(this.f, "Blogs");
		Reader.ClickLink(this.Overview, "Feed");
		Assert.Same(Reader.Node(this.f, "Blogs/Feed"), this.f.mainTreeView.SelectedNode);
		Assert.Contains("Current Items (1/1):", Reader.Page(this.f));

		Reader.ClickLink(this.Overview, "Alpha");
		Assert.Equal(2, this.f.mainTabControl.TabCount);
		Assert.Same(this.Tab(1), this.f.mainTabControl.SelectedTab);
		Assert.Equal("Page One", this.Tab(1).Text);
		Assert.Contains("First page.", Reader.Page(this.Tab(1).wb));

		// With SwingWebTab set, a third tab opens but the selection stays on the overview at index
		// 0, unlike the first click, which moved to the new tab.
		this.f.optionRecord.SwingWebTab = true;
		Reader.ClickLink(this.Overview, "Alpha");
		Assert.Equal(3, this.f.mainTabControl.TabCount);
		Assert.Equal(0, this.f.mainTabControl.SelectedIndex);

		Reader.Select(this.f, "Blogs");
		Reader.ClickLink(this.Overview, "CatchUp");
		// CatchUp clears the feed's new count to 0, after which the overview no longer offers the
		// CatchUp link.
		Assert.Equal(0, Reader.View(this.f, "Blogs/Feed").Content.NewCount);
		Assert.DoesNotContain("CatchUp", Reader.Page(this.f));
	}

	[Fact]
	public void AWebTabGoesBackForwardRefreshesStopsAndCloses()
	{
		Reader.Click(this.f, "menuItemNewWebTab");
		WebTabPage tab = this.Tab(1);
		Reader.Find<TextBox>(tab, null).Text = this.server.Url + "one";
		// The address is submitted twice, by Enter in the box and by the form's accept button; the
		// check only needs the tab to end on page one.
		Reader.Call(Reader.Find<TextBox>(tab, null), "OnKeyDown", new KeyEventArgs(Keys.Enter));
		((Button) this.f.AcceptButton).PerformClick();
		Assert.Equal(this.server.Url + "one", tab.wb.LocationURL);
		Reader.ClickLink(tab.wb, "Next");
		Assert.Equal("Page Two", tab.Text);

		ToolBar bar = Reader.Find<ToolBar>(tab, null);
		this.Press(bar, 0);
		Assert.Equal(this.server.Url + "one", tab.wb.LocationURL);
		Assert.Equal(this.server.Url + "one", Reader.Find<TextBox>(tab, null).Text);
		this.Press(bar, 1);
		Assert.Equal(this.server.Url + "two", tab.wb.LocationURL);
		this.Press(bar, 3);
		this.Press(bar, 2);
		this.Press(bar, 1);
		Assert.Equal("Page Two", tab.Text);

		// A link followed from the focused page, then a click into the address box.
		this.Press(bar, 0);
		Reader.ClickLink(tab.wb, "Last");
		Reader.Find<TextBox>(tab, null).Focus();
		Reader.Wait(100);

		Reader.Find<Button>(tab, "Close").Focus();
		Reader.Find<Button>(tab, "Close").PerformClick();
		Assert.Equal(1, this.f.mainTabControl.TabCount);
		// Once the web tab is closed, the overview tab is the one left, and it must be shown.
		Assert.True(this.f.mainTabControl.TabPages[0].Visible);
	}

	[Fact]
	public void APageWithManyLinksShowsAndItsLinksWork()
	{
		string[] items = new string[40];
		for (int i = 0; i < items.Length; i++)
			items[i] = "Item" + i;
		// Forty item links would take eighty label pieces, far past the 32 that one Mono LinkLabel
		// can measure, so the page must be split across several labels and the last link, Item39,
		// must still work.
		this.server.Pages["/many"] = Reader.Rss2("Many", items);
		Reader.Select(this.f, "Blogs");
		Reader.Subscribe(this.f, this.server.Url + "many");
		Reader.Wait(200);
		Assert.Contains("Item0", Reader.Page(this.f));
		Reader.ClickLink(this.Overview, "Item39");
		Reader.Wait(200);
		// The item links come from the Rss2 helper and point at site.test rather than at this
		// server, so only the tab's address is checked.
		Assert.Equal("http://site.test/Item39", this.Tab(1).wb.LocationURL);
	}

	[Fact]
	public void ALinkToANewWindowAsksFirst()
	{
		this.f.OpenWebTab("...", this.server.Url + "one");
		ArrayList captions = new ArrayList();
		Reader.Answer(Reader.Press("Cancel", captions));
		Reader.ClickLink(this.Tab(1).wb, "Elsewhere");
		// The caption of the first dialog is recorded; cancelling it opens no window, and
		// answering OK the second time opens exactly one.
		Assert.Equal("Open an External IE Window?", captions[0]);
		Assert.Equal(0, this.InternetExplorerWindows());
		Reader.Answer(Reader.Press("OK"));
		Reader.ClickLink(this.Tab(1).wb, "Elsewhere");
		Assert.Equal(1, this.InternetExplorerWindows());
	}

	[Fact]
	public void AWebTabsButtonsMailSubscribeAndOpenLinksClickedOrDropped()
	{
		this.f.OpenWebTab("...", this.server.Url + "one");
		WebTabPage tab = this.Tab(1);
		ToolBar bar = Reader.Find<ToolBar>(tab, null);
		// One second is taken off so that a mail file written within the same second still counts,
		// since file write times can be coarser than DateTime.Now.
		DateTime before = DateTime.Now.AddSeconds(-1);
		this.Press(bar, 4);
		string[] mails = Directory.GetFiles(Path.GetTempPath(), "BlogExpress-*.eml");
		string mail = null;
		foreach (string file in mails)
			if (File.GetLastWriteTime(file) >= before)
				mail = File.ReadAllText(file);
		Assert.Contains("Subject: [BlogExpress] Page One", mail);
		Assert.Contains(this.server.Url + "one", mail);

		this.server.Pages["/other"] = Reader.Rss2("Other", "o1");
		Reader.Select(this.f, "Blogs");
		Reader.Answer(Reader.Address(this.server.Url + "other"));
		this.Press(bar, 5);
		Assert.NotNull(Reader.Node(this.f, "Blogs/Other"));

		this.server.Pages["/third"] = Reader.Rss2("Third", "t1");
		// The subscribe dialog opened by the drop is answered by pressing Check and then OK.
		Reader.Answer(delegate(Form form) { Reader.Find<Button>(form, "Check").PerformClick(); Reader.Find<Button>(form, "OK").PerformClick(); });
		this.Drop(bar, 5, this.server.Url + "third", "tabToolBar_DragDrop");
		Assert.NotNull(Reader.Node(this.f, "Blogs/Third"));

		this.Press(bar, 6);
		this.Drop(bar, 6, this.server.Url + "two", "tabToolBar_DragDrop");
		// Pressing button 6 and dropping onto it each open one external window, giving two.
		Assert.Equal(2, this.InternetExplorerWindows());

		this.Press(bar, 7);
		this.Drop(bar, 7, this.server.Url + "two", "tabToolBar_DragDrop");
		// Button 7 and the drop onto it each add a tab after the overview and page one, giving
		// four, with the last, at index 3, showing Page Two.
		Assert.Equal(4, this.f.mainTabControl.TabCount);
		Assert.Equal("Page Two", this.Tab(3).Text);
	}

	[Fact]
	public void TheMainToolbarTheMenusAndTheTabMenuOpenAndCloseTabs()
	{
		ToolBar bar = Reader.Get<ToolBar>(this.f, "mainToolBar");
		this.Press(bar, 4);
		this.Drop(bar, 4, this.server.Url + "one", "mainToolBar_DragDrop");
		// As on the tab's toolbar, the press and the drop on main button 4 each open one external
		// window.
		Assert.Equal(2, this.InternetExplorerWindows());
		this.Press(bar, 5);
		this.Drop(bar, 5, this.server.Url + "two", "mainToolBar_DragDrop");
		Assert.Equal("Page Two", this.Tab(2).Text);

		// The pages of the Help menu lie outside: this server stands in for them, as a proxy.
		System.Net.GlobalProxySelection.Select = new System.Net.WebProxy(this.server.Url);
		// With the proxy set just above, every request goes through this server, so the full
		// addresses of the Help pages show up among its requests; the proxy is reset afterwards so
		// that later requests go direct.
		Reader.Click(this.f, "menuItemBEHomepage");
		Reader.Click(this.f, "menuItemLicense");
		Reader.Click(this.f, "menuItemDonation");
		// Tabs 3 to 5 follow the two tabs opened above at 1 and 2.
		Assert.Equal("http://reader-home.example", this.Tab(3).wb.LocationURL);
		Assert.Equal("http://creativecommons.org/licenses/by-nd-nc/1.0/", this.Tab(4).wb.LocationURL);
		Assert.Equal("http://reader-home.example/donation", this.Tab(5).wb.LocationURL);
		Assert.Contains("http://creativecommons.org/licenses/by-nd-nc/1.0/", this.server.Requests.ToArray());
		System.Net.GlobalProxySelection.Select = System.Net.GlobalProxySelection.GetEmptyWebProxy();

		this.f.mainTabControl.SelectedIndex = 0;
		Reader.Call(Reader.Get<ContextMenu>(this.f, "tabContextMenu"), "OnPopup", EventArgs.Empty);
		// The overview tab at index 0 cannot be closed, so the menu item is disabled while it is
		// selected.
		Assert.False(Reader.Get<MenuItem>(this.f, "menuItemCloseThisTab").Enabled);
		this.f.mainTabControl.SelectedIndex = 3;
		Reader.Find<TextBox>(this.Tab(3), null).Focus();
		Reader.Call(Reader.Get<ContextMenu>(this.f, "tabContextMenu"), "OnPopup", EventArgs.Empty);
		Reader.Click(this.f, "menuItemCloseThisTab");
		// Closing tab 3 of six leaves five, and whichever tab is then selected must be visible.
		Assert.Equal(5, this.f.mainTabControl.TabCount);
		Assert.True(this.f.mainTabControl.SelectedTab.Visible);
	}

	[Fact]
	public void InternetOptionsStartsItsStandIn()
	{
		// The menu item starts a program looked up on PATH, so the stubs folder, four levels above
		// the test output, is put first, joined with the Unix separator ':'.
		string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
		Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
		ArrayList captions = new ArrayList();
		Reader.Answer(Reader.Press("OK", captions));
		Reader.Click(this.f, "menuItemInetOptions");
		Reader.Wait(300);
		// No dialog caption was recorded, so the program started without the reader showing any
		// message.
		Assert.Empty(captions);
	}
}
