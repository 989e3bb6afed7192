/*
 * Turns the feed tree into HTML pages and holds the data behind each tree node. Every TreeNode's
 * Tag is a BlogView, whose NodeContent carries either a subscription's channel fields and items or
 * a category's title. UpdateContent merges a fresh copy of a feed into that content, carrying read
 * state across by guid, or by link and title. BlogView.CompleteHtml asks a new ThemeView for the
 * page pieces, which walk the node and its children through their Tags, then wraps them either in
 * an inline style sheet or in a link to a theme file found in the working folder.
 */
#region namespace
using System;
using System.IO;
using System.Net;
using System.Collections;
using System.Windows.Forms;
using Ganss.Xss;
#endregion

#region namespace BlogExpress
namespace BlogExpress
{
	#region public class ThemeView
	/// <summary>
	/// Renders the HTML documents shown for subscriptions and categories
	/// from the contents held by a TreeNode.
	/// </summary>
	public class ThemeView
	{
		// A feed's descriptions are its own markup: script, handlers and addresses other than
		// http(s) are taken out before the page shows them.
		private static HtmlSanitizer sanitizer = new HtmlSanitizer();

		#region public constructor ThemeView
		/// <summary>
		/// Holds no state; each page build makes a fresh instance, so every method depends only on
		/// its arguments and the tree.
		/// </summary>
		public ThemeView()
		{
		}
		#endregion

