/*
 * Covers what the tree and its pages show and how editing operations change them. The constructor
 * builds a shared tree: the default News category, a new Blogs category, and a Feed subscription
 * under it, read from the FeedServer with two new items. Tests read pages through Reader.Page,
 * call the form's private handlers such as doMove directly, and check undo after each change.
 * Dispose disposes the form only if it is not already disposed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BlogExpress;
using Xunit;

public class TreeTests : IDisposable
{
	FeedServer server = new FeedServer();
	mainForm f;

	// The root holds News (from Default.opml) and Blogs, which holds Feed with two new items.
	public TreeTests()
	{
		this.server.Pages["/feed"] = Reader.Rss2("Feed", "Alpha", "Beta");
		this.f = Reader.Start(true);
		Reader.Answer(Reader.Name("Blogs"));
		// Selecting the root first puts Blogs at the top level. It is then selected, so Feed lands
		// in it.
		Reader.Select(this.f, "");
		Reader.Click(this.f, "menuItemNewCategory");
		Reader.Subscribe(this.f, this.server.Url + "feed");
	}

	public void Dispose()
	{
		if (!this.f.IsDisposed)
			this.f.Dispose();
		this.server.Dispose();
	}

	[Fact]
	public void PagesShowCountsAndItemsAndNodesWithNewItemsAreBold()
	{
		Reader.Select(this.f, "Blogs/Feed");
		string page = Reader.Page(this.f);
		// Counts read new over total, here 2 new of 2 items.
		Assert.Contains("Current Items (2/2):", page);
		Assert.Contains("Alpha  new", page);
		Assert.Contains("Text of Beta", page);
		Assert.True(Reader.Node(this.f, "Blogs/Feed").NodeFont.Bold);
		// Bold also spreads to the category that holds a subscription with new items.
		Assert.True(Reader.Node(this.f, "Blogs").NodeFont.Bold);

		Reader.Select(this.f, "");
		page = Reader.Page(this.f);
		// Blogs shows 2 new items from 1 feed. The root's feed count of 3 is the two default feeds
		// plus Feed.
		Assert.Contains("Blogs (2/1)", page);
		Assert.Equal(2, Reader.View(this.f, "").CountNew);
		Assert.Equal(3, Reader.View(this.f, "").FeedCount);
		Reader.Select(this.f, "Blogs");
		Assert.Contains("Feed (2)", Reader.Page(this.f));
		Assert.Contains("Details | CatchUp", Reader.Page(this.f));
	}

	[Fact]
	public void AFeedsScriptsHandlersAndOtherAddressesDoNotReachItsPage()
	{
		// The description markup is escaped in the XML, so it reaches the reader as HTML,
		// including a script, event handlers and a catchup: link.
		this.server.Pages["/markup"] = "<rss version=\"2.0\"><channel><title>Markup</title><link>http://site.test/</link>"
			+ "<description>&lt;b&gt;About&lt;/b&gt;&lt;script&gt;steal()&lt;/script&gt;</description><item><title>One</title>"
			+ "<description>&lt;p onclick=\"steal()\"&gt;Kept&lt;/p&gt;&lt;img src=\"x\" onerror=\"steal()\"&gt;&lt;a href=\"catchup://1/\"&gt;Go&lt;/a&gt;</description></item></channel></rss>";
		Reader.Select(this.f, "");
		Reader.Subscribe(this.f, this.server.Url + "markup");
		// Reads the page file the browser control was last pointed at.
		string html = File.ReadAllText(Reader.Get<AxSHDocVw.AxWebBrowser>(this.f, "mainWB").LocationURL);
		// Plain formatting is kept, while the script, the handlers and the catchup: address are
		// removed.
		Assert.Contains("<b>About</b>", html);
		Assert.Contains("<p>Kept</p>", html);
		Assert.DoesNotContain("steal", html);
		Assert.DoesNotContain("catchup://1/", html);
	}

	[Fact]
	public void CatchUpAndCatchUpAllClearTheNewMarksAndTheBold()
	{
		Reader.Select(this.f, "Blogs");
		Reader.Click(this.f, "menuItemCatchUp");
		Assert.Equal(0, Reader.View(this.f, "Blogs/Feed").Content.NewCount);
		Assert.False(Reader.Node(this.f, "Blogs/Feed").NodeFont.Bold);
		// A category's page lists only subscriptions with new items, so Feed drops out.
		Assert.DoesNotContain("Feed (", Reader.Page(this.f));

		((ItemContent) Reader.View(this.f, "Blogs/Feed").Content.ItemList[0]).IsNew = true;
		Reader.View(this.f, "Blogs/Feed").Content.NewCount = 1;
		// Catch up all, from any selected node, clears the whole tree, including the item marked
		// new by hand just above.
		Reader.Select(this.f, "News/BBC News");
		Reader.Click(this.f, "menuItemCatchUpAll");
		Assert.Equal(0, Reader.View(this.f, "").CountNew);
		Reader.Select(this.f, "Blogs/Feed");
		Assert.Contains("Current Items (0/2):", Reader.Page(this.f));
	}

	[Fact]
	public void TheTreesTooltipGivesTheCounts()
	{
		ToolTip tip = Reader.Get<ToolTip>(this.f, "mainToolTip");
		Rectangle bounds = Reader.Node(this.f, "Blogs").Bounds;
		// Hovers two pixels inside the node's bounds.
		Reader.Call(this.f, "mainTreeView_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, bounds.X + 2, bounds.Y + 2, 0));
		// Blogs holds 2 new items from its single feed.
		Assert.Equal("2 new items from 1 feed", tip.GetToolTip(this.f.mainTreeView));
	}

	[Fact]
	public void CutPasteMoveDeleteAndTheirUndoKeepEveryPage()
	{
		TreeNode feed = Reader.Select(this.f, "Blogs/Feed");
		Reader.Click(this.f, "menuItemCut");
		Reader.Select(this.f, "News");
		Reader.Click(this.f, "menuItemPaste");
		Assert.Same(feed, Reader.Node(this.f, "News/Feed"));
		Assert.Contains("Path: BlogExpress > News > Feed", Reader.Page(this.f));
		Reader.Click(this.f, "menuItemUndo");
		Assert.Same(feed, Reader.Node(this.f, "Blogs/Feed"));

		// Dragged onto a subscription, a node goes into its category; undo moves it back.
		Reader.Call(this.f, "doMove", feed, Reader.Node(this.f, "News/BBC News"));
		TreeNode moved = Reader.Node(this.f, "News/Feed");
		// doMove took the node and its drop target. The moved node shares its BlogView with the
		// original, and the view's TNode points at the node now in the tree.
		Assert.Same(moved.Tag, feed.Tag);
		Assert.Same(moved, ((BlogView) moved.Tag).TNode);
		Assert.Contains("Path: BlogExpress > News > Feed", Reader.Page(this.f));
		Reader.Click(this.f, "menuItemUndo");
		Reader.Select(this.f, "Blogs/Feed");
		// After undo, the page still shows both items as new.
		Assert.Contains("Current Items (2/2):", Reader.Page(this.f));

		ArrayList captions = new ArrayList();
		// Answers Yes to the delete confirmation and records its caption.
		Reader.Answer(Reader.Press("Yes", captions));
		Reader.Click(this.f, "menuItemDelete");
		Assert.Equal("Confirm Delete", captions[0]);
		Assert.Null(Reader.Node(this.f, "Blogs/Feed"));
		Reader.Click(this.f, "menuItemUndo");
		Reader.Select(this.f, "Blogs");
		// Undo brings the deleted subscription back with its counts.
		Assert.Contains("Feed (2)", Reader.Page(this.f));
	}

	[Fact]
	public void ANodeCannotMoveIntoItselfOrItsOwnCategory()
	{
		ArrayList captions = new ArrayList();
		// One error box is queued for each refused move.
		Reader.Answer(Reader.Press("OK", captions), Reader.Press("OK", captions), Reader.Press("OK", captions));
		// doMove takes the node to move and then the target. A category cannot go into its own
		// child, and a subscription cannot go into the category that already holds it.
		Reader.Call(this.f, "doMove", Reader.Node(this.f, "Blogs"), Reader.Node(this.f, "Blogs/Feed"));
		Reader.Call(this.f, "doMove", Reader.Node(this.f, "Blogs/Feed"), Reader.Node(this.f, "Blogs"));
		// Nor is it pasted into itself.
		Reader.Select(this.f, "Blogs");
		Reader.Click(this.f, "menuItemCut");
		Reader.Select(this.f, "Blogs/Feed");
		Reader.Click(this.f, "menuItemPaste");
		Assert.Equal(new object[] {"Moving Error", "Moving Error", "Moving Error"}, captions.ToArray());
		Assert.NotNull(Reader.Node(this.f, "Blogs/Feed"));
	}

	[Fact]
	public void ARightClickOnEmptySpaceKeepsTheSelection()
	{
		TreeNode feed = Reader.Select(this.f, "Blogs/Feed");
		// A right-click five pixels above the tree's bottom edge hits no node.
		Reader.Call(this.f, "mainTreeView_MouseDown", null, new MouseEventArgs(MouseButtons.Right, 1, 5, this.f.mainTreeView.Height - 5, 0));
		Assert.Same(feed, this.f.mainTreeView.SelectedNode);
		// Opening the Edit menu must also run with that selection left as it was.
		Reader.Call(Reader.Get<MenuItem>(this.f, "menuItemEdit"), "OnPopup", EventArgs.Empty);
	}

	[Fact]
	public void CopyAddressPutsTheFeedAddressOnTheClipboard()
	{
		Reader.Select(this.f, "Blogs/Feed");
		Reader.Click(this.f, "menuItemCopy");
		// Copy takes the subscription's feed address, not its title.
		Assert.Equal(this.server.Url + "feed", Clipboard.GetText());
	}

	[Fact]
	public void ARestartRestoresTheTreeWithItsItemsAndReadStates()
	{
		((ItemContent) Reader.View(this.f, "Blogs/Feed").Content.ItemList[0]).IsNew = false;
		// The first item was marked read just above, and closing saves that state.
		this.f.Close();
		this.f = new mainForm();
		BlogView feed = Reader.View(this.f, "Blogs/Feed");
		Assert.Equal(this.server.Url + "feed", feed.Content.FeedAddr);
		// One new item remains after the first was marked read, so the page reads 1/2.
		Assert.Equal(1, feed.Content.NewCount);
		Assert.False(((ItemContent) feed.Content.ItemList[0]).IsNew);
		Assert.Equal(2, Reader.Node(this.f, "News").Nodes.Count);
		Reader.Select(this.f, "Blogs/Feed");
		Assert.Contains("Current Items (1/2):", Reader.Page(this.f));
	}
}
