// Stand-in for MapiWrap, the wrapper of Windows' Simple MAPI that hands a message to the default
// mail program. Linux has no MAPI: Send writes the message to an .eml file in the temp folder,
// where any mail program opens it.
using System;
using System.IO;

public class MapiWrap
{
	public bool Logon(IntPtr hwnd)
	{
		return true;
	}

	public bool Send(string subject, string body)
	{
		try
		{
			string file = Path.Combine(Path.GetTempPath(), "BlogExpress-" + DateTime.Now.Ticks + ".eml");
			File.WriteAllText(file, "X-Unsent: 1\r\nSubject: " + subject + "\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + body);
			return true;
		}
		catch
		{
			return false;
		}
	}

	public void Logoff()
	{
	}
}