		#region public method CompleteHtml
		public string CompleteHtml(string Title, string HtmlStr)
		{
			string htmlStr = "";
	
			htmlStr += "<HTML>";
			htmlStr += "<HEAD>";
			htmlStr += "<META http-equiv=\"Content-Type\" content=\"text/html;charset=UTF-8\">";
			htmlStr += "<META HTTP-EQUIV=\"MSThemeCompatible\" CONTENT=\"Yes\">";
			htmlStr += "<STYLE type=\"text/css\">";
			htmlStr += "BODY {color: #000000; background: #FFFFFF; font-family: Georgia, serif; font: normal 10pt; border-top: solid #699CCC 1px; border-bottom: solid #699CCC 1px; border-left: solid #699CCC 1px; border-right: solid #699CCC 1px; padding-left: 30px; padding-right: 30px; padding-top: 0px; padding-bottom: 0px; margin: 0px; } ";
			htmlStr += "BODY P {color: #000000; font: normal 10pt; padding-left: 30px; padding-right: 30px; padding-top: 10px; padding-bottom: 10px; margin-left: 30px; margin-right: 30px; margin-top: 0px; margin-bottom: 0px; } ";
			htmlStr += "BODY BLOCKQUOTE {padding-left: 30px; padding-right: 30px;} ";
			htmlStr += "BODY H1 {font-family: \"Trebuchet MS\", Trebuchet, verdana, sans-serif; font: bold 20pt; padding-left: 30px; padding-right: 30px; margin-left: 30px; margin-right: 30px;} ";
			htmlStr += "BODY H2 {font-family: \"Trebuchet MS\", Trebuchet, verdana, sans-serif; font: bold 18pt; padding-left: 30px; padding-right: 30px; margin-left: 30px; margin-right: 30px;} ";
			htmlStr += "BODY H3 {font-family: \"Trebuchet MS\", Trebuchet, verdana, sans-serif; font: bold 16pt; padding-left: 30px; padding-right: 30px; margin-left: 30px; margin-right: 30px;} ";
			htmlStr += "BODY H4 {font-family: \"Trebuchet MS\", Trebuchet, verdana, sans-serif; font: bold 14pt; padding-left: 30px; padding-right: 30px; margin-left: 30px; margin-right: 30px;} ";
			htmlStr += "BODY H5 {font-family: \"Trebuchet MS\", Trebuchet, verdana, sans-serif; font: bold 12pt; padding-left: 30px; padding-right: 30px; margin-left: 30px; margin-right: 30px;} ";
			htmlStr += "BODY H6 {font-family: \"Trebuchet MS\", Trebuchet, verdana, sans-serif; font: bold 10pt; padding-left: 30px; padding-right: 30px; margin-left: 30px; margin-right: 30px;} ";
			htmlStr += "BODY HR {color: #DDEEFF; height: 1px; border-style: solid; margin-left: 30px; margin-right: 30px; padding-left: 30px; padding-right: 30px; padding-top: 10px;} ";
			htmlStr += "BODY TABLE {font: normal 10pt; margin-left: 30px; margin-right: 30px; padding-left: 60px; padding-right: 60px;} ";
			htmlStr += "BODY TD { padding-left: 20px; padding-right: 20px; padding-top: 0px; padding-bottom: 5px;}";
			htmlStr += "BODY TR {vertical-align: top;} ";
			htmlStr += ".CategoryHeader {font: bold 10pt;  padding-left: 10px; padding-right: 10px; padding-top: 20px; column-span: 2;} ";
			htmlStr += "BODY UL LI {margin-left: 50px; margin-right: 50px; padding-left: 10px; padding-right: 10px; padding-bottom: 10px;} ";
			htmlStr += "BODY OL LI {margin-left: 50px; margin-right: 50px; padding-left: 10px; padding-right: 10px; padding-bottom: 10px;} ";
			htmlStr += "BODY PRE {font-family: \"Courier New\", courier, monospace; font: normal 10pt; margin-left: 50px; margin-right: 50px; padding-left: 30px; padding-right: 30px;} ";	
			htmlStr += "A:link {color: #003399; text-decoration: none;} ";
			htmlStr += "A:active {color: #003399; text-decoration: none;} ";
			htmlStr += "A:visited {color: #003399; text-decoration: none;} ";
			htmlStr += "A:hover {text-decoration: underline;} ";
			htmlStr += ".CategorySubscription {font: bold 10pt; padding-left: 0px; padding-top: 4px; padding-bottom: 1px; margin-left: 30px; margin-right: 30px; margin-top: 24px; margin-bottom: 8px; } ";
			htmlStr += ".navPath {font: normal 10pt; font-family: \"Trebuchet MS\", Trebuchet, verdana, sans-serif; padding-left: 0px; padding-top: 20px;} ";
			htmlStr += ".HeaderInfo {font: bold 10pt; padding-left: 0px; padding-top: 10px; padding-bottom: 10px;} ";
			htmlStr += ".SubscriptionHeader {font: bold 16pt; font-family: \"Trebuchet MS\", Trebuchet, verdana, sans-serif; border-bottom: solid #33CC33 6px; padding-left: 30px; padding-right: 30px; padding-top: 30px; padding-bottom: 8px; margin-left: 0px; margin-right: 0px; margin-top: 0px; margin-bottom: 0px;} ";
			htmlStr += ".SubscriptionHeaderDescription { margin-left: 0px; margin-right: 0px; margin-top: 0px; margin-bottom: 0px; padding-left: 30px; padding-right: 30px; border-bottom: solid #33CC33 1px; font: normal 10pt;} ";
			htmlStr += ".Image_URL {float: right; padding-left: 0px; padding-right: 30px; padding-top: 25px; padding-bottom: 0px;} ";
			htmlStr += ".NewHighlight {font: normal 10pt; font-family: \"Trebuchet MS\", Trebuchet, verdana, sans-serif; color: #FF3300;} ";
			htmlStr += ".Item {font: bold 10pt; padding-left: 15px; padding-right: 15px; padding-top: 5px; padding-bottom: 1px; margin-left: 30px; margin-right: 30px; margin-top: 10px;} ";
			htmlStr += ".Instruction {font: normal 8pt; font-family: verdana, sans-serif; margin-left: 30px; margin-right: 30px; margin-top: 0px; margin-bottom: 0px; padding-left: 30px; padding-right: 30px; padding-top: 30px; padding-bottom: 10px;} ";
			htmlStr += ".Bottom {color: #969999; font: normal 8pt; font-family: verdana, sans-serif; margin-left: 30px; margin-right: 30px; margin-top: 0px; margin-bottom: 0px; padding-left: 30px; padding-right: 30px; padding-top: 10px; padding-bottom: 40px;} ";
			htmlStr += "</STYLE>";
			// The title is node text, so it is encoded before it goes into the markup.
			htmlStr += "<TITLE>" + WebUtility.HtmlEncode(Title) + "</TITLE>";

			htmlStr += "</HEAD><BODY>";
			htmlStr += HtmlStr;
			htmlStr += "<p class=\"Instruction\"><u><b>Quick Help</b></u><br><br>To retrieve new contents, press 'Synchronize' or 'Synchronize All'.";
			htmlStr += "<br>To add a new subscription, choose 'New Subscription'.<br>To organize subscriptions, use 'New Category'.</p>";
			htmlStr += "<P class=\"Bottom\">Contents are copyrighted by their respective owners.</P>";
			htmlStr += "</BODY></HTML>";

			return htmlStr;
		}
		#endregion

