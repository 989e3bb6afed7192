/*
 * Exercises OPML merge and export through the main form's menus, with the dialogs they open
 * answered by scripted handlers. Merge writes the shared OPML text into a fresh folder and selects
 * a target node. It then queues the answers for the file box and the merge options before clicking
 * the menu, so the answers are waiting when the dialogs appear. Count walks the whole tree to find
 * how many subscriptions share one feed address. Each test starts its own form and disposes it at
 * the end.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using BlogExpress;
using Xunit;

public class OpmlTests
{
	// Nested categories, a feed that the tree already holds (BBC News), and an outline with a
	// title only.
	const string Opml = "<?xml version=\"1.0\"?><opml version=\"1.0\"><head><title>t</title></head><body>"
		+ "<outline text=\"News\"><outline text=\"BBC News\" type=\"rss\" xmlUrl=\"http://feeds.bbci.co.uk/news/rss.xml\"/>"
		+ "<outline text=\"Local\"><outline text=\"Town\" type=\"rss\" xmlUrl=\"http://town.test/rss\" htmlUrl=\"http://town.test/\" description=\"Town news\"/></outline></outline>"
		+ "<outline title=\"Titled\" xmlUrl=\"http://titled.test/rss\"/></body></opml>";

	/// <summary>
	/// Queues three answers for the merge menu, in order: the file name, the options dialog where
	/// one duplicate-check and one placement radio button are set before OK, and Cancel for the box
	/// after that. An empty target path selects the root.
	/// </summary>
	static mainForm Merge(string dupCheck, string create, string target)
	{
		mainForm f = Reader.Start(true);
		string file = Path.Combine(Reader.NewFolder(), "merge.opml");
		File.WriteAllText(file, Opml);
		Reader.Select(f, target);
		Reader.Answer(Reader.FileName(file), delegate(Form form)
		{
			Reader.Find<RadioButton>(form, dupCheck).Checked = true;
			Reader.Find<RadioButton>(form, create).Checked = true;
			Reader.Find<Button>(form, "OK").PerformClick();
		}, Reader.Press("Cancel"));
		Reader.Click(f, "menuItemMergeOPML");
		return f;
	}

	static int Count(TreeNodeCollection nodes, string feedAddr)
	{
		int count = 0;
		// Recurses into every child collection, so a matching subscription at any depth adds one.
		// For example, a merge without the duplicate check leaves the default copy plus the merged
		// one, giving 2.
		foreach (TreeNode node in nodes)
			count += (((BlogView) node.Tag).Content.FeedAddr == feedAddr ? 1 : 0) + Count(node.Nodes, feedAddr);
		return count;
	}

	[Fact]
	public void TheFirstStartImportsDefaultOpml()
	{
		mainForm f = Reader.Start(true);
		BlogView bbc = Reader.View(f, "News/BBC News");
		Assert.Equal(NodeTypes.Subscription, bbc.Content.NodeType);
		Assert.Equal("http://feeds.bbci.co.uk/news/rss.xml", bbc.Content.FeedAddr);
		Assert.True(bbc.Content.CanSync);
		Assert.Empty(bbc.Content.ItemList);
		// The default OPML puts two subscriptions under News, and later tests count on that.
		Assert.Equal(2, Reader.Node(f, "News").Nodes.Count);
		Assert.True(File.Exists(f.optionRecord.serialFile.ToString()));
		f.Dispose();
	}

	[Fact]
	public void MergeAsInKeepsTheFilesCategoriesAndSkipsAFeedTheCategoryHolds()
	{
		mainForm f = Merge("rbCheck", "rbAsIn", "");
		// rbCheck looks only in the category the feed lands in. News already holds this address,
		// so the merged copy is skipped and one is left.
		Assert.Equal(1, Count(f.mainTreeView.Nodes, "http://feeds.bbci.co.uk/news/rss.xml"));
		BlogView town = Reader.View(f, "News/Local/Town");
		Assert.Equal("http://town.test/", town.Content.link);
		Assert.Equal("Town news", town.Content.description);
		// The merge gives the new category and the new subscription different image indices, and
		// both are checked here.
		Assert.Equal(2, Reader.Node(f, "News/Local").ImageIndex);
		Assert.Equal(4, Reader.Node(f, "News/Local/Town").ImageIndex);
		// An outline with only a title still becomes a node named by that title. It sits at the
		// top level because its outline is directly under body.
		Assert.NotNull(Reader.Node(f, "Titled"));
		f.Dispose();
	}

	[Fact]
	public void MergeHereWithCheckAllPutsEveryNewFeedIntoTheTarget()
	{
		// The target is a subscription, so new feeds go into its category, News, and the file's
		// nested categories are flattened away. rbCheckAll still finds the existing address
		// elsewhere in the tree.
		mainForm f = Merge("rbCheckAll", "rbHere", "News/BBC News");
		Assert.Equal(1, Count(f.mainTreeView.Nodes, "http://feeds.bbci.co.uk/news/rss.xml"));
		Assert.NotNull(Reader.Node(f, "News/Town"));
		Assert.NotNull(Reader.Node(f, "News/Titled"));
		Assert.Null(Reader.Node(f, "News/Local"));
		f.Dispose();
	}

	[Fact]
	public void MergeWithoutCheckAddsEveryFeed()
	{
		mainForm f = Merge("rbNotCheck", "rbHere", "");
		Assert.Equal(2, Count(f.mainTreeView.Nodes, "http://feeds.bbci.co.uk/news/rss.xml"));
		f.Dispose();
	}

	[Fact]
	public void AFileThatIsNotOpmlGetsAnError()
	{
		mainForm f = Reader.Start();
		string file = Path.Combine(Reader.NewFolder(), "page.xml");
		File.WriteAllText(file, "<html><body/></html>");
		ArrayList captions = new ArrayList();
		// The options dialog is accepted as it stands, and the caption of the error box that
		// follows is recorded.
		Reader.Answer(Reader.FileName(file), Reader.Press("OK"), Reader.Press("OK", captions));
		Reader.Click(f, "menuItemMergeOPML");
		Assert.Equal("Error Reading", captions[0]);
		// A failed read adds nothing under the root.
		Assert.Empty(f.mainTreeView.Nodes[0].Nodes);
		f.Dispose();
	}

	[Fact]
	public void ExportsShowTheSelectedTreeAndAMergeReadsTheOpmlBack()
	{
		mainForm f = Reader.Start(true);
		string folder = Reader.NewFolder();
		Reader.Select(f, "News");
		// After the file name the export asks a yes/no question: Yes here for the OPML file, No
		// later for the HTML file.
		Reader.Answer(Reader.FileName(Path.Combine(folder, "news.opml")), Reader.Press("Yes"));
		Reader.Click(f, "menuItemExportOPML");
		Reader.Answer(Reader.FileName(Path.Combine(folder, "news.html")), Reader.Press("No"));
		Reader.Click(f, "menuItemExportHTML");

		string html = File.ReadAllText(Path.Combine(folder, "news.html"));
		Assert.Contains("<li>News\n<ul>", html);
		Assert.Contains(">BBC News</a> (<a href=\"http://feeds.bbci.co.uk/news/rss.xml\">", html);
		// Only the Yes answer opened a tab, so there are two tabs, and the second shows the
		// exported OPML in its browser.
		Assert.Equal(2, f.mainTabControl.TabCount);
		Assert.Contains("text=\"NASA Breaking News\"", Reader.Page(((WebTabPage) f.mainTabControl.TabPages[1]).wb));

		// Parses the exported file back. Exporting the selected News node yields a single top
		// category that holds both subscriptions.
		XmlFormatter formatter = new XmlFormatter();
		string errMsg = "";
		ArrayList outlines;
		using (Stream opml = File.OpenRead(Path.Combine(folder, "news.opml")))
			outlines = formatter.Opml2Array(opml, ref errMsg);
		OpmlOutlineCategory news = (OpmlOutlineCategory) Assert.Single(outlines);
		Assert.Equal("News", news.text);
		Assert.Equal(2, news.al.Count);
		f.Dispose();
	}
}
