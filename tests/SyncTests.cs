/*
 * Checks synchronization against a FeedServer whose pages and Last-Modified date each test
 * changes. The constructor builds the shared tree, marks everything read, and then adds a second
 * item to each feed. A feed counts as changed only once LastModified moves forward, so most tests
 * push it a day before syncing. Dispose closes any notify pop-ups before the form and the server,
 * so none outlive the test.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using BlogExpress;
using Xunit;

public class SyncTests : IDisposable
{
	FeedServer server = new FeedServer();
	mainForm f;

	// The root holds Blogs, which holds One and Two, each read up to its first item.
	public SyncTests()
	{
		this.server.Pages["/one"] = Reader.Rss2("One", "a1");
		this.server.Pages["/two"] = Reader.Rss2("Two", "b1");
		this.f = Reader.Start();
		Reader.Answer(Reader.Name("Blogs"));
		Reader.Click(this.f, "menuItemNewCategory");
		// Blogs is selected right after it is created, so the first subscription goes into it;
		// Blogs is selected again for the second.
		Reader.Subscribe(this.f, this.server.Url + "one");
		Reader.Select(this.f, "Blogs");
		Reader.Subscribe(this.f, this.server.Url + "two");
		Reader.Select(this.f, "");
		// Catching up from the root clears every new mark, so each test starts with zero new
		// items.
		Reader.Click(this.f, "menuItemCatchUpAll");
		// The second items are served only from here on, after the catch-up.
		this.server.Pages["/one"] = Reader.Rss2("One", "a1", "a2");
		this.server.Pages["/two"] = Reader.Rss2("Two", "b1", "b2");
	}

	public void Dispose()
	{
		// Copies the open forms first, because closing one changes the collection being looped
		// over.
		foreach (Form form in new ArrayList(Application.OpenForms))
			if (form is NotifyForm)
				form.Close();
		this.f.Dispose();
		this.server.Dispose();
	}

	/// <summary>
	/// The new-item count of the subscription at path.
	/// </summary>
	int New(string path)
	{
		return Reader.View(this.f, path).Content.NewCount;
	}

	[Fact]
	public void SyncBringsNewItemsInAndAnUnchangedFeedAddsNothing()
	{
		// Same Last-Modified date: the feed counts as not modified.
		Reader.Select(this.f, "Blogs/One");
		Reader.Click(this.f, "menuItemSyncItem");
		Assert.Equal(0, New("Blogs/One"));

		this.server.LastModified = this.server.LastModified.AddDays(1);
		Reader.Click(this.f, "menuItemSyncItem");
		BlogView one = Reader.View(this.f, "Blogs/One");
		Assert.Equal(1, one.Content.NewCount);
		// The item already read keeps IsNew false, and only the added a2 is new.
		Assert.False(((ItemContent) one.Content.ItemList[0]).IsNew);
		Assert.True(((ItemContent) one.Content.ItemList[1]).IsNew);
		Assert.Equal(0, New("Blogs/Two"));
		Assert.True(Reader.Node(this.f, "Blogs/One").NodeFont.Bold);
		Assert.Contains("a2  new", Reader.Page(this.f));

		// A category syncs every subscription under it.
		this.server.LastModified = this.server.LastModified.AddDays(1);
		Reader.Select(this.f, "Blogs");
		Reader.Click(this.f, "menuItemSyncItem");
		Assert.Equal(1, New("Blogs/Two"));
	}

	[Fact]
	public void AFeedThatIsDownIsReportedAndTheRestStillSync()
	{
		this.server.LastModified = this.server.LastModified.AddDays(1);
		// Removing the page makes the server answer 404 for One.
		this.server.Pages.Remove("/one");
		ArrayList captions = new ArrayList();
		string message = null;
		// Presses OK first, then reads the message label of the same error box.
		Reader.Answer(delegate(Form form) { Reader.Press("OK", captions)(form); message = Reader.Find<Label>(form, "Msg").Text; });
		Reader.Click(this.f, "menuItemSyncAll");
		Assert.Equal("Synchronization Error", captions[0]);
		Assert.Equal("Cannot synchronize 'One'. The remote server returned an error: (404) Not Found.", message);
		// The failure leaves One unchanged, while Two still gets its new item.
		Assert.Equal(0, New("Blogs/One"));
		Assert.Equal(1, New("Blogs/Two"));
	}

	[Fact]
	public void CancelStopsTheSync()
	{
		this.server.LastModified = this.server.LastModified.AddDays(1);
		Reader.Answer(Reader.Press("Cancel"));
		Reader.Click(this.f, "menuItemSyncAll");
		// Cancel may come after one feed has already synced, so the test only asks for fewer than
		// the two items a full sync would bring.
		Assert.True(New("Blogs/One") + New("Blogs/Two") < 2);
	}

	[Fact]
	public void ThePopUpShowsTheCountOnlyWhereNotifyIsOn()
	{
		this.server.LastModified = this.server.LastModified.AddDays(1);
		Reader.Select(this.f, "Blogs/One");
		Reader.Click(this.f, "menuItemSyncItem");
		// Notify is off by default, so no pop-up appears.
		Assert.Empty(NotifyForms());

		this.f.optionRecord.Notify = true;
		this.server.LastModified = this.server.LastModified.AddDays(1);
		Reader.Select(this.f, "Blogs/Two");
		Reader.Click(this.f, "menuItemSyncItem");
		Form notify = (Form) Assert.Single(NotifyForms());
		Assert.Equal("1 new item in Two", Reader.Get<Label>(notify, "lblMsg").Text);
	}

	static ArrayList NotifyForms()
	{
		ArrayList found = new ArrayList();
		foreach (Form form in Application.OpenForms)
			if (form is NotifyForm)
				found.Add(form);
		return found;
	}

	[Fact]
	public void ASyncGoesThroughTheProxyOfTheOptions()
	{
		// A .test host has no public resolution, so the fetch can succeed only through the proxy,
		// which is the FeedServer's own port. The server records the full URI it was asked for.
		Reader.View(this.f, "Blogs/One").Content.FeedAddr = "http://feeds.test/one";
		this.f.optionRecord.UseProxy = true;
		this.f.optionRecord.ProxyAddress = "127.0.0.1";
		this.f.optionRecord.ProxyPort = new Uri(this.server.Url).Port.ToString();
		this.server.LastModified = this.server.LastModified.AddDays(1);
		Reader.Select(this.f, "Blogs/One");
		Reader.Click(this.f, "menuItemSyncItem");
		Assert.Contains("http://feeds.test/one", this.server.Requests.ToArray());
		Assert.Equal(1, New("Blogs/One"));
	}

	[Fact]
	public void TheTimerAndTheStartSyncAll()
	{
		this.server.LastModified = this.server.LastModified.AddDays(1);
		// The default interval is 30 minutes, or 1,800,000 ms.
		Assert.Equal(30 * 60 * 1000, Reader.Get<Timer>(this.f, "SyncTimer").Interval);
		// Calling the tick handler directly syncs every feed.
		Reader.Call(this.f, "SyncTimer_Tick", null, EventArgs.Empty);
		Assert.Equal(1, New("Blogs/One"));
		Assert.Equal(1, New("Blogs/Two"));

		this.f.optionRecord.SyncAtStartUp = true;
		this.f.Close();
		this.server.Pages["/one"] = Reader.Rss2("One", "a1", "a2", "a3");
		this.server.LastModified = this.server.LastModified.AddDays(1);
		// With SyncAtStartUp on, the new form syncs while it is built. One had one new item and
		// gains a3, giving 2.
		this.f = new mainForm();
		Assert.Equal(2, New("Blogs/One"));
	}
}
