using System;
using System.Diagnostics;
using System.Windows.Forms;
using Xunit;

namespace ALVORIA.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void LoadListsRunningProcessesAndSaysReady()
		{
			Process sleep = Forms.Sleep();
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
				sleep.Kill();
			}
		}
	}
}
