using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ALVORIA.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void LoadListsRunningProcessesAndSaysReady()
		{
			Process sleep = Forms.Sleep("sleep");
			frmProcesses main = Forms.Main();
			try
			{
				ListViewItem row = Forms.Row(main, sleep);
				Assert.NotNull(row);
				Assert.Equal(sleep.ProcessName, row.Text);
				Assert.Equal("Ready", Forms.Get<StatusBar>(main, "statMain").Text);
			}
			finally
			{
				main.Dispose();
				Forms.End(sleep);
			}
		}

		[Fact]
		public void CloseBoxHidesAndExitCloses()
		{
			frmProcesses main = Forms.Main();
			try
			{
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
		public void SelectingAProcessWithRegexCharactersInItsNameShowsItsDetails()
		{
			Process proc = Forms.Sleep("notepad++");
			frmProcesses main = Forms.Main();
			try
			{
				ListViewItem row = Forms.Row(main, proc);
				Assert.Equal("notepad++", row.Text);
				row.Selected = true;
				Application.DoEvents();
				Assert.StartsWith("File Type: File", Forms.Get<Label>(main, "lblDesc").Text);
				Assert.Equal("Start time: " + proc.StartTime, Forms.Get<Label>(main, "lblStartTime").Text);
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

		static void AssertSortedAndInStep(frmProcesses main, ListView list, Process[] mine)
		{
			long previous = 0;
			foreach (ListViewItem row in list.Items)
			{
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
	}
}
