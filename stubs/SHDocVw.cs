// Stand-in for SHDocVw, the COM interop library of Internet Explorer, which Linux does not have.
// It holds the DWebBrowserEvents members that the browser stand-in (AxSHDocVw.cs) calls on its
// sink, and an Internet Explorer window of its own: a Form holding a browser stand-in.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SHDocVw
{
	public interface DWebBrowserEvents
	{
		void BeforeNavigate(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Cancel);
		void TitleChange(string Text);
		void StatusTextChange(string Text);
	}

	public interface IWebBrowserApp
	{
		bool Visible { get; set; }
		void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
	}

	public interface InternetExplorer : IWebBrowserApp
	{
	}

	public class InternetExplorerClass : InternetExplorer
	{
		private Form window = new Form();
		private AxSHDocVw.AxWebBrowser browser = new AxSHDocVw.AxWebBrowser();

		public InternetExplorerClass()
		{
			this.window.Text = "Internet Explorer";
			this.window.ClientSize = new Size(800, 600);
			this.browser.Dock = DockStyle.Fill;
			this.browser.TitleChange += new AxSHDocVw.DWebBrowserEvents2_TitleChangeEventHandler(this.browser_TitleChange);
			this.window.Controls.Add(this.browser);
		}

		public bool Visible
		{
			get { return this.window.Visible; }
			set { this.window.Visible = value; }
		}

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			this.browser.Navigate(URL, ref Flags, ref TargetFrameName, ref PostData, ref Headers);
		}

		private void browser_TitleChange(object sender, AxSHDocVw.DWebBrowserEvents2_TitleChangeEvent e)
		{
			this.window.Text = e.text + " - Internet Explorer";
		}
	}
}