		#region public methods: CompleteHTMLEx
		/// <summary>
		/// Builds the same document as CompleteHtml, but the style comes from a stylesheet link
		/// built from the working folder and ThemeFileCSS, so the page's look depends on that file
		/// being readable when the page is shown; BlogView.CompleteHtml only calls this once the
		/// file exists.
		/// </summary>
		public string CompleteHtmlEx(string Title, string HtmlStr, string ThemeFileCSS)
		{
			// The path is absolute and joined with a backslash: a working folder of C:\App and a
			// ThemeFileCSS of theme.css give C:\App\theme.css.
			string tmpFileStyle = Directory.GetCurrentDirectory() + "\\" + ThemeFileCSS;
			string htmlStr = "";
	
			htmlStr += "<HTML>";
			htmlStr += "<HEAD>";
			htmlStr += "<META http-equiv=\"Content-Type\" content=\"text/html;charset=UTF-8\">";
			htmlStr += "<META HTTP-EQUIV=\"MSThemeCompatible\" CONTENT=\"Yes\">";
			htmlStr += "<link href=\"" + tmpFileStyle + "\" rel=\"stylesheet\" type=\"text/css\" />";
			htmlStr += "<TITLE>" + WebUtility.HtmlEncode(Title) + "</TITLE>";

			htmlStr += "</HEAD><BODY>";
			htmlStr += HtmlStr;
			htmlStr += "<p class=\"Instruction\"><u><b>Quick Help</b></u><br><br>To retrieve new contents, press 'Synchronize' or 'Synchronize All'.";
			htmlStr += "<br>To add a new subscription, choose 'New Subscription'.<br>To organize subscriptions, use 'New Category'.</p>";
			htmlStr += "<P class=\"Bottom\">Contents are copyrighted by their respective owners.</P>";
			htmlStr += "</BODY></HTML>";

			return htmlStr;
		}
		#endregion

		#region public method NavPath
		private string navPath(TreeNode tn, bool Link)
		{
			string htmlStr;

			if (Link)
			{
				// The node is named in the address by its Handle value, not by its title, so the
				// title only appears encoded as the link text.
				htmlStr = "<A href=\"subscription://" + tn.Handle.ToString() + "/\">" + WebUtility.HtmlEncode(((BlogView)tn.Tag).Content.title) + "</A>";
			}
			else
			{
				htmlStr = WebUtility.HtmlEncode(((BlogView)tn.Tag).Content.title);
			}

			// Recursion stops at the root, whose Parent is null.
			if (tn.Parent != null)
			{
				htmlStr = navPath(tn.Parent, true) + " > " + htmlStr;
			}

			return htmlStr;
		}

		/// <summary>
		/// Wraps the breadcrumb of tn in a navPath paragraph; the Tag of tn and of every ancestor
		/// must be a BlogView, or the casts throw.
		/// </summary>
		public string NavPath(TreeNode tn)
		{
			return "<P class=\"navPath\"><B>Path:</B>&nbsp;&nbsp;" + navPath(tn, false) + "</P>";
		}
		#endregion

		#region public method LastmodifiedDate method
		public string LastModifiedDate(TreeNode tn)
		{
			// "F" is the full date and long time pattern of the current culture; a node that was
			// never synced shows DateTime.MinValue, the field's default.
			return "<P class=\"modifiedDate\">Last Sync/Modified: " + ((BlogView)tn.Tag).Content.lastSyncDate.ToString("F") + "</P>";
		}
		#endregion

