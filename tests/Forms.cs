using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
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

		public static ListViewItem Row(frmProcesses main, string name)
		{
			foreach (ListViewItem item in Get<ListView>(main, "lstProcesses").Items)
				if (item.Text.StartsWith(name)) return item;
			return null;
		}

		public static void Select(frmProcesses main, string name)
		{
			Row(main, name).Selected = true;
			Application.DoEvents();
		}

		/// <summary>Whether a flag picture shows the green checkmark rather than the red cross.</summary>
		public static bool Checked(PictureBox flag)
		{
			return ((System.Drawing.Bitmap)flag.Image).GetPixel(4, 4).G > 0;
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

		/// <summary>Pumps messages until the condition holds or five seconds pass.</summary>
		public static bool Until(Func<bool> condition)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition() && watch.ElapsedMilliseconds < 5000)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return condition();
		}

		/// <summary>
		/// Runs show, which opens a modal dialog, hands the dialog to drive once it is up, and
		/// returns whether drive closed it; a dialog left open is closed here so show returns.
		/// </summary>
		public static bool Dialog(Action show, Action<Form> drive)
		{
			bool closed = false;
			Exception error = null;
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form dialog = null;
				foreach (Form form in Application.OpenForms)
					if (form.Modal) dialog = form;
				if (dialog == null) return;
				timer.Stop();
				try { drive(dialog); } catch (Exception e) { error = e; }
				closed = !dialog.Visible;
				if (!closed) dialog.Close();
			};
			timer.Start();
			show();
			timer.Dispose();
			if (error != null) throw new Exception("Driving the dialog failed.", error);
			return closed;
		}
	}

	/// <summary>
	/// While it lives, a timer closes each message box the program shows and keeps its caption.
	/// </summary>
	sealed class MessageBoxes : IDisposable
	{
		public readonly List<string> Captions = new List<string>();
		readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

		public MessageBoxes()
		{
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
					if (form.GetType().Name == "MessageBoxForm")
					{
						Captions.Add(form.Text);
						form.Close();
						break;
					}
			};
			timer.Start();
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
