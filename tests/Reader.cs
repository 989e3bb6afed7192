using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BlogExpress;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the reader as Main does, on data of its own, reaches its private parts, answers its
/// modal dialogs, and serves feeds from 127.0.0.1.
/// </summary>
public static class Reader
{
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	static ArrayList answering = new ArrayList();
	static Exception thrown;

	// What the reader throws while it handles a message would end it under Mono: Wait throws it.
	static Reader()
	{
		Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e) { thrown = e.Exception; };
	}

	public static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "bx-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	// A first start: no saved data and no registry; the working folder has Default.opml if asked.
	public static mainForm Start(bool withDefaultOpml = false)
	{
		// Answers that a test left waiting for a dialog that never came are dropped.
		foreach (System.Windows.Forms.Timer timer in answering)
			timer.Stop();
		answering.Clear();
		thrown = null;
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());
		// Mono's registry refuses a key that was deleted in the same process: the values go instead.
		RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\BlogExpress\Reader");
		foreach (string name in key.GetValueNames())
			key.DeleteValue(name);
		key.Close();
		string work = NewFolder();
		if (withDefaultOpml)
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Default.opml"), Path.Combine(work, "Default.opml"));
		Directory.SetCurrentDirectory(work);
		return new mainForm();
	}

	public static T Get<T>(object o, string name)
	{
		FieldInfo field = o.GetType().GetField(name, All);
		if (field != null)
			return (T) field.GetValue(o);
		return (T) o.GetType().GetProperty(name, All).GetValue(o, null);
	}

	public static object Call(object o, string name, params object[] args)
	{
		try
		{
			return o.GetType().GetMethod(name, All).Invoke(o, args);
		}
		catch (TargetInvocationException e)
		{
			throw e.InnerException;
		}
	}

	public static void Click(object form, string menuItem)
	{
		Get<MenuItem>(form, menuItem).PerformClick();
	}

	public static TreeNode Node(mainForm f, string path)
	{
		TreeNode node = f.mainTreeView.Nodes[0];
		foreach (string name in path.Split('/'))
		{
			if (name == "")
				continue;
			TreeNode found = null;
			foreach (TreeNode child in node.Nodes)
				if (child.Text == name)
					found = child;
			if (found == null)
				return null;
			node = found;
		}
		return node;
	}

	public static BlogView View(mainForm f, string path)
	{
		return (BlogView) Node(f, path).Tag;
	}

	public static TreeNode Select(mainForm f, string path)
	{
		f.mainTreeView.SelectedNode = Node(f, path);
		return f.mainTreeView.SelectedNode;
	}

	// Answers the modal dialogs that come up next, in turn, from inside their own loops; a dialog
	// shown already is left to its own answer until it is shown again.
	public static void Answer(params Action<Form>[] answers)
	{
		Queue pending = new Queue(answers);
		ArrayList seen = new ArrayList();
		foreach (Form form in Application.OpenForms)
			if (form.Visible)
				seen.Add(form);
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		answering.Add(timer);
		timer.Interval = 50;
		timer.Tick += delegate
		{
			if (pending.Count == 0)
			{
				timer.Stop();
				return;
			}
			foreach (Form form in seen.ToArray())
				if (!form.Visible)
					seen.Remove(form);
			foreach (Form form in Application.OpenForms)
			{
				if (form.Modal && form.Visible && !seen.Contains(form))
				{
					seen.Add(form);
					try
					{
						((Action<Form>) pending.Peek())(form);
						pending.Dequeue();
					}
					catch (NotMineException)
					{
						// a dialog that goes by itself, such as a progress form
					}
					return;
				}
			}
		};
		timer.Start();
	}

	// An answer that leaves the dialog to itself.
	public static void Leave(Form form)
	{
	}

	// An answer that keeps the dialog's caption and presses one of its buttons.
	public static Action<Form> Press(string button, ArrayList captions = null)
	{
		return delegate(Form form)
		{
			Button found = Find<Button>(form, button);
			if (found == null)
				throw new NotMineException();
			if (captions != null)
				captions.Add(form.Text);
			found.PerformClick();
		};
	}

	public static T Find<T>(Control root, string text) where T : Control
	{
		foreach (Control c in root.Controls)
		{
			if (c is T && (text == null || c.Text == text || c.Name == text))
				return (T) c;
			T inner = Find<T>(c, text);
			if (inner != null)
				return inner;
		}
		return null;
	}

	// An answer for the New Subscription dialog: the address, Check, then OK.
	public static Action<Form> Address(string url)
	{
		return delegate(Form form)
		{
			Find<TextBox>(form, "tbURI").Text = url;
			Find<Button>(form, "Check").PerformClick();
			Find<Button>(form, "OK").PerformClick();
		};
	}

	// An answer for a name dialog (new category, rename): the name, then OK.
	public static Action<Form> Name(string text)
	{
		return delegate(Form form)
		{
			((MessageTextBox) form).textBox.Text = text;
			Find<Button>(form, "OK").PerformClick();
		};
	}

	// Adds a subscription under the selected category through File > New > Subscription.
	public static TreeNode Subscribe(mainForm f, string url)
	{
		Answer(Address(url));
		Click(f, "menuItemNewSubscription");
		return f.mainTreeView.SelectedNode;
	}

	// An answer for a file dialog: the file's name, then Open or Save.
	public static Action<Form> FileName(string path)
	{
		return delegate(Form form)
		{
			foreach (Control c in form.Controls)
			{
				if (c is ComboBox && ((ComboBox) c).DropDownStyle == ComboBoxStyle.DropDown)
					c.Text = path;
			}
			Button button = Find<Button>(form, "Open");
			(button != null ? button : Find<Button>(form, "Save")).PerformClick();
		};
	}

	// What the Overview shows: the text of the browser stand-in's labels, a line apart.
	public static string Page(Control browser)
	{
		StringBuilder text = new StringBuilder();
		foreach (Control label in browser.Controls)
			text.Append(text.Length > 0 ? "\n" : "").Append(label.Text);
		return text.ToString();
	}

	public static string Page(mainForm f)
	{
		return Page(Get<Control>(f, "mainWB"));
	}

	// Clicks the page's link whose text is given, as a user does: the label takes the focus, then
	// the mouse goes down and up on the link.
	public static void ClickLink(Control browser, string text)
	{
		foreach (LinkLabel page in browser.Controls)
			foreach (LinkLabel.Link link in page.Links)
				if (page.Text.Substring(link.Start, link.Length) == text)
				{
					page.Focus();
					for (int y = 0; y < page.Height; y += 2)
						for (int x = 0; x < page.Width; x += 2)
							if (Call(page, "PointInLink", x, y) == link)
							{
								MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
								Call(page, "OnMouseDown", e);
								Call(page, "OnMouseUp", e);
								return;
							}
				}
		throw new ArgumentException("no link " + text + " in: " + Page(browser));
	}

	// Lets the dialogs and timers of the reader run for a while.
	public static void Wait(int milliseconds)
	{
		DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
		while (DateTime.Now < end)
		{
			Application.DoEvents();
			Thread.Sleep(10);
		}
		Exception e = thrown;
		thrown = null;
		if (e != null)
			throw new TargetInvocationException(e);
	}

	public static string Rss2(string title, params string[] items)
	{
		StringBuilder xml = new StringBuilder("<rss version=\"2.0\"><channel><title>" + title + "</title><link>http://site.test/</link><description>About " + title + "</description>");
		foreach (string item in items)
			xml.Append("<item><title>" + item + "</title><link>http://site.test/" + item + "</link><guid>" + item + "</guid><description>Text of " + item + "</description></item>");
		return xml.Append("</channel></rss>").ToString();
	}
}

