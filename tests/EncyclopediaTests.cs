using System;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace ALVORIA.Tests
{
	public class EncyclopediaTests
	{
		[Fact]
		public void HelpEncyclopediaListsTheDatabaseNames()
		{
			frmProcesses main = Forms.Main();
			try
			{
				Forms.Call(main, "mnuPedia_Click");
				Form pedia = Forms.Get<Form>(main, "frmPedia");
				ListBox list = Forms.Get<ListBox>(pedia, "lstProc");
				XmlDocument db = new XmlDocument();
				db.Load(Application.StartupPath + "/ProcessDB.xml");
				XmlNodeList names = db.GetElementsByTagName("Name");
				Assert.Equal(names.Count, list.Items.Count);
				for (int i = 0; i < names.Count; i++)
					Assert.Equal(names[i].InnerText, list.Items[i]);
				pedia.Dispose();
			}
			finally
			{
				main.Dispose();
			}
		}
	}
}
