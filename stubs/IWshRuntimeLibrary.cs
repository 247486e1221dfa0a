// Stand-in for the Windows Script Host shortcut object (the IWshRuntimeLibrary COM library),
// which Mono cannot reach. Save writes the shortcut file at the path given to CreateShortcut,
// holding the target, description and icon as plain text lines instead of the .lnk format.
using System;
using System.IO;

namespace IWshRuntimeLibrary
{
	public interface IWshShortcut
	{
		string TargetPath { get; set; }
		string Description { get; set; }
		string IconLocation { get; set; }
		void Save();
	}

	public class WshShellClass
	{
		public object CreateShortcut(string PathLink)
		{
			return new WshShortcut(PathLink);
		}

		private class WshShortcut : IWshShortcut
		{
			private string path;

			public WshShortcut(string PathLink)
			{
				path = PathLink;
			}

			public string TargetPath { get; set; }
			public string Description { get; set; }
			public string IconLocation { get; set; }

			// Throws DirectoryNotFoundException when the folder is missing, as the real one fails.
			public void Save()
			{
				File.WriteAllLines(path, new string[] { TargetPath, Description, IconLocation });
			}
		}
	}
}