		#region public method LatestTOC
		/// <summary>
		/// Lists the direct child subscriptions of TNode that have new items in a two-column table;
		/// categories and deeper nodes are not visited. Column tells where the first cell falls and
		/// flips after each cell: starting at 1 with three matches, cells one and two fill a row,
		/// cell three opens a second row, Column ends at 2 and an empty cell closes that row. With
		/// no match the whole table is replaced by "None".
		/// </summary>
		public string LatestTOC(TreeNode TNode, TreeNode startNode, int Column)
		{
			string htmlStr = "<div class=\"SumInfo\"><TABLE>";
			bool tmpFound = false;
			int tmpCount;
			string tmpPlural;

			foreach (TreeNode tn in TNode.Nodes)
			{
				if (((BlogView)tn.Tag).Content.NodeType == NodeTypes.Subscription && ((BlogView)tn.Tag).Content.NewCount > 0)
				{
					tmpFound = true;
					if (Column == 1) htmlStr += "<TR>";
					tmpCount = ((BlogView)tn.Tag).Content.NewCount;
					tmpPlural = tmpCount == 1 ? "item" : "items";
					// The ACRONYM title gives the count as a tooltip, such as "1 new item" or "3
					// new items", next to the number in brackets.
					htmlStr += "<TD><ACRONYM title=\"" + tmpCount.ToString() + " new " + tmpPlural + "\"><A href=\"subscription://" + tn.Handle.ToString() + "\">" + WebUtility.HtmlEncode(((BlogView)tn.Tag).Content.title) + "</A></ACRONYM> <SPAN class=\"Number\">(" + tmpCount.ToString() + ")</SPAN></TD>";
					if (Column == 2) htmlStr += "</TR>";
					Column = Column == 1 ? 2 : 1;
				}
			}

			if (tmpFound)
			{
				// An open row left after an odd number of cells gets an empty cell and its closing
				// tag.
				if (Column == 2) htmlStr += "<TD></TD></TR>";
				htmlStr += "</TABLE></div>";
			}
			else
			{
				htmlStr = "<div class=\"SumInfo\"><p>None</p></div>";
			}
			return htmlStr;
		}
		#endregion

		#region public method LatestCategoryTOC
		/// <summary>
		/// Lists the categories under paramNode that have new items, as nested lists. Each child
		/// category with a positive CountNew gets an entry showing its new items over its feeds,
		/// and any child with nodes of its own is listed by a recursive call with Header false,
		/// which returns its bare UL. Subscriptions are skipped here. With Header true the result
		/// is framed in a SumInfo div, or becomes "None" when no direct child category of paramNode
		/// had new items.
		/// </summary>
		public string LatestCategoryTOC(TreeNode paramNode, bool Header)
		{
			string htmlStr = "";
			bool tmpFound = false;

			// CountNew sums the whole subtree, so a branch with nothing new is not walked and
			// yields an empty string rather than an empty list.
			if (((BlogView)paramNode.Tag).CountNew > 0)
			{
				htmlStr += "<UL>";
				foreach (TreeNode tn in paramNode.Nodes)
				{
					BlogView tmpBlogView = (BlogView)tn.Tag;
					if (tmpBlogView.Content.NodeType != NodeTypes.Subscription)
					{
						int tmpCount = tmpBlogView.CountNew;
						// The plural is chosen by comparing strings: a category with 2 new items
						// from 1 feed reads "(2/1)" with the tooltip "2 new items from 1 feed".
						string tmpFeedCount = tmpBlogView.FeedCount.ToString();
						string tmpFeedPlural = tmpFeedCount == "1" ? " feed" : " feeds";
						if (tmpCount > 0)
						{
							tmpFound = true;
							string tmpPlural = tmpCount == 1 ? "item" : "items";
							htmlStr += "<LI><ACRONYM title=\"" + tmpCount.ToString() + " new " + tmpPlural + " from " + tmpFeedCount + tmpFeedPlural + "\"><A href=\"subscription://" + tn.Handle.ToString() + "\">" + WebUtility.HtmlEncode(tmpBlogView.Content.title) + "</A></ACRONYM> &nbsp;<SPAN class=\"Number\">(" + tmpCount.ToString() + "/" + tmpFeedCount + ")</SPAN></LI>";
						}
						// Child categories are walked even when their own count is zero; the
						// nested call then returns "" at its CountNew check.
						if (tn.Nodes.Count > 0)
						{
							htmlStr += LatestCategoryTOC(tn, false);
						}
					}
				}
				htmlStr += "</UL>";
			}
			if (Header && !tmpFound)
			{
				htmlStr = "<div class=\"SumInfo\"><p>None</p></div>";
			}
			else if (Header)
			{
				if (tmpFound)
				{
					htmlStr = "<div class=\"SumInfo\">" + htmlStr + "</div>";
				}
			}
			return htmlStr;
		}
		#endregion

		#region CategoryHeader
		/// <summary>
		/// Builds the heading of a category page: the title, an empty description bar, the path and
		/// the "Latest Summary:" label. With Header false it returns an empty string.
		/// </summary>
		public string CategoryHtml(string Title, bool Header, TreeNode TNode)
		{
			string htmlStr = "";

			if (Header)
			{
				htmlStr += "<P class=\"SubscriptionHeader\">" + WebUtility.HtmlEncode(Title) + "</P>";
				htmlStr += "<p class=\"SubscriptionHeaderDescription\">&nbsp;</p>";
				htmlStr += NavPath(TNode);
				htmlStr += "<P class=\"HeaderInfo\">Latest Summary:</P>";
			}

			return htmlStr;
		}
		#endregion

