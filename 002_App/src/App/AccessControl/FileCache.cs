using System.Collections.Generic;
using System.IO;

namespace App.AccessControl
{
	/// <summary>
	/// The files of the HTML folder: which names are template pages, and the bytes of the others.
	/// </summary>
	public sealed class FileCache
	{
		private static readonly FileCache s_aInstance = new FileCache();

		private Dictionary<string, byte[]> m_aFiles = new Dictionary<string, byte[]>();

		public static FileCache GetInstance()
		{
			return FileCache.s_aInstance;
		}

		/// <summary>Reads every file of the HTML folder that is not a template page.</summary>
		public void Load()
		{
			string root = ServerSettings.GetInstance().GetHtmlPath();
			Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
			if (Directory.Exists(root))
			{
				foreach (string path in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
				{
					string name = path.Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/').TrimStart('/');
					if (!this.IsTemplatePage(name))
					{
						files[name] = File.ReadAllBytes(path);
					}
				}
			}
			lock (this)
			{
				this.m_aFiles = files;
			}
		}

		/// <summary>The page name of a URL under the HTML root.</summary>
		public string GetPageName(string url)
		{
			return url.Substring(Strings.Messages.df().Length).TrimStart('/');
		}

		/// <summary>Whether the page is one of the template pages.</summary>
		public bool IsTemplatePage(string page)
		{
			return page == Strings.Messages.dg() || page == Strings.Messages.dh() || page == Strings.Messages.dI() || page == Strings.Messages.di()
				|| page == Strings.Messages.dJ() || page == Strings.Messages.dj() || page == Strings.Messages.dK() || page == Strings.Messages.dk()
				|| page == Strings.Messages.dL() || page == Strings.Messages.dl() || page == Strings.Messages.dM() || page == Strings.Messages.dm()
				|| page == Strings.Messages.dN() || page == Strings.Messages.dn() || page == Strings.Messages.dO() || page == Strings.Messages.@do()
				|| page == Strings.Messages.dP();
		}

		/// <summary>Whether the template page's file is in the HTML folder.</summary>
		public bool IsTemplateFile(string page)
		{
			return File.Exists(Path.Combine(ServerSettings.GetInstance().GetHtmlPath(), page));
		}

		public bool HasFile(string page)
		{
			lock (this)
			{
				return this.m_aFiles.ContainsKey(page);
			}
		}

		public byte[] GetFile(string page)
		{
			lock (this)
			{
				return this.m_aFiles[page];
			}
		}
	}
}
