using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ALVORIA.Tests
{
	/// <summary>
	/// Reaches the forms' private fields and designer handlers, as the program's own wiring does.
	/// </summary>
	static class Forms
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

		public static T Get<T>(object form, string field)
		{
			return (T)form.GetType().GetField(field, Any).GetValue(form);
		}

		public static void Call(object form, string handler, params object[] args)
		{
			if (args.Length == 0) args = new object[] { form, EventArgs.Empty };
			form.GetType().GetMethod(handler, Any).Invoke(form, args);
			Application.DoEvents();
		}

		/// <summary>A main window as Main starts it: shown, so its Load has run.</summary>
		public static frmProcesses Main()
		{
			frmProcesses main = new frmProcesses();
			main.Show();
			Application.DoEvents();
			return main;
		}

		public static ListViewItem Row(frmProcesses main, Process proc)
		{
			foreach (ListViewItem item in Get<ListView>(main, "lstProcesses").Items)
				if (item.Text.StartsWith(proc.ProcessName)) return item;
			return null;
		}

		/// <summary>Starts a copy of sleep under the given name, in a folder of its own.</summary>
		public static Process Sleep(string name)
		{
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string copy = Path.Combine(dir, name);
			File.Copy("/bin/sleep", copy);
			return Process.Start(new ProcessStartInfo(copy, "60") { UseShellExecute = false });
		}

		public static void End(Process proc)
		{
			if (!proc.HasExited) proc.Kill();
			proc.WaitForExit();
			Directory.Delete(Path.GetDirectoryName(proc.StartInfo.FileName), true);
		}
	}
}