		#region CategorySubHeader
		public string CategorySubHeaderHtml(NodeContent nc, string tnHandle)
		{
			string htmlStr = ""; 

			htmlStr += "<P class=\"CategorySubscription\"><B><A href=\"" + WebUtility.HtmlEncode(nc.link) + "\">" + WebUtility.HtmlEncode(nc.title) + "</A></B> &nbsp;&nbsp;<SPAN class=\"Command\">[&nbsp;<A href=\"subscription://" + tnHandle + "/\">Details</A>&nbsp;|&nbsp;<A href=\"catchup://" + tnHandle + "/\">CatchUp</A>&nbsp;]</SPAN></P>";

			return htmlStr;
		}
		#endregion

		#region CategoryItemListHtml
		/// <summary>
		/// Lists only the new items of a subscription, each one linked when it has a link. The list
		/// always ends with a rule, so a subscription with no new items still adds an empty UL and
		/// an HR.
		/// </summary>
		public string CategoryItemListHtml(ArrayList ItemList)
		{
			string htmlStr = "";

			htmlStr += "<UL>";
			foreach (ItemContent ic in ItemList)
			{
				if (ic.IsNew)
				{
					// The empty check comes before encoding, and the fixed "Untitled" needs no
					// encoding.
					var tmpTitle = ic.title == "" ? "Untitled" : WebUtility.HtmlEncode(ic.title);					
					if (ic.link != "")
					{
						htmlStr += "<LI><A href=\"" + WebUtility.HtmlEncode(ic.link) + "\">" + tmpTitle + "</A></LI>";
					}
					else
					{
						htmlStr += "<LI>" + tmpTitle + "</LI>";
					}
				}
			}
			htmlStr += "</UL>";
			htmlStr += "<HR>";

			return htmlStr;
		}
		#endregion

		#region SubHeader
		/// <summary>
		/// Heads a subscription page: an optional floating channel image linked to the site, the
		/// linked title, then the channel description.
		/// </summary>
		public string SubHeaderHtml(NodeContent nc)
		{
			string htmlStr = "";

			if (nc.image_url != "")
			{
				htmlStr += "<DIV class=\"Image_URL\"><A href =\"" + WebUtility.HtmlEncode(nc.link) + "\"><IMG src=\"" + WebUtility.HtmlEncode(nc.image_url) + "\" border=0 alt=\"" + WebUtility.HtmlEncode(nc.title) + "\"></A></DIV>";
			}
			htmlStr += "<P class=\"SubscriptionHeader\"><A href =\"" + WebUtility.HtmlEncode(nc.link) + "\">" + WebUtility.HtmlEncode(nc.title) + "</A></P>";
			// The description is feed markup, so it passes through the sanitizer instead of being
			// encoded; an empty one becomes a non-breaking space so the bordered paragraph still
			// has content.
			var tmpDescription = nc.description != "" ? sanitizer.Sanitize(nc.description) : "&nbsp;";
			htmlStr += "<P class=\"SubscriptionHeaderDescription\">" + tmpDescription + "</P>";

			return htmlStr;
		}
		#endregion