public class NotMineException : Exception
{
}

/// <summary>
/// Serves feeds and pages from 127.0.0.1, by path, and answers a proxy's absolute requests alike.
/// </summary>
public class FeedServer : IDisposable
{
	TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	public Hashtable Pages = Hashtable.Synchronized(new Hashtable());
	// The Content-Type of a page where it is not UTF-8 XML; the body is in the charset it names.
	public Hashtable Types = Hashtable.Synchronized(new Hashtable());
	public ArrayList Requests = ArrayList.Synchronized(new ArrayList());
	public DateTime LastModified = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	public string Url;

	public FeedServer()
	{
		this.listener.Start();
		this.Url = "http://127.0.0.1:" + ((IPEndPoint) this.listener.LocalEndpoint).Port + "/";
		Thread thread = new Thread(this.Serve);
		thread.IsBackground = true;
		thread.Start();
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				using (TcpClient client = this.listener.AcceptTcpClient())
				{
					NetworkStream stream = client.GetStream();
					StreamReader reader = new StreamReader(stream);
					string target = reader.ReadLine().Split(' ')[1];
					while (reader.ReadLine() != "")
					{
					}
					this.Requests.Add(target);
					string path = Regex.Replace(target, "^http://[^/]*", "");
					string text = (string) this.Pages[path];
					string type = (string) this.Types[path] ?? "text/xml; charset=utf-8";
					Match charset = Regex.Match(type, "charset=(.*)");
					byte[] body = (charset.Success ? Encoding.GetEncoding(charset.Groups[1].Value) : Encoding.UTF8).GetBytes(text ?? "Not Found");
					byte[] head = Encoding.ASCII.GetBytes((text != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
						+ "\r\nContent-Type: " + type + "\r\nLast-Modified: " + this.LastModified.ToString("r")
						+ "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(body, 0, body.Length);
				}
			}
		}
		catch
		{
			// stopped
		}
	}

	public void Dispose()
	{
		this.listener.Stop();
	}
}
