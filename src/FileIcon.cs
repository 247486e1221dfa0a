using System;
using System.Drawing;

namespace ALVORIA
{
	/// <summary>
	/// The icon the shell associates with a file.
	/// </summary>
	public class FileIcon
	{
		public Icon ShellIcon;

		public FileIcon(string fileName)
		{
			ShellIcon = Icon.ExtractAssociatedIcon(fileName);
		}
	}
}
