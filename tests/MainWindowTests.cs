/*
 * Tests the process-list window against real child processes on an X11 desktop. Forms.Sleep starts
 * renamed copies of sleep, so each test can find its own rows by name. Every test ends those
 * processes and disposes the main window in finally. The tests also cover the run-at-startup
 * choice, which is kept both in the registry and as a shortcut file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ALVORIA.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void LoadListsRunningProcessesAndSaysReady()
		{
			Process proc = Forms.Sleep("load-test");
			// Short-lived processes come and go while the list is read, as on a busy desktop.
			bool loaded = false;
			// Starts six short sleeps at a time and waits for them, over and over until loaded is
			// set, so processes exit while the window reads its list.
			Thread churn = new Thread(delegate ()
			{
				while (!loaded)
				{
					Process[] sleeps = new Process[6];
					for (int n = 0; n < sleeps.Length; n++)
						sleeps[n] = Process.Start(new ProcessStartInfo("sleep", "0.0" + (n + 1)) { UseShellExecute = false });
					foreach (Process sleep in sleeps) sleep.WaitForExit();
				}
			});
			churn.Start();
			frmProcesses main = null;
			try
			{
				main = Forms.Main();
				// loaded is set here and again in finally, so the churn loop stops whether or not
				// the window came up. Join then waits for its last batch.
				loaded = true;
				Assert.Equal("load-test", Forms.Row(main, "load-test").Text);
				Assert.Equal("Ready", Forms.Get<StatusBar>(main, "statMain").Text);
				// After loading, the splash screen must be disposed. The rows and the ProcList
				// array must also match in count, which the sorting and refresh tests rely on.
				Assert.True(Forms.Get<frmSplash>(main, "SplashScreen").IsDisposed);
				Assert.Equal(Forms.Get<ListView>(main, "lstProcesses").Items.Count, Forms.Get<Process[]>(main, "ProcList").Length);
			}
			finally
			{
				loaded = true;
				churn.Join();
				if (main != null) main.Dispose();
				Forms.End(proc);
			}
		}

		[Fact]
		public void CloseBoxHidesAndExitCloses()
		{
			frmProcesses main = Forms.Main();
			try
			{
				// Closing from the close box only hides the window. Only the Exit handler disposes
				// it.
				main.Close();
				Assert.False(main.IsDisposed);
				Assert.False(main.Visible);
				Forms.Call(main, "mnuExit_Click");
				Assert.True(main.IsDisposed);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void SelectingAProcessWithRegexCharactersInItsNameShowsItsFileDetails()
		{
			// The plus signs would act as quantifiers if the name were used as a regex pattern.
			// The copied file has no extension, so its type reads File.
			Process proc = Forms.Sleep("notepad++");
			frmProcesses main = Forms.Main();
			try
			{
				Forms.Select(main, "notepad++");
				Assert.StartsWith("File Type: File\r\nFile Size: ", Forms.Get<Label>(main, "lblDesc").Text);
				Assert.Equal("Start time: " + proc.StartTime, Forms.Get<Label>(main, "lblStartTime").Text);
			}
			finally
			{
				main.Dispose();
				Forms.End(proc);
			}
		}

		[Fact]
		public void SelectingADocumentedProcessShowsItsDatabaseEntry()
		{
			Process proc = Forms.Sleep("msblast.exe");
			frmProcesses main = Forms.Main();
			try
			{
				// A name found in the database fills in the description, author and flags, and a
				// threat entry's row turns red.
				Forms.Select(main, "msblast");
				Assert.StartsWith("The Blaster worm", Forms.Get<Label>(main, "lblDesc").Text);
				Assert.Equal("Unknown", Forms.Get<LinkLabel>(main, "lnkAuthor").Text);
				Assert.False(Forms.Checked(Forms.Get<PictureBox>(main, "picSystem")));
				Assert.True(Forms.Checked(Forms.Get<PictureBox>(main, "picNetwork")));
				Assert.True(Forms.Checked(Forms.Get<PictureBox>(main, "picInternet")));
				Assert.True(Forms.Checked(Forms.Get<PictureBox>(main, "picThreat")));
				Assert.Equal(System.Drawing.Color.Red, Forms.Row(main, "msblast").ForeColor);
				// Responsiveness depends on the desktop, so either state is accepted.
				Assert.Matches("^State: (Responsive|Not responding)$", Forms.Get<Label>(main, "lblState").Text);
			}
			finally
			{
				main.Dispose();
				Forms.End(proc);
			}
		}

		[Fact]
		public void MemoryColumnSortsNumericallyAndKeepsProcessesInStepWithRows()
		{
			Process[] mine = { Forms.Sleep("sort-a"), Forms.Sleep("sort-b"), Forms.Sleep("sort-c") };
			frmProcesses main = Forms.Main();
			try
			{
				ListView list = Forms.Get<ListView>(main, "lstProcesses");
				// Column 5 shows memory with a trailing K. Clicking it must sort by value rather
				// than as text, and a refresh must keep that order.
				Forms.Call(main, "lstProcesses_ColumnClick", list, new ColumnClickEventArgs(5));
				AssertSortedAndInStep(main, list, mine);
				Forms.Call(main, "mnuRefresh_Click");
				AssertSortedAndInStep(main, list, mine);
			}
			finally
			{
				main.Dispose();
				foreach (Process proc in mine) Forms.End(proc);
			}
		}

		/// <summary>
		/// Checks that rows ascend by memory. It then finds each test process in ProcList by Id and
		/// checks that the row at the same index names it and shows its path, which fails if the
		/// array was not reordered along with the rows.
		/// </summary>
		static void AssertSortedAndInStep(frmProcesses main, ListView list, Process[] mine)
		{
			long previous = 0;
			foreach (ListViewItem row in list.Items)
			{
				// A cell such as 1234 K parses to 1234, which must be no less than the previous
				// row's value.
				long memory = long.Parse(row.SubItems[5].Text.Replace(" K", ""));
				Assert.True(memory >= previous, row.SubItems[5].Text + " after " + previous + " K");
				previous = memory;
			}
			Process[] procs = Forms.Get<Process[]>(main, "ProcList");
			Assert.Equal(list.Items.Count, procs.Length);
			foreach (Process proc in mine)
			{
				int n = Array.FindIndex(procs, p => p.Id == proc.Id);
				Assert.StartsWith(proc.ProcessName, list.Items[n].Text);
				Assert.Equal(proc.StartInfo.FileName, list.Items[n].SubItems[1].Text);
			}
		}

		[Fact]
		public void ToolbarRefreshShowsNewProcessesAndDropsEndedOnes()
		{
			Process ended = Forms.Sleep("refresh-ended");
			frmProcesses main = Forms.Main();
			// This process starts after the window has loaded, so its row must be missing until
			// the toolbar button at index 1 is clicked.
			Process started = Forms.Sleep("refresh-started");
			try
			{
				Assert.Null(Forms.Row(main, "refresh-started"));
				Forms.End(ended);
				ToolBar toolbar = Forms.Get<ToolBar>(main, "tlbStandard");
				Forms.Call(main, "tlbStandard_ButtonClick", toolbar, new ToolBarButtonClickEventArgs(toolbar.Buttons[1]));
				Assert.NotNull(Forms.Row(main, "refresh-started"));
				Assert.Null(Forms.Row(main, "refresh-ended"));
				Assert.Equal("Done", Forms.Get<StatusBar>(main, "statMain").Text);
			}
			finally
			{
				main.Dispose();
				Forms.End(started);
			}
		}

		[Fact]
		public void DeleteKeyEndsTheSelectedProcessAndSelectsTheRowAbove()
		{
			Process proc = Forms.Sleep("end-test");
			Process gone = Forms.Sleep("gone-test");
			frmProcesses main = Forms.Main();
			try
			{
				ListView list = Forms.Get<ListView>(main, "lstProcesses");
				int index = Forms.Row(main, "end-test").Index;
				Forms.Select(main, "end-test");
				// Delete ends the selected process and moves the selection to the row above. When
				// the first row was ended, the selection stays at row 0.
				Forms.Call(main, "lstProcesses_KeyDown", list, new KeyEventArgs(Keys.Delete));
				Assert.True(proc.WaitForExit(5000));
				Assert.Equal("Done", Forms.Get<StatusBar>(main, "statMain").Text);
				Assert.Equal(Math.Max(index - 1, 0), list.SelectedIndices[0]);

				// A process that exits while its row is still listed is left out by the refresh.
				gone.Kill();
				gone.WaitForExit();
				list.SelectedItems.Clear();
				Forms.Select(main, "gone-test");
				using (MessageBoxes boxes = new MessageBoxes())
				{
					// The killed process is still listed, so Delete must skip it without a message
					// box, and the refresh must drop its row.
					Forms.Call(main, "lstProcesses_KeyDown", list, new KeyEventArgs(Keys.Delete));
					Assert.Empty(boxes.Captions);
				}
				Assert.Null(Forms.Row(main, "gone-test"));
			}
			finally
			{
				main.Dispose();
				Forms.End(proc);
				Forms.End(gone);
			}
		}

		[Fact]
		public void SetPriorityChecksTheItemAndChangesTheSelectedProcess()
		{
			Process proc = Forms.Sleep("priority-test");
			frmProcesses main = Forms.Main();
			try
			{
				Forms.Select(main, "priority-test");
				// The chosen item must be the only checked one in the priority menu. The priority
				// class is read back from the process after Refresh.
				Forms.Call(main, "mnuBelow_Click");
				MenuItem below = Forms.Get<MenuItem>(main, "mnuBelow");
				foreach (MenuItem item in Forms.Get<MenuItem>(main, "mnuPriority").MenuItems)
					Assert.Equal(item == below, item.Checked);
				proc.Refresh();
				Assert.Equal(ProcessPriorityClass.BelowNormal, proc.PriorityClass);

				// With no row selected, Idle must show Priority not changed and leave the earlier
				// class in place.
				Forms.Row(main, "priority-test").Selected = false;
				using (MessageBoxes boxes = new MessageBoxes())
				{
					Forms.Call(main, "mnuIdle_Click");
					Assert.Equal(new[] { "Priority not changed" }, boxes.Captions);
				}
				proc.Refresh();
				Assert.Equal(ProcessPriorityClass.BelowNormal, proc.PriorityClass);
			}
			finally
			{
				main.Dispose();
				Forms.End(proc);
			}
		}

		[Fact]
		public void SearchWithNoRowSelectedDoesNothing()
		{
			frmProcesses main = Forms.Main();
			try
			{
				Assert.Empty(Forms.Get<ListView>(main, "lstProcesses").SelectedItems);
				// Passes if the handler returns without throwing.
				Forms.Call(main, "mnuGoogle_Click");
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void TrayAndHotkeyHideAndShowTheWindow()
		{
			frmProcesses main = Forms.Main();
			try
			{
				Forms.Call(main, "mnuTray_Click");
				Assert.False(main.Visible);
				Forms.Call(main, "mnuShow_Click");
				AssertShown(main);

				Forms.Call(main, "mnuTray_Click");
				Forms.Call(main, "icoMain_DoubleClick");
				AssertShown(main);

				Forms.Call(main, "mnuTray_Click");
				Forms.Call(main, "mnuPedia_Click");
				Form pedia = Forms.Get<Form>(main, "frmPedia");
				// xdotool focuses the encyclopedia window and sends Alt+F5. The hotkey filter
				// catches it in any window of the program and brings the main window back.
				Process.Start("xdotool", "windowfocus --sync " + pedia.Handle.ToInt64()).WaitForExit();
				Process.Start("xdotool", "key alt+F5").WaitForExit();
				AssertShown(main);
				pedia.Dispose();

				main.WindowState = FormWindowState.Minimized;
				// Minimizing must hide the window. Until pumps messages for up to five seconds
				// while that takes effect.
				Assert.True(Forms.Until(() => !main.Visible));
			}
			finally
			{
				main.Dispose();
			}
		}

		static void AssertShown(frmProcesses main)
		{
			// Shown means visible and restored to Normal, not merely visible while still
			// minimized.
			Assert.True(Forms.Until(() => main.Visible && main.WindowState == FormWindowState.Normal));
		}

		[Fact]
		public void RunAtStartupStoresTheChoiceAndWritesOrRemovesTheShortcut()
		{
			string profile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			string startup = Path.Combine(profile, "Start Menu/Programs/Startup");
			Directory.CreateDirectory(startup);
			string shortcut = Path.Combine(startup, "DalveNix Task Manager.lnk");
			string oldProfile = Environment.GetEnvironmentVariable("USERPROFILE");
			// USERPROFILE points at a fresh temporary folder, so the Startup shortcut lands there.
			// The old value is restored in finally.
			Environment.SetEnvironmentVariable("USERPROFILE", profile);
			frmProcesses main = Forms.Main();
			try
			{
				Forms.Call(main, "mnuStartup_Click");
				Assert.True(Forms.Get<MenuItem>(main, "mnuStartup").Checked);
				// The choice is stored as 1 or 0 under the current user's key, and the shortcut
				// file is written or deleted to match.
				Assert.Equal(1, Registry.CurrentUser.OpenSubKey("SOFTWARE\\DalveNix").GetValue("Startup"));
				Assert.True(File.Exists(shortcut));
				Assert.True(LoadedCheck());

				Forms.Call(main, "mnuStartup_Click");
				Assert.False(Forms.Get<MenuItem>(main, "mnuStartup").Checked);
				Assert.Equal(0, Registry.CurrentUser.OpenSubKey("SOFTWARE\\DalveNix").GetValue("Startup"));
				Assert.False(File.Exists(shortcut));
				Assert.False(LoadedCheck());
			}
			finally
			{
				main.Dispose();
				Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\DalveNix", false);
				Environment.SetEnvironmentVariable("USERPROFILE", oldProfile);
				Directory.Delete(profile, true);
			}
		}

		/// <summary>
		/// Opens and disposes a second main window, whose Load must restore the menu check from the
		/// stored setting.
		/// </summary>
		static bool LoadedCheck()
		{
			frmProcesses main = Forms.Main();
			bool check = Forms.Get<MenuItem>(main, "mnuStartup").Checked;
			main.Dispose();
			return check;
		}
	}
}