		#region ItemListHtml
		/// <summary>
		/// Renders every item of a subscription in list order: new ones get the ItemNew and
		/// DescriptionNew classes and a "new" badge, the others Item and Description. The counts
		/// come from the caller, so 2 new out of 5 reads "Current Items (2/5):". A null list gives
		/// an empty string.
		/// </summary>
		public string ItemListHtml(ArrayList ItemList, int NewItemCount, int AllItemCount)
		{
			string htmlStr = "";

			if (ItemList != null)
			{
				htmlStr += "<P class=\"HeaderInfo\">Current Items (" + NewItemCount + "/" + AllItemCount + "):</P>";
				foreach (ItemContent ic in ItemList)
				{
					var tmpTitle = ic.title == "" ? "Untitled" : WebUtility.HtmlEncode(ic.title);
					if (ic.IsNew)
					{
						if (ic.link != "")
						{
							htmlStr += "<P class=\"ItemNew\"><A href=\"" + WebUtility.HtmlEncode(ic.link) + "\">" + tmpTitle + "</A> &nbsp;<SPAN class=\"NewHighlight\">&nbsp;new&nbsp;</SPAN></P>";
						}
						else 
						{
							htmlStr += "<P class=\"ItemNew\">" + tmpTitle + " &nbsp;<SPAN class=\"NewHighlight\">&nbsp;new&nbsp;</SPAN></P>";
						}
					}
					else
					{
						if (ic.link != "")
						{
							htmlStr += "<P class=\"Item\"><A href=\"" + WebUtility.HtmlEncode(ic.link) + "\">" + tmpTitle + "</A></P>";
						}
						else
						{
							htmlStr += "<P class=\"Item\">" + tmpTitle + "</P>";
						}
					}

					// Item descriptions are sanitized like the channel's; an empty one shows "No
					// description".
					var tmpDescription = ic.description != "" ? sanitizer.Sanitize(ic.description) : "No description";
					if (ic.IsNew)
					{
						htmlStr += "<DIV class=\"DescriptionNew\"><P>" + tmpDescription + "</P>";
					}
					else
					{
						htmlStr += "<div class=\"Description\"><P>" + tmpDescription + "</P>";
					}
					// The comments field is used as the address of the comment link; an empty
					// comments or pubDate field leaves its paragraph out.
					if (ic.comments != "")
					{
						htmlStr += "<P class=\"Comment\"><A href=\"" + WebUtility.HtmlEncode(ic.comments) + "\">Click to comment</A></P>";
					}
					if (ic.pubDate != "")
					{
						htmlStr += "<p class=\"publishedDate\">Published: " + WebUtility.HtmlEncode(ic.pubDate) + "</p>";
					}

					// Closes the description div opened above in either branch, after the comment
					// and date paragraphs, so both sit inside it.
					htmlStr += "</div>";
				}
			}

			return htmlStr;
		}
		#endregion
	}
	#endregion

	#region public class ItemContent
	/// <summary>
	/// One item of a feed as XmlFormatter reads it; IsNew stays set until the item is caught up.
	/// </summary>
	[Serializable]
	public class ItemContent
	{
		public string title;
		public string link;
		public string description;
		public string author;
		public string comments;
		/// <summary>
		/// UpdateContent matches items by guid, and by link and title together when guid is empty.
		/// </summary>
		public string guid;
		public string pubDate;
		/// <summary>
		/// Comes from the feed reader, is carried across syncs by UpdateContent and is cleared by
		/// CatchUp; CountNewItems counts it.
		/// </summary>
		public bool IsNew;

		public ItemContent(string title, string link, string description, string author, string comments, string guid, string pubDate, bool isNew)
		{
			this.title = title;
			this.link = link;
			this.description = description;
			this.author = author;
			this.comments = comments;
			this.guid = guid;
			this.pubDate = pubDate;
			this.IsNew = isNew;
		}
	}
	#endregion

	#region public class NodeContent
	/// <summary>
	/// What a tree node holds and the data file keeps: the root, a category or a subscription.
	/// </summary>
	[Serializable]
	public class NodeContent
	{
		/// <summary>
		/// Decides the page: a Subscription gets its item list, any other type the category
		/// summary.
		/// </summary>
		public NodeTypes NodeType;
		public string FeedAddr = "";
		public string title = "";
		public string link = "";
		public string description = "";
		public string pubDate = "";
		public string lastBuildDate = "";
		public string ttl = "";
		public string image_url = "";
		public string textInput = "";
		/// <summary>
		/// Starts empty rather than null, so a fresh node's first UpdateContent has a list to save
		/// and match against.
		/// </summary>
		public ArrayList ItemList = new ArrayList();
		// The items held before the last sync, whose read state the fresh copy takes over.
		public ArrayList SavedItemList = null;
		public bool CanSync = true;
		/// <summary>
		/// Stays at MinValue until a sync or a restored value sets it.
		/// </summary>
		public DateTime lastSyncDate = DateTime.MinValue;
		/// <summary>
		/// Kept equal to the number of IsNew items by the constructors and UpdateContent, and
		/// zeroed by CatchUp; a node made by the first constructor starts at 0.
		/// </summary>
		public int NewCount = 0;
	}
	#endregion

	#region public class BlogView
	/// <summary>
	/// The tag of every tree node: its content, and the page drawn from it.
	/// </summary>
	public class BlogView
	{
		/// <summary>
		/// Created with its defaults, so each constructor sets only the fields it knows.
		/// </summary>
		public NodeContent Content = new NodeContent();
		/// <summary>
		/// CountNew, FeedCount, CatchUp and page building all walk this node's children, whose Tags
		/// must be BlogView too.
		/// </summary>
		public TreeNode TNode;

