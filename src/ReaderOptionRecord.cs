/*
 * Holds the reader's option values with their defaults, creates the data directory and fixes the
 * sync file path inside it, and builds a temporary-file collection there. InitBEDir must run
 * first, since InitTempCollection does nothing while BEDir is null.
 */
using System;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using System.IO;

namespace BlogExpress
{
	public class ReaderOptionRecord
	{
		public void InitBEDir()
		{
			// A null BEDir falls back to the per-user application data folder; otherwise a missing
			// trailing backslash is added so the plain string joins below form valid paths.
			if (BEDir == null)
			{
				BEDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\BlogExpress\";
			}
			else if (!BEDir.EndsWith(@"\"))
			{
				BEDir = BEDir + @"\";
			}
			if (!Directory.Exists(BEDir))
			{
				Directory.CreateDirectory(BEDir);
			}
			serialFile = new FileInfo(BEDir + "BlogExpress.bx0");
		}

		public void InitTempCollection(string fname)
		{
			if (BEDir != null)
			{
				// Deleting the earlier collection first removes its files before a new one
				// replaces it.
				if (tempCollection != null)
				{
					tempCollection.Delete();
				}
				tempCollection = new TempFileCollection(BEDir, false);
				tempCollection.AddFile(tempCollection.TempDir + fname, false);
			}
		}

		// The proxy that WebFetch goes through, or null where the options use none.
		public Uri ProxyUri()
		{
			if (!UseProxy)
				return null;
			return new Uri("http://" + ProxyAddress + ":" + ProxyPort);
		}

		public string ThemeFileCSS = "XP.css";
		// Auto Sync
		public FileInfo serialFile = null;
		public bool AutoSync = true;
		public int SyncInterval = 30;
		public bool Notify = false;
		public bool leftPanel = false;
		public bool UseProxy = false;
		public bool ShowTooltip = true;
		public bool SyncAtStartUp = false;
		public bool SwingWebTab = false;
		public string BEDir;
		public string ProxyAddress;
		public string ProxyPort;
		public TempFileCollection tempCollection;
	}
}
