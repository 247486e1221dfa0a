/*
 * Tests three dialogs opened from the main window's menu: the encyclopedia, the open-process
 * dialog and About. Each test shows a main window with Forms.Main and reaches controls and
 * handlers by reflection. It disposes that window in finally, so a failed assertion leaves no
 * window open.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace ALVORIA.Tests
{
	public class DialogTests
	{
		[Fact]
		public void EncyclopediaListsTheDatabaseAndShowsTheSelectedEntry()
		{
			frmProcesses main = Forms.Main();
			try
			{
				Forms.Call(main, "mnuPedia_Click");
				// Call returns before the next line runs, so the encyclopedia is modeless. The
				// test reaches it through the main window's frmPedia field.
				Form pedia = Forms.Get<Form>(main, "frmPedia");
				ListBox list = Forms.Get<ListBox>(pedia, "lstProc");
				XmlDocument db = new XmlDocument();
				db.Load(Application.StartupPath + "/ProcessDB.xml");
				XmlNodeList names = db.GetElementsByTagName("Name");
				// The list must hold one entry for each Name element of ProcessDB.xml, in document
				// order.
				Assert.Equal(names.Count, list.Items.Count);
				for (int i = 0; i < names.Count; i++)
					Assert.Equal(names[i].InnerText, list.Items[i]);

				// The description, author and flag pictures must follow each selection at once.
				// Checked reads one pixel to tell a check from a cross.
				list.SelectedItem = "msblast.exe";
				Assert.StartsWith("The Blaster worm", Forms.Get<RichTextBox>(pedia, "rtbDesc").Text);
				Assert.Equal("Unknown", Forms.Get<LinkLabel>(pedia, "lnkAuthor").Text);
				Assert.False(Forms.Checked(Forms.Get<PictureBox>(pedia, "picSystem")));
				Assert.True(Forms.Checked(Forms.Get<PictureBox>(pedia, "picNetwork")));
				Assert.True(Forms.Checked(Forms.Get<PictureBox>(pedia, "picInternet")));
				Assert.True(Forms.Checked(Forms.Get<PictureBox>(pedia, "picThreat")));
				list.SelectedItem = "explorer.exe";
				Assert.Equal("Microsoft Corporation", Forms.Get<LinkLabel>(pedia, "lnkAuthor").Text);
				Assert.True(Forms.Checked(Forms.Get<PictureBox>(pedia, "picSystem")));
				Assert.False(Forms.Checked(Forms.Get<PictureBox>(pedia, "picThreat")));

				Forms.Call(pedia, "btnClose_Click");
				Assert.True(pedia.IsDisposed);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void OpenProcessStartsAnExistingFileAndRefusesAMissingOne()
		{
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string script = Path.Combine(dir, "open-test.sh");
			string marker = Path.Combine(dir, "started");
			// The script only touches a marker file, so the test can see from outside that it
			// started.
			File.WriteAllText(script, "#!/bin/sh\ntouch '" + marker + "'\n");
			Process.Start("chmod", "+x " + script).WaitForExit();
			frmProcesses main = Forms.Main();
			try
			{
				using (MessageBoxes boxes = new MessageBoxes())
				{
					// An empty path and a missing file must each raise a File not found box and
					// keep the dialog open. The real script starts, yet the dialog still stays up,
					// so Cancel closes it.
					bool closed = Forms.Dialog(() => Forms.Call(main, "mnuOpen_Click"), dialog =>
					{
						TextBox path = Forms.Get<TextBox>(dialog, "txtPath");
						path.Text = "";
						Forms.Call(dialog, "btnOk_Click");
						path.Text = Path.Combine(dir, "missing");
						Forms.Call(dialog, "btnOk_Click");
						path.Text = script;
						Forms.Call(dialog, "btnOk_Click");
						Assert.True(dialog.Visible);
						Forms.Call(dialog, "btnCancel_Click");
					});
					Assert.True(closed);
					Assert.Equal(new[] { "File not found", "File not found" }, boxes.Captions);
				}
				// The script runs apart from the test, so the marker is given up to five seconds
				// to appear.
				Assert.True(SpinWait.SpinUntil(() => File.Exists(marker), 5000));
			}
			finally
			{
				main.Dispose();
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void AboutOpensAndOkClosesIt()
		{
			frmProcesses main = Forms.Main();
			try
			{
				Form shown = null;
				// closed is true only if OK hid About before the helper's fallback Close ran.
				bool closed = Forms.Dialog(() => Forms.Call(main, "mnuAbout_Click"), dialog =>
				{
					shown = dialog;
					Forms.Call(dialog, "btnOk_Click");
				});
				Assert.IsType<About>(shown);
				Assert.True(closed);
			}
			finally
			{
				main.Dispose();
			}
		}
	}
}
