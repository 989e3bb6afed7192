/*
 * Covers the main form's life cycle: the first view, the single-instance check run against a
 * second process, and saving and restoring state through a close and a new mainForm. It also
 * covers refusing to overwrite data that cannot be rebuilt, and hiding to the tray. State passes
 * from one form to the next only through the data file named by optionRecord.serialFile.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using BlogExpress;
using Microsoft.Win32;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheReaderStartsWithTheRootAndItsSummary()
	{
		mainForm f = Reader.Start();
		Assert.True(f.Visible);
		Assert.Equal("BlogExpress", f.mainTreeView.Nodes[0].Text);
		Assert.Same(f.mainTreeView.Nodes[0], f.mainTreeView.SelectedNode);
		Assert.Equal("Overview: BlogExpress", f.mainTabControl.TabPages[0].Text);
		Assert.Contains("Path: BlogExpress", Reader.Page(f));
		f.Dispose();
	}

	[Fact]
	public void ASecondStartWarnsAndEndsWhileTheFirstGoesOn()
	{
		mainForm f = Reader.Start();
		// The running form's window can be found by its title, which is what the second process
		// looks for.
		Assert.NotEqual(IntPtr.Zero, (IntPtr) Reader.Call(f, "FindWindow", null, "BlogExpress Reader"));
		ProcessStartInfo start = new ProcessStartInfo("mono", "BlogExpress.exe");
		start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
		start.UseShellExecute = false;
		using (Process second = Process.Start(start))
		{
			IntPtr warning = IntPtr.Zero;
			// Polls every 100 ms, up to 300 times or about 30 seconds, for the warning window, and
			// stops early if it appears or the second process ends.
			for (int i = 0; i < 300 && warning == IntPtr.Zero && !second.HasExited; i++)
			{
				Reader.Wait(100);
				warning = (IntPtr) Reader.Call(f, "FindWindow", null, "BlogExpress Running Detected");
			}
			// The second process is killed if it is still running after the warning is seen, and
			// it is waited for before the first form is checked.
			if (!second.HasExited)
				second.Kill();
			// Mono's X code trips over a window that goes while the pointer is on it.
			second.WaitForExit();
			Reader.Wait(500);
			Assert.NotEqual(IntPtr.Zero, warning);
		}
		Assert.True(f.Visible);
		f.Dispose();
	}

	[Fact]
	public void ClosingSavesTheTreeTheWindowAndTheOptionsForTheNextStart()
	{
		mainForm f = Reader.Start();
		Reader.Answer(Reader.Name("Blogs"));
		Reader.Click(f, "menuItemNewCategory");
		f.optionRecord.Notify = true;
		f.optionRecord.SyncInterval = 45;
		f.ClientSize = new Size(640, 420);
		f.Location = new Point(30, 40);
		Reader.Wait(100);
		// The location is read after a short wait, so the move has taken effect before it is
		// compared after the restart.
		Point place = f.DesktopLocation;
		f.Close();
		Assert.True(File.Exists(f.optionRecord.serialFile.ToString()));

		f = new mainForm();
		Assert.NotNull(Reader.Node(f, "Blogs"));
		Assert.True(f.optionRecord.Notify);
		// The restored 45 minutes becomes 2,700,000 ms on the timer.
		Assert.Equal(45 * 60 * 1000, Reader.Get<Timer>(f, "SyncTimer").Interval);
		Assert.Equal(new Size(640, 420), f.ClientSize);
		Assert.Equal(place, f.DesktopLocation);
		f.Dispose();
	}

	[Fact]
	public void DataThatCannotBeRebuiltIsReportedAndNotSavedOver()
	{
		mainForm f = Reader.Start();
		f.Close();
		string file = f.optionRecord.serialFile.ToString();
		using (Stream stream = File.Create(file))
			new BinaryFormatter().Serialize(stream, new ArrayList(new object[] {new ArrayList(new object[] {"no node"})}));
		byte[] saved = File.ReadAllBytes(file);

		ArrayList captions = new ArrayList();
		Reader.Answer(Reader.Press("OK", captions));
		f = new mainForm();
		Assert.False(f.loadingSuccess);
		f.Close();
		f.Dispose();
		// The load raises exactly one error box, and closing the form leaves the file byte for
		// byte as it was written.
		Assert.Equal(new object[] {"Reading Error"}, captions.ToArray());
		Assert.Equal(saved, File.ReadAllBytes(file));
	}

	[Fact]
	public void HideGoesToTheTrayWhoseIconAndMenuBringTheWindowBack()
	{
		mainForm f = Reader.Start(true);
		NotifyIcon icon = Reader.Get<NotifyIcon>(f, "mainNotifyIcon");
		Assert.NotNull(icon.Icon);
		Reader.Click(f, "menuItemHide");
		Assert.False(f.Visible);
		Assert.True(icon.Visible);
		// A click on the tray icon shows the window again and hides the icon.
		Reader.Call(icon, "OnClick", EventArgs.Empty);
		Assert.True(f.Visible);
		Assert.False(icon.Visible);

		Reader.Click(f, "menuItemHide");
		Reader.Call(icon, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
		// The icon's text is refreshed on a mouse move and gives the new-item and feed counts.
		Assert.Equal("BlogExpress Reader - 0 new item - 2 feeds", icon.Text);
		Reader.Click(f, "trayMenuShow");
		Assert.True(f.Visible);

		Reader.Click(f, "menuItemHide");
		Reader.Click(f, "trayMenuExit");
		Assert.True(f.IsDisposed);
	}
}
