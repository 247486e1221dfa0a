// Stand-in for the DetailFileInfo library, which reads a file's shell details on Windows. This
// one takes them from the file system: the type name from the extension, the length, the folder.
using System;
using System.IO;

namespace DetailFileInfo
{
	public class CFileInfo
	{
		public string FileType;
		public long FileSize;
		public string FullDirName;

		public CFileInfo(string path)
		{
			FileInfo info = new FileInfo(path);
			string ext = info.Extension.TrimStart('.').ToUpper();
			FileType = ext == "" ? "File" : ext + " File";
			FileSize = info.Length;
			FullDirName = info.DirectoryName;
		}
	}
}