		#region public constructors BlogView
		/// <summary>
		/// The root or a category.
		/// </summary>
		public BlogView(NodeTypes NodeType, string title, string description, TreeNode TNode)
		{
			this.Content.NodeType = NodeType;
			this.Content.title = title;
			this.Content.description = description;
			this.TNode = TNode;
		}

		/// <summary>
		/// A new subscription, read from the feed that SubscriptionForm fetched; every item is new.
		/// </summary>
		public BlogView(NodeTypes NodeType, string FeedAddr, string title, TreeNode TNode, string XmlStr, DateTime lastModifiedDate)
		{
			string errMsg = "";
			this.Content.NodeType = NodeType;
			this.Content.FeedAddr = FeedAddr;
			this.Content.title = title;
			this.TNode = TNode;
			// ItemList is still the empty default here, so UpdateContent saves an empty list and
			// every item keeps the flag Rss2Array gave it.
			this.UpdateContent(XmlFormatter.Rss2Array(XmlStr, ref errMsg), lastModifiedDate);
		}

		/// <summary>
		/// A node restored from the data file, or a subscription taken from an OPML outline.
		/// </summary>
		public BlogView(NodeTypes NodeType, string FeedAddr, string title, string link, string description,
			string pubDate, string lastBuildDate, string ttl, string image_url, string textInput, TreeNode TNode,
			ArrayList ItemList, ArrayList SavedItemList, bool CanSync, DateTime lastSyncDate)
		{
			this.Content.NodeType = NodeType;
			this.Content.FeedAddr = FeedAddr;
			this.Content.title = title;
			this.Content.link = link;
			this.Content.description = description;
			this.Content.pubDate = pubDate;
			this.Content.lastBuildDate = lastBuildDate;
			this.Content.ttl = ttl;
			this.Content.image_url = image_url;
			this.Content.textInput = textInput;
			this.Content.ItemList = ItemList;
			this.Content.SavedItemList = SavedItemList;
			this.Content.CanSync = CanSync;
			this.Content.lastSyncDate = lastSyncDate;
			// NewCount is recounted from the restored items rather than passed in, so it always
			// matches their flags.
			this.Content.NewCount = CountNewItems(ItemList);
			this.TNode = TNode;
		}
		#endregion

		#region public method UpdateContent
		/// <summary>
		/// Takes a fresh copy of the feed, as Rss2Array gives it, into the subscription. The items
		/// held so far become SavedItemList: an item of the copy found there keeps its read state,
		/// any other comes in new.
		/// </summary>
		public void UpdateContent(ArrayList feedArray, DateTime lastSyncDate)
		{
			// The channel list by the positions that Rss2Array gives it; the title stays the node's.
			ArrayList channelInfo = (ArrayList) feedArray[0];
			this.Content.link = (string) channelInfo[1];
			this.Content.description = (string) channelInfo[2];
			this.Content.pubDate = (string) channelInfo[3];
			this.Content.lastBuildDate = (string) channelInfo[4];
			this.Content.ttl = (string) channelInfo[5];
			this.Content.image_url = (string) channelInfo[6];
			this.Content.textInput = (string) channelInfo[7];

			// The previous items become SavedItemList before they are replaced; only the last
			// earlier copy is kept, since the next call overwrites it.
			this.Content.SavedItemList = this.Content.ItemList;
			// A feed array holding only the channel entry gives an empty item list.
			this.Content.ItemList = (feedArray.Count > 1) ? (ArrayList) feedArray[1] : new ArrayList();
			// Each fresh item is checked against every saved one, and with duplicates the last
			// match wins. An item not found keeps the IsNew it came with: a saved read item with
			// guid g makes its fresh copy with guid g read, while an item with an unseen guid
			// stays new.
			foreach (ItemContent ic in this.Content.ItemList)
			{
				foreach (ItemContent saved in this.Content.SavedItemList)
				{
					// An item is known by its guid, or by its link and title where it has none.
					if (ic.guid != "" ? ic.guid == saved.guid : (ic.link == saved.link && ic.title == saved.title))
						ic.IsNew = saved.IsNew;
				}
			}
			// Counted after the merge, so NewCount reflects the read states taken over.
			this.Content.NewCount = CountNewItems(this.Content.ItemList);
			this.Content.lastSyncDate = lastSyncDate;
		}

