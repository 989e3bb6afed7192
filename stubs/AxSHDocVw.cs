// Stand-in for AxSHDocVw.AxWebBrowser, the Windows Forms wrapper of Internet Explorer's WebBrowser
// control. Mono's AxHost cannot host ActiveX, and no browser engine is rebuilt here: this is a
// panel that loads a page (a file, a file: or http(s) address, about:blank), shows it as plain
// text with its links, keeps a back/forward history, and raises the events and the calls on the
// DWebBrowserEvents sink that BlogExpress listens to.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SHDocVw;

namespace AxSHDocVw
{
	public delegate void DWebBrowserEvents2_TitleChangeEventHandler(object sender, DWebBrowserEvents2_TitleChangeEvent e);
	public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);
	public delegate void DWebBrowserEvents2_ProgressChangeEventHandler(object sender, DWebBrowserEvents2_ProgressChangeEvent e);
	public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);
	public delegate void DWebBrowserEvents2_NewWindow2EventHandler(object sender, DWebBrowserEvents2_NewWindow2Event e);

	public class DWebBrowserEvents2_TitleChangeEvent
	{
		public string text;
		public DWebBrowserEvents2_TitleChangeEvent(string text) { this.text = text; }
	}

	public class DWebBrowserEvents2_StatusTextChangeEvent
	{
		public string text;
		public DWebBrowserEvents2_StatusTextChangeEvent(string text) { this.text = text; }
	}

	public class DWebBrowserEvents2_ProgressChangeEvent
	{
		public int progress;
		public int progressMax;
		public DWebBrowserEvents2_ProgressChangeEvent(int progress, int progressMax) { this.progress = progress; this.progressMax = progressMax; }
	}

	public class DWebBrowserEvents2_NavigateComplete2Event
	{
		public object pDisp;
		public object uRL;
		public DWebBrowserEvents2_NavigateComplete2Event(object pDisp, object uRL) { this.pDisp = pDisp; this.uRL = uRL; }
	}

	public class DWebBrowserEvents2_NewWindow2Event
	{
		public object ppDisp;
		public bool cancel;
		public DWebBrowserEvents2_NewWindow2Event(object ppDisp, bool cancel) { this.ppDisp = ppDisp; this.cancel = cancel; }
	}

	public class AxWebBrowser : FlowLayoutPanel, ISupportInitialize
	{
		private ConnectionPoint connectionPoint = new ConnectionPoint();
		private ArrayList backList = new ArrayList();
		private ArrayList forwardList = new ArrayList();
		private string locationURL = string.Empty;

		public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
		public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;
		public event DWebBrowserEvents2_ProgressChangeEventHandler ProgressChange;
		public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
		public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;

		public AxWebBrowser()
		{
			this.AutoScroll = true;
			this.BackColor = SystemColors.Window;
			this.FlowDirection = FlowDirection.TopDown;
			this.WrapContents = false;
			this.Padding = new Padding(8);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// Plain fields that this stub never reads, whereas in the real control setting OcxState
		/// restores the persisted state of the ActiveX control.
		/// </summary>
		public ContainerControl ContainingControl;
		public AxHost.State OcxState;

		/// <summary>
		/// Hands out the stub's connection point, not the browser's own COM object as the real
		/// control does, so only hooking up an event sink works through it.
		/// </summary>
		public object GetOcx()
		{
			return this.connectionPoint;
		}

		public string LocationURL
		{
			get { return this.locationURL; }
		}

		/// <summary>
		/// Flags, TargetFrameName and Headers are ignored, and the sink's BeforeNavigate gets zero
		/// flags and empty frame and header strings rather than the values passed, unlike the real
		/// control.
		/// </summary>
		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			bool cancel = false;
			if (this.connectionPoint.Sink != null)
				this.connectionPoint.Sink.BeforeNavigate(URL, 0, string.Empty, ref PostData, string.Empty, ref cancel);
			if (cancel)
				return;
			if (this.locationURL != string.Empty)
				this.backList.Add(this.locationURL);
			this.forwardList.Clear();
			this.Load(URL);
		}

		// Like the real control, both throw where the history has no entry.
		public void GoBack()
		{
			this.MoveInHistory(this.backList, this.forwardList);
		}

		public void GoForward()
		{
			this.MoveInHistory(this.forwardList, this.backList);
		}

		private void MoveInHistory(ArrayList fromList, ArrayList toList)
		{
			string url = (string) fromList[fromList.Count - 1];
			fromList.RemoveAt(fromList.Count - 1);
			toList.Add(this.locationURL);
			this.Load(url);
		}

		// A page is loaded at once, so there is never a download to stop.
		public void Stop()
		{
		}

		/// <summary>
		/// Level is ignored: every refresh reads the page again, where the real control lets Level
		/// choose how completely to reload.
		/// </summary>
		public void Refresh2(ref object Level)
		{
			this.Load(this.locationURL);
		}

		private void Load(string url)
		{
			this.OnProgressChange(10, 100);
			string html;
			try
			{
				if (url == "about:blank")
					html = string.Empty;
				else if (Regex.IsMatch(url, "^https?:", RegexOptions.IgnoreCase))
				{
					WebClient client = new WebClient();
					client.Encoding = Encoding.UTF8;
					html = client.DownloadString(url);
				}
				else
					html = File.ReadAllText(url.StartsWith("file:") ? new Uri(url).LocalPath : url);
			}
			catch (Exception e)
			{
				html = "<p>This page cannot be displayed.</p><p>" + WebUtility.HtmlEncode(url + ": " + e.Message) + "</p>";
			}
			this.locationURL = url;
			this.ShowPage(html);

			Match title = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			string titleText = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value).Trim() : url;

			// pDisp is always null here, whereas the real event passes the dispatch object of the
			// browser that navigated.
			if (this.NavigateComplete2 != null)
				this.NavigateComplete2(this, new DWebBrowserEvents2_NavigateComplete2Event(null, url));
			if (this.TitleChange != null)
				this.TitleChange(this, new DWebBrowserEvents2_TitleChangeEvent(titleText));
			if (this.connectionPoint.Sink != null)
				this.connectionPoint.Sink.TitleChange(titleText);
			this.OnProgressChange(-1, 100);
			if (this.StatusTextChange != null)
				this.StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent("Done"));
			if (this.connectionPoint.Sink != null)
				this.connectionPoint.Sink.StatusTextChange("Done");
		}

		private void OnProgressChange(int progress, int progressMax)
		{
			if (this.ProgressChange != null)
				this.ProgressChange(this, new DWebBrowserEvents2_ProgressChangeEvent(progress, progressMax));
		}

		// The page as text: tags are dropped, entities decoded, spaces folded, blocks start a line,
		// and every link becomes a link of the label that keeps its address and target.
		private void ShowPage(string html)
		{
			// An XML document that is no page, such as an OPML file, shows as its source.
			if (Regex.IsMatch(html, @"^\s*<\?xml") && !Regex.IsMatch(html, "<html", RegexOptions.IgnoreCase))
			{
				this.ShowText(html, new ArrayList());
				return;
			}
			html = Regex.Replace(html, @"<!--.*?-->|<(head|script|style)\b.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
			StringBuilder text = new StringBuilder();
			ArrayList links = new ArrayList();
			string[] openLink = null;
			int linkStart = 0;
			foreach (Match m in Regex.Matches(html, @"<(/?)(\w+)([^>]*)>|[^<]+|<"))
			{
				string tag = m.Groups[2].Value.ToLower();
				if (!m.Groups[2].Success)
				{
					string words = Regex.Replace(WebUtility.HtmlDecode(m.Value), @"\s+", " ");
					text.Append(text.Length == 0 || text[text.Length - 1] == '\n' ? words.TrimStart() : words);
				}
				else if (tag == "a" && m.Groups[1].Value == string.Empty)
				{
					openLink = new string[] {Attribute(m.Groups[3].Value, "href"), Attribute(m.Groups[3].Value, "target")};
					linkStart = text.Length;
				}
				else if (tag == "a")
				{
					if (openLink != null && openLink[0] != null && text.Length > linkStart)
						links.Add(new object[] {linkStart, text.Length - linkStart, openLink});
					openLink = null;
				}
				else if (Regex.IsMatch(tag, "^(br|p|div|li|tr|h[1-6]|hr|ul|ol|table|blockquote|pre)$"))
				{
					while (text.Length > 0 && text[text.Length - 1] == ' ')
						text.Length--;
					if (text.Length > 0 && text[text.Length - 1] != '\n')
						text.Append("\n");
				}
				else if (tag == "td")
					text.Append(" ");
			}
			this.ShowText(text.ToString(), links);
		}

		// Mono's LinkLabel measures at most 32 pieces of its text, a piece a line and two a link,
		// and fails past that: the text goes into as many labels as it takes, each beginning at a
		// line or a link. Every page gets new labels, so none keeps the links of the page before.
		private void ShowText(string text, ArrayList links)
		{
			while (this.Controls.Count > 0)
				this.Controls[0].Dispose();
			int from = 0;
			int pieces = 0;
			int next = 0;
			int linkEnd = 0;
			for (int i = 0; i <= text.Length; i++)
			{
				bool linkStarts = next < links.Count && (int) ((object[]) links[next])[0] == i;
				bool lineEnds = i == text.Length || text[i] == '\n';
				if (i == text.Length || pieces > 26 && i >= linkEnd && (linkStarts || lineEnds))
				{
					this.AddLabel(text.Substring(from, i - from), links, from);
					from = lineEnds && !linkStarts ? i + 1 : i;
					pieces = 0;
				}
				if (linkStarts)
				{
					linkEnd = i + (int) ((object[]) links[next++])[1];
					pieces += 2;
				}
				else if (lineEnds)
					pieces++;
			}
		}

		private void AddLabel(string text, ArrayList links, int from)
		{
			LinkLabel label = new LinkLabel();
			label.AutoSize = true;
			label.Margin = new Padding(0);
			label.MaximumSize = this.LabelSize;
			label.Text = text;
			label.Links.Clear();
			foreach (object[] link in links)
			{
				int start = (int) link[0] - from;
				if (start >= 0 && start < text.Length)
					label.Links.Add(start, (int) link[1], link[2]);
			}
			label.LinkClicked += new LinkLabelLinkClickedEventHandler(this.page_LinkClicked);
			this.Controls.Add(label);
		}

		private Size LabelSize
		{
			get { return new Size(Math.Max(this.ClientSize.Width - 24, 50), 0); }
		}

		private static string Attribute(string attributes, string name)
		{
			Match m = Regex.Match(attributes, name + "\\s*=\\s*(\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase);
			if (!m.Success)
				return null;
			return WebUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
		}

		private void page_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string[] link = (string[]) e.Link.LinkData;
			string url = link[0];
			if (!Regex.IsMatch(url, "^[A-Za-z][A-Za-z0-9+.-]*:") && Regex.IsMatch(this.locationURL, "^https?:", RegexOptions.IgnoreCase))
				url = new Uri(new Uri(this.locationURL), url).ToString();
			object empty = null;
			if (link[1] == "_blank")
			{
				DWebBrowserEvents2_NewWindow2Event newWindow = new DWebBrowserEvents2_NewWindow2Event(null, false);
				if (this.NewWindow2 != null)
					this.NewWindow2(this, newWindow);
				if (newWindow.cancel)
					return;
				InternetExplorer window = new InternetExplorerClass();
				window.Visible = true;
				window.Navigate(url, ref empty, ref empty, ref empty, ref empty);
			}
			else
				this.Navigate(url, ref empty, ref empty, ref empty, ref empty);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			foreach (Control label in this.Controls)
				label.MaximumSize = this.LabelSize;
		}

		// What GetOcx hands out: the connection point of DWebBrowserEvents, keeping one sink.
		private class ConnectionPoint : UCOMIConnectionPointContainer, UCOMIConnectionPoint
		{
			public DWebBrowserEvents Sink;

			public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
			{
				throw new NotImplementedException();
			}

			public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
			{
				ppCP = riid == typeof(DWebBrowserEvents).GUID ? this : null;
			}

			public void GetConnectionInterface(out Guid pIID)
			{
				pIID = typeof(DWebBrowserEvents).GUID;
			}

			public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC)
			{
				ppCPC = this;
			}

			/// <summary>
			/// The cookie is always 1 and a later Advise replaces the sink, whereas a real
			/// connection point keeps every advised sink under its own cookie.
			/// </summary>
			public void Advise(object pUnkSink, out int pdwCookie)
			{
				this.Sink = (DWebBrowserEvents) pUnkSink;
				pdwCookie = 1;
			}

			public void Unadvise(int dwCookie)
			{
				this.Sink = null;
			}

			public void EnumConnections(out UCOMIEnumConnections ppEnum)
			{
				throw new NotImplementedException();
			}
		}
	}
}
