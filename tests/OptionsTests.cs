/*
 * Checks the options dialog, the properties window and the about box through the main form's
 * menus. The first test fills every option field in one queued handler and checks the live form.
 * It then builds a new mainForm to confirm the settings were saved with the data file in the new
 * folder. Other tests cover Cancel, an OK that changes nothing, and the two windows that only show
 * information.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BlogExpress;
using Xunit;

public class OptionsTests
{
	[Fact]
	public void TheOptionsAreAppliedAndKeptAfterARestart()
	{
		mainForm f = Reader.Start(true);
		string oldFile = f.optionRecord.serialFile.ToString();
		string folder = Reader.NewFolder();
		Reader.Answer(delegate(Form form)
		{
			Reader.Find<TextBox>(form, "tbBEDir").Text = folder;
			Reader.Find<NumericUpDown>(form, "nudSyncInterval").Value = 10;
			Reader.Find<CheckBox>(form, "cbLeftPanel").Checked = false;
			Reader.Find<CheckBox>(form, "cbShowTooltip").Checked = false;
			Reader.Find<CheckBox>(form, "cbNotify").Checked = true;
			Reader.Find<CheckBox>(form, "cbSwingWebTab").Checked = true;
			Reader.Find<CheckBox>(form, "cbUseProxy").Checked = true;
			Reader.Find<TextBox>(form, "tbProxyAddress").Text = "127.0.0.1";
			Reader.Find<TextBox>(form, "tbProxyPort").Text = "3128";
			Reader.Find<Button>(form, "OK").PerformClick();
		});
		// The hover happens before the options menu is clicked, while tooltips are still on, so
		// the tip gives the counts for the default feeds.
		Rectangle bounds = Reader.Node(f, "News").Bounds;
		ToolTip tip = Reader.Get<ToolTip>(f, "mainToolTip");
		Reader.Call(f, "mainTreeView_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, bounds.X + 2, bounds.Y + 2, 0));
		Assert.Equal("No new item from 2 feeds", tip.GetToolTip(f.mainTreeView));
		Reader.Click(f, "menuItemOptions");

		// Changing the data folder moves the data file: it is written in the new folder and
		// removed from the old one.
		Assert.True(File.Exists(Path.Combine(folder, "BlogExpress.bx0")));
		Assert.False(File.Exists(oldFile));
		// With cbLeftPanel cleared, the side panel and its splitter are docked on the right.
		Assert.Equal(DockStyle.Right, f.pnlSide.Dock);
		Assert.Equal(DockStyle.Right, f.splitterSide.Dock);
		// The interval is entered in minutes and the timer counts milliseconds, so 10 minutes
		// becomes 600000.
		Assert.Equal(10 * 60 * 1000, Reader.Get<Timer>(f, "SyncTimer").Interval);
		Reader.Call(f, "mainTreeView_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, bounds.X + 2, bounds.Y + 2, 0));
		// With tooltips off the tip is cleared, and null and empty are treated alike.
		Assert.Equal("", tip.GetToolTip(f.mainTreeView) ?? "");
		Assert.Equal(new Uri("http://127.0.0.1:3128"), f.optionRecord.ProxyUri());
		f.Dispose();

		// A new form reads the saved data and options back, and the stored path uses a backslash
		// separator.
		f = new mainForm();
		Assert.Equal(folder + "\\BlogExpress.bx0", f.optionRecord.serialFile.ToString());
		Assert.NotNull(Reader.Node(f, "News/BBC News"));
		Assert.Equal(DockStyle.Right, f.splitterSide.Dock);
		Assert.True(f.optionRecord.Notify && f.optionRecord.SwingWebTab && f.optionRecord.UseProxy);
		Assert.False(f.optionRecord.ShowTooltip);
		Assert.Equal("3128", f.optionRecord.ProxyPort);
		f.Dispose();
	}

	[Fact]
	public void CancelLeavesTheOptionsAndOkInTheSameFolderKeepsTheDataFile()
	{
		mainForm f = Reader.Start();
		Reader.Answer(delegate(Form form)
		{
			Reader.Find<CheckBox>(form, "cbAutoSync").Checked = false;
			Reader.Find<Button>(form, "Cancel").PerformClick();
		});
		Reader.Click(f, "menuItemOptions");
		// Cancel throws away the cleared box, so automatic sync stays on.
		Assert.True(f.optionRecord.AutoSync);

		// An OK with the folder unchanged must leave the data file where it is.
		Reader.Answer(Reader.Press("OK"));
		Reader.Click(f, "menuItemOptions");
		Assert.True(File.Exists(f.optionRecord.serialFile.ToString()));
		f.Dispose();
	}

	[Fact]
	public void PropertiesShowTheSelectedSubscription()
	{
		mainForm f = Reader.Start(true);
		Reader.Select(f, "News/BBC News");
		Reader.Click(f, "menuItemProperties");
		Form properties = null;
		// The properties window is found among the open forms because it is shown modeless,
		// outside the queued dialog answers.
		foreach (Form form in Application.OpenForms)
			if (form is mainPropertiesForm)
				properties = form;
		Assert.True(properties.Visible);
		Assert.False(properties.Modal);
		string values = Reader.Find<TextBox>(properties, "tbValues").Text;
		Assert.Contains("http://feeds.bbci.co.uk/news/rss.xml", values);
		Assert.Contains("BBC News - Home", values);
		Assert.Contains("0 new of 0", values);
		Reader.Find<Button>(properties, "Close").PerformClick();
		// Close disposes the window rather than only hiding it.
		Assert.True(properties.IsDisposed);
		f.Dispose();
	}

	[Fact]
	public void AboutOpensAndCloses()
	{
		mainForm f = Reader.Start();
		ArrayList captions = new ArrayList();
		Label version = null;
		// The version label is taken before OK is pressed, so its text can still be checked after
		// the box closes.
		Reader.Answer(delegate(Form form) { version = Reader.Find<Label>(form, "lblVersion"); Reader.Press("OK", captions)(form); });
		Reader.Click(f, "menuItemAbout");
		Assert.Equal("About BlogExpress", captions[0]);
		Assert.Equal("Version 1.0.0", version.Text);
		// The label must be wide enough to show its whole text.
		Assert.True(version.PreferredWidth <= version.Width);
		f.Dispose();
	}
}
