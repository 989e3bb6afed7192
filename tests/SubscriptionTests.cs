/*
 * Drives the new-subscription dialog against a local FeedServer whose pages are set per path
 * before the form starts. It covers each feed format, the charset the server names, a link dropped
 * on the tree, the side toolbar, and the checks that refuse bad addresses. It also covers the name
 * checks on new and renamed categories, and their undo. Reader.Subscribe returns the node the
 * subscription adds, which the tests compare with the path they expect.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using BlogExpress;
using Xunit;

public class SubscriptionTests
{
	/// <summary>
	/// RSS 1.0, RSS 0.9 and Atom 0.3 feeds, each with a channel title and one item titled First.
	/// </summary>
	const string Rss1 = "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" xmlns=\"http://purl.org/rss/1.0/\"><channel><title>One</title><link>http://one.test/</link><description>RSS 1.0</description></channel><item><title>First</title><link>http://one.test/1</link></item></rdf:RDF>";
	const string Rss09 = "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" xmlns=\"http://my.netscape.com/rdf/simple/0.9/\"><channel><title>Nine</title><link>http://nine.test/</link><description>RSS 0.9</description></channel><item><title>First</title><link>http://nine.test/1</link></item></rdf:RDF>";
	const string Atom = "<feed xmlns=\"http://purl.org/atom/ns#\"><title>Atom</title><link rel=\"alternate\" href=\"http://atom.test/\"/><entry><title>First</title><link rel=\"alternate\" href=\"http://atom.test/1\"/><summary>Sum</summary></entry></feed>";
	// An entry may have neither content nor summary.
	const string AtomBare = "<feed xmlns=\"http://purl.org/atom/ns#\"><title>Bare</title><entry><title>First</title></entry></feed>";

	[Theory]
	[InlineData("rss2", "Two")]
	[InlineData("rss1", "One")]
	[InlineData("rss09", "Nine")]
	[InlineData("atom", "Atom")]
	[InlineData("atom-bare", "Bare")]
	public void NewSubscriptionReadsEachFormatUnderTheSelectedCategory(string format, string title)
	{
		// Every format is served on each run, but only the path named by format is read.
		using (FeedServer server = new FeedServer())
		{
			server.Pages["/rss2"] = Reader.Rss2("Two", "First");
			server.Pages["/rss1"] = Rss1;
			server.Pages["/rss09"] = Rss09;
			server.Pages["/atom"] = Atom;
			server.Pages["/atom-bare"] = AtomBare;
			mainForm f = Reader.Start(true);
			// A selected subscription stands for its category.
			Reader.Select(f, "News/BBC News");
			TreeNode added = Reader.Subscribe(f, server.Url + format);

			// The node is named by the feed's title and placed in News, the category of the
			// selected subscription.
			Assert.Same(Reader.Node(f, "News/" + title), added);
			BlogView view = (BlogView) added.Tag;
			Assert.Equal(server.Url + format, view.Content.FeedAddr);
			// A fresh subscription counts every item it read as new, here one.
			Assert.Equal(1, view.Content.NewCount);
			Assert.Equal("First", ((ItemContent) view.Content.ItemList[0]).title);
			Assert.Contains("First", Reader.Page(f));
			f.Dispose();
		}
	}

	[Fact]
	public void AFeedIsReadInTheCharsetThatItsServerNames()
	{
		using (FeedServer server = new FeedServer())
		{
			// Two hundred titles with accented and dash characters make a long UTF-8 body. With
			// text/xml and no charset, the last item must still come through intact.
			string[] items = new string[200];
			for (int i = 0; i < items.Length; i++)
				items[i] = "Café " + i + " über — déjà";
			server.Pages["/utf8"] = Reader.Rss2("Crème", items);
			server.Types["/utf8"] = "text/xml";
			server.Pages["/latin"] = Reader.Rss2("Café Latin", "Déjà vu");
			// This page names ISO-8859-1 in its content type, and the title must come back as Déjà
			// vu.
			server.Types["/latin"] = "text/xml; charset=ISO-8859-1";
			mainForm f = Reader.Start();
			Reader.Subscribe(f, server.Url + "utf8");
			BlogView view = Reader.View(f, "Crème");
			Assert.Equal(200, view.Content.ItemList.Count);
			Assert.Equal("Café 199 über — déjà", ((ItemContent) view.Content.ItemList[199]).title);
			Reader.Subscribe(f, server.Url + "latin");
			Assert.Equal("Déjà vu", ((ItemContent) Reader.View(f, "Café Latin").Content.ItemList[0]).title);
			f.Dispose();
		}
	}

	[Fact]
	public void DroppedLinkAndSideToolbarOpenTheDialog()
	{
		using (FeedServer server = new FeedServer())
		{
			server.Pages["/a"] = Reader.Rss2("Dropped", "x");
			server.Pages["/b"] = Reader.Rss2("Side", "y");
			mainForm f = Reader.Start(true);
			Reader.Node(f, "News").Expand();
			// A link dropped on a subscription comes with its address, checked at once, and goes
			// into its category.
			string shownAddress = null;
			Reader.Answer(delegate(Form form)
			{
				shownAddress = Reader.Find<TextBox>(form, "tbURI").Text;
				Button ok = Reader.Find<Button>(form, "OK");
				// The dialog checks the dropped address by itself. This waits up to five seconds,
				// 100 times 50 ms, for OK to be enabled.
				for (int i = 0; i < 100 && !ok.Enabled; i++)
					Reader.Wait(50);
				ok.PerformClick();
			});
			Rectangle bounds = Reader.Node(f, "News/BBC News").Bounds;
			Point screen = f.mainTreeView.PointToScreen(new Point(bounds.X + 2, bounds.Y + 2));
			DataObject data = new DataObject(server.Url + "a");
			// The drop point is given in screen coordinates, two pixels inside the node's bounds.
			Reader.Call(f, "mainTreeView_DragDrop", f.mainTreeView, new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.Link));
			Assert.Equal(server.Url + "a", shownAddress);
			Assert.NotNull(Reader.Node(f, "News/Dropped"));
			// On empty tree space, where no node is, a dropped link does nothing.
			int count = f.mainTreeView.GetNodeCount(true);
			// A point two pixels in from the tree's bottom left corner, below the last node.
			screen = f.mainTreeView.PointToScreen(new Point(2, f.mainTreeView.ClientSize.Height - 2));
			Reader.Call(f, "mainTreeView_DragDrop", f.mainTreeView, new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.Link));
			Assert.Equal(count, f.mainTreeView.GetNodeCount(true));

			Reader.Select(f, "");
			Reader.Answer(Reader.Address(server.Url + "b"));
			ToolBar side = Reader.Get<ToolBar>(f, "SideToolBar");
			// The first side toolbar button opens the same dialog, filled here by Reader.Address.
			// With the root selected, the feed lands at the top level.
			Reader.Call(f, "SideToolBar_ButtonClick", side, new ToolBarButtonClickEventArgs(side.Buttons[0]));
			Assert.NotNull(Reader.Node(f, "Side"));
			f.Dispose();
		}
	}

	[Fact]
	public void EmptyAddressUnreachableAddressAndNonFeedAreRefused()
	{
		using (FeedServer server = new FeedServer())
		{
			server.Pages["/page"] = "<html><body>no feed</body></html>";
			mainForm f = Reader.Start();
			ArrayList captions = new ArrayList();
			Reader.Answer(delegate(Form form)
			{
				TextBox address = Reader.Find<TextBox>(form, "tbURI");
				Button check = Reader.Find<Button>(form, "Check");
				// Queues an OK for each of the three error boxes the Check clicks raise, recording
				// their captions.
				Reader.Answer(Reader.Press("OK", captions), Reader.Press("OK", captions), Reader.Press("OK", captions));
				address.Text = "";
				check.PerformClick();
				address.Text = server.Url + "missing";
				check.PerformClick();
				address.Text = server.Url + "page";
				check.PerformClick();
				// After a failed check OK stays disabled, and its state is added to the captions
				// as the last element.
				captions.Add(Reader.Find<Button>(form, "OK").Enabled);
				Reader.Find<Button>(form, "Cancel").PerformClick();
			});
			Reader.Click(f, "menuItemNewSubscription");

			Assert.Equal(new object[] {"No Address", "Error Reading", "Not a Feed", false}, captions.ToArray());
			// Cancel adds nothing under the root.
			Assert.Empty(f.mainTreeView.Nodes[0].Nodes);
			f.Dispose();
		}
	}

	[Fact]
	public void NewCategoryAndRenameRefuseASiblingsNameAndUndoRevertsThem()
	{
		mainForm f = Reader.Start(true);
		ArrayList captions = new ArrayList();
		// The first name clashes with News, so after the error box the name prompt comes back and
		// Blogs is accepted, all in one click.
		Reader.Answer(Reader.Name("News"), Reader.Press("OK", captions), Reader.Name("Blogs"));
		Reader.Click(f, "menuItemNewCategory");
		Assert.Equal("Error Creating Category", captions[0]);
		// The new category is selected and its page is shown.
		Assert.Same(Reader.Node(f, "Blogs"), f.mainTreeView.SelectedNode);
		Assert.Contains("Path: BlogExpress > Blogs", Reader.Page(f));

		Reader.Click(f, "menuItemUndo");
		Assert.Null(Reader.Node(f, "Blogs"));

		// With a subscription selected, the name is checked in its category.
		Reader.Select(f, "News/BBC News");
		// Here the retry is cancelled, so nothing is created and News keeps its two children.
		Reader.Answer(Reader.Name("NASA Breaking News"), Reader.Press("OK", captions), Reader.Press("Cancel"));
		Reader.Click(f, "menuItemNewCategory");
		Assert.Equal("Error Creating Category", captions[1]);
		Assert.Equal(2, Reader.Node(f, "News").Nodes.Count);

		Reader.Answer(Reader.Name("NASA Breaking News"), Reader.Press("OK", captions), Reader.Name("World"));
		// Rename works on the selected subscription. The clash is with a sibling's name, and the
		// retry renames it World.
		Reader.Click(f, "menuItemRename");
		Assert.Equal("Rename Error", captions[2]);
		Assert.Equal("World", Reader.View(f, "News/World").Content.title);
		Assert.Contains("Path: BlogExpress > News > World", Reader.Page(f));

		// Undo restores both the node's text and its content title.
		Reader.Click(f, "menuItemUndo");
		Assert.Null(Reader.Node(f, "News/World"));
		Assert.Equal("BBC News", Reader.View(f, "News/BBC News").Content.title);
		f.Dispose();
	}
}
