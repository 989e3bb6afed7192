using System.Windows.Forms;
using BlogExpress;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void Starts()
	{
		System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", System.IO.Path.GetTempPath() + "bxt");
		mainForm f = new mainForm();
		Assert.Equal("BlogExpress", f.mainTreeView.Nodes[0].Text);
		f.Dispose();
	}
}
