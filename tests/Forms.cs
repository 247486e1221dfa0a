using System;
using System.Diagnostics;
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

		public static Process Sleep()
		{
			return Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
		}
	}
}
