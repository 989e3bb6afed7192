#region namespace
using System;
using System.IO;
using System.Net;
using System.Collections;
using System.Windows.Forms;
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
		#region public constructor ThemeView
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
		public string CompleteHtmlEx(string Title, string HtmlStr, string ThemeFileCSS)
		{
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
				htmlStr = "<A href=\"subscription://" + tn.Handle.ToString() + "/\">" + WebUtility.HtmlEncode(((BlogView)tn.Tag).Content.title) + "</A>";
			}
			else
			{
				htmlStr = WebUtility.HtmlEncode(((BlogView)tn.Tag).Content.title);
			}

			if (tn.Parent != null)
			{
				htmlStr = navPath(tn.Parent, true) + " > " + htmlStr;
			}

			return htmlStr;
		}

		public string NavPath(TreeNode tn)
		{
			return "<P class=\"navPath\"><B>Path:</B>&nbsp;&nbsp;" + navPath(tn, false) + "</P>";
		}
		#endregion

		#region public method LastmodifiedDate method
		public string LastModifiedDate(TreeNode tn)
		{
			return "<P class=\"modifiedDate\">Last Sync/Modified: " + ((BlogView)tn.Tag).Content.lastSyncDate.ToString("F") + "</P>";
		}
		#endregion

		#region public method LatestTOC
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
					htmlStr += "<TD><ACRONYM title=\"" + tmpCount.ToString() + " new " + tmpPlural + "\"><A href=\"subscription://" + tn.Handle.ToString() + "\">" + WebUtility.HtmlEncode(((BlogView)tn.Tag).Content.title) + "</A></ACRONYM> <SPAN class=\"Number\">(" + tmpCount.ToString() + ")</SPAN></TD>";
					if (Column == 2) htmlStr += "</TR>";
					Column = Column == 1 ? 2 : 1;
				}
			}

			if (tmpFound)
			{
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
		public string LatestCategoryTOC(TreeNode paramNode, bool Header)
		{
			string htmlStr = "";
			bool tmpFound = false;

			if (((BlogView)paramNode.Tag).CountNew > 0)
			{
				htmlStr += "<UL>";
				foreach (TreeNode tn in paramNode.Nodes)
				{
					BlogView tmpBlogView = (BlogView)tn.Tag;
					if (tmpBlogView.Content.NodeType != NodeTypes.Subscription)
					{
						int tmpCount = tmpBlogView.CountNew;
						string tmpFeedCount = tmpBlogView.FeedCount.ToString();
						string tmpFeedPlural = tmpFeedCount == "1" ? " feed" : " feeds";
						if (tmpCount > 0)
						{
							tmpFound = true;
							string tmpPlural = tmpCount == 1 ? "item" : "items";
							htmlStr += "<LI><ACRONYM title=\"" + tmpCount.ToString() + " new " + tmpPlural + " from " + tmpFeedCount + tmpFeedPlural + "\"><A href=\"subscription://" + tn.Handle.ToString() + "\">" + WebUtility.HtmlEncode(tmpBlogView.Content.title) + "</A></ACRONYM> &nbsp;<SPAN class=\"Number\">(" + tmpCount.ToString() + "/" + tmpFeedCount + ")</SPAN></LI>";
						}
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

		#region CaftegorySubHeader
		public string CategorySubHeaderHtml(NodeContent nc, string tnHandle)
		{
			string htmlStr = ""; 

			htmlStr += "<P class=\"CategorySubscription\"><B><A href=\"" + WebUtility.HtmlEncode(nc.link) + "\">" + WebUtility.HtmlEncode(nc.title) + "</A></B> &nbsp;&nbsp;<SPAN class=\"Command\">[&nbsp;<A href=\"subscription://" + tnHandle + "/\">Details</A>&nbsp;|&nbsp;<A href=\"catchup://" + tnHandle + "/\">CatchUp</A>&nbsp;]</SPAN></P>";

			return htmlStr;
		}
		#endregion

		#region CategoryItemListHtml
		public string CategoryItemListHtml(ArrayList ItemList)
		{
			string htmlStr = "";

			htmlStr += "<UL>";
			foreach (ItemContent ic in ItemList)
			{
				if (ic.IsNew)
				{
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
		public string SubHeaderHtml(NodeContent nc)
		{
			string htmlStr = "";

			if (nc.image_url != "")
			{
				htmlStr += "<DIV class=\"Image_URL\"><A href =\"" + WebUtility.HtmlEncode(nc.link) + "\"><IMG src=\"" + WebUtility.HtmlEncode(nc.image_url) + "\" border=0 alt=\"" + WebUtility.HtmlEncode(nc.title) + "\"></A></DIV>";
			}
			htmlStr += "<P class=\"SubscriptionHeader\"><A href =\"" + WebUtility.HtmlEncode(nc.link) + "\">" + WebUtility.HtmlEncode(nc.title) + "</A></P>";
			var tmpDescription = nc.description != "" ? nc.description : "&nbsp;";
			htmlStr += "<P class=\"SubscriptionHeaderDescription\">" + tmpDescription + "</P>";

			return htmlStr;
		}
		#endregion

		#region ItemListHtml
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

					var tmpDescription = ic.description != "" ? ic.description : "No description";
					if (ic.IsNew)
					{
						htmlStr += "<DIV class=\"DescriptionNew\"><P>" + tmpDescription + "</P>";
					}
					else
					{
						htmlStr += "<div class=\"Description\"><P>" + tmpDescription + "</P>";
					}
					if (ic.comments != "")
					{
						htmlStr += "<P class=\"Comment\"><A href=\"" + WebUtility.HtmlEncode(ic.comments) + "\">Click to comment</A></P>";
					}
					if (ic.pubDate != "")
					{
						htmlStr += "<p class=\"publishedDate\">Published: " + WebUtility.HtmlEncode(ic.pubDate) + "</p>";
					}

					htmlStr += "</div>";
				}
			}

			return htmlStr;
		}
		#endregion
	}
	#endregion
}
#endregion