		/// <summary>
		/// Counts the items with IsNew set; an empty list gives 0.
		/// </summary>
		private static int CountNewItems(ArrayList ItemList)
		{
			int count = 0;
			foreach (ItemContent ic in ItemList)
			{
				if (ic.IsNew)
					count++;
			}
			return count;
		}
		#endregion

		#region public properties CountNew, FeedCount
		/// <summary>
		/// The new items of this node and of every subscription under it.
		/// </summary>
		public int CountNew
		{
			get
			{
				// Starts from this node's own count and adds each child's subtree: a category
				// holding subscriptions with 2 and 3 new items and a subcategory with one
				// subscription of 1 gives 6.
				int count = this.Content.NewCount;
				foreach (TreeNode child in this.TNode.Nodes)
				{
					count += ((BlogView) child.Tag).CountNew;
				}
				return count;
			}
		}

		/// <summary>
		/// The subscriptions under this node.
		/// </summary>
		public int FeedCount
		{
			get
			{
				int count = 0;
				// Counts the child subscriptions and recurses into every child, so a category with
				// two subscriptions and a subcategory holding one more gives 3.
				foreach (TreeNode child in this.TNode.Nodes)
				{
					if (((BlogView) child.Tag).Content.NodeType == NodeTypes.Subscription)
						count++;
					count += ((BlogView) child.Tag).FeedCount;
				}
				return count;
			}
		}
		#endregion

		#region public methods CatchUp, UpdateView
		/// <summary>
		/// Marks every item of this node, and of every subscription under it, read.
		/// </summary>
		public void CatchUp()
		{
			// After the walk CountNew of this node is 0, and the next UpdateContent keeps these
			// items read, since their saved copies are no longer new.
			foreach (ItemContent ic in this.Content.ItemList)
			{
				ic.IsNew = false;
			}
			this.Content.NewCount = 0;
			foreach (TreeNode child in this.TNode.Nodes)
			{
				((BlogView) child.Tag).CatchUp();
			}
		}

		/// <summary>
		/// Brings the node's tree label and its Overview page in line with Content.
		/// </summary>
		public void UpdateView()
		{
			// The label is set before the page is drawn; FindForm must return the mainForm, so the
			// node has to be in a TreeView on that form.
			this.TNode.Text = this.Content.title;
			((mainForm) this.TNode.TreeView.FindForm()).ViewNodeHtml(this.TNode);
		}
		#endregion

		#region public method CompleteHtml
		/// <summary>
		/// The node's page: a subscription's items, or the summary of a category or the root. The
		/// theme file styles it where it lies in the working folder.
		/// </summary>
		public string CompleteHtml(string ThemeFileCSS)
		{
			ThemeView theme = new ThemeView();
			string htmlStr;

			if (this.Content.NodeType == NodeTypes.Subscription)
			{
				// A subscription page: header, path, last sync date, then all items with NewCount
				// over the total.
				htmlStr = theme.SubHeaderHtml(this.Content) + theme.NavPath(this.TNode) + theme.LastModifiedDate(this.TNode)
					+ theme.ItemListHtml(this.Content.ItemList, this.Content.NewCount, this.Content.ItemList.Count);
			}
			else
			{
				// Any other node gets the summary: direct subscriptions with new items, categories
				// with new items, then the header and new-item list of each direct subscription
				// with new items; deeper subscriptions show only through the category list.
				htmlStr = theme.CategoryHtml(this.Content.title, true, this.TNode)
					+ theme.LatestTOC(this.TNode, this.TNode, 1) + theme.LatestCategoryTOC(this.TNode, true);
				foreach (TreeNode child in this.TNode.Nodes)
				{
					NodeContent nc = ((BlogView) child.Tag).Content;
					if (nc.NodeType == NodeTypes.Subscription && nc.NewCount > 0)
						htmlStr += theme.CategorySubHeaderHtml(nc, child.Handle.ToString()) + theme.CategoryItemListHtml(nc.ItemList);
				}
			}

			// The theme file is looked up in the current working folder on each build, and when it
			// is missing the inline style is used, so a page is always styled.
			if (File.Exists(Directory.GetCurrentDirectory() + "\\" + ThemeFileCSS))
				return theme.CompleteHtmlEx(this.Content.title, htmlStr, ThemeFileCSS);
			return theme.CompleteHtml(this.Content.title, htmlStr);
		}
		#endregion
	}
	#endregion
}
#endregion
