/*
 * Browser for a process database read from ProcessDB.xml in the startup folder. On load, every
 * Name element fills the list. Selecting a name rescans the file from the start and uses the
 * matching entry's following elements to fill the description, the author link and four checkmark
 * or cross indicators. The selection handler also stores the ID, stripped name and author URL that
 * the two link handlers later open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using System.Resources;

namespace ALVORIA
{
	public class frmPedia : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lstProc;
		private System.Windows.Forms.Panel pnlInfo;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnUpdate;
		private System.Windows.Forms.RichTextBox rtbDesc;
		private System.Windows.Forms.Label lblMInfo;
		private System.Windows.Forms.Label lblDesc;
		private System.Windows.Forms.Label lblList;
		private System.Windows.Forms.Form frmUpdateDB;
		private System.Windows.Forms.LinkLabel lnkAuthor;
		private System.Windows.Forms.Label lblAuthor;
		private System.Windows.Forms.LinkLabel lnkMInfo;
		private String PName;
		private String PNameStrip;
		private int PID;
		private String Author;
		private String AuthorUrl;
		private System.Windows.Forms.PictureBox picThreat;
		private System.Windows.Forms.PictureBox picNetwork;
		private System.Windows.Forms.Label lblThreat;
		private System.Windows.Forms.Label lblNetwork;
		private System.Windows.Forms.PictureBox picInternet;
		private System.Windows.Forms.Label lblInternet;
		private System.Windows.Forms.PictureBox picSystem;
		private System.Windows.Forms.Label lblSystem;
		private System.ComponentModel.Container components = null;

		public frmPedia()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) components.Dispose();
			
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			ResourceManager resources = new System.Resources.ResourceManager(typeof(frmPedia));
			this.lstProc = new System.Windows.Forms.ListBox();
			this.rtbDesc = new System.Windows.Forms.RichTextBox();
			this.pnlInfo = new System.Windows.Forms.Panel();
			this.picThreat = new System.Windows.Forms.PictureBox();
			this.picNetwork = new System.Windows.Forms.PictureBox();
			this.lblThreat = new System.Windows.Forms.Label();
			this.lblNetwork = new System.Windows.Forms.Label();
			this.picInternet = new System.Windows.Forms.PictureBox();
			this.lblInternet = new System.Windows.Forms.Label();
			this.picSystem = new System.Windows.Forms.PictureBox();
			this.lblSystem = new System.Windows.Forms.Label();
			this.lnkAuthor = new System.Windows.Forms.LinkLabel();
			this.lblAuthor = new System.Windows.Forms.Label();
			this.lnkMInfo = new System.Windows.Forms.LinkLabel();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.lblDesc = new System.Windows.Forms.Label();
			this.lblMInfo = new System.Windows.Forms.Label();
			this.lblList = new System.Windows.Forms.Label();
			this.pnlInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// lstProc
			// 
			this.lstProc.Location = new System.Drawing.Point(392, 32);
			this.lstProc.Name = "lstProc";
			this.lstProc.Size = new System.Drawing.Size(176, 212);
			this.lstProc.TabIndex = 0;
			this.lstProc.SelectedIndexChanged += new System.EventHandler(this.lstProc_SelectedIndexChanged);
			// 
			// rtbDesc
			// 
			this.rtbDesc.Location = new System.Drawing.Point(8, 32);
			this.rtbDesc.Name = "rtbDesc";
			this.rtbDesc.ReadOnly = true;
			this.rtbDesc.Size = new System.Drawing.Size(368, 112);
			this.rtbDesc.TabIndex = 1;
			this.rtbDesc.Text = "";
			// 
			// pnlInfo
			// 
			this.pnlInfo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlInfo.BackgroundImage")));
			this.pnlInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlInfo.Controls.Add(this.picThreat);
			this.pnlInfo.Controls.Add(this.picNetwork);
			this.pnlInfo.Controls.Add(this.lblThreat);
			this.pnlInfo.Controls.Add(this.lblNetwork);
			this.pnlInfo.Controls.Add(this.picInternet);
			this.pnlInfo.Controls.Add(this.lblInternet);
			this.pnlInfo.Controls.Add(this.picSystem);
			this.pnlInfo.Controls.Add(this.lblSystem);
			this.pnlInfo.Controls.Add(this.lnkAuthor);
			this.pnlInfo.Controls.Add(this.lblAuthor);
			this.pnlInfo.Controls.Add(this.lnkMInfo);
			this.pnlInfo.Location = new System.Drawing.Point(8, 176);
			this.pnlInfo.Name = "pnlInfo";
			this.pnlInfo.Size = new System.Drawing.Size(368, 120);
			this.pnlInfo.TabIndex = 2;
			// 
			// picThreat
			// 
			this.picThreat.BackColor = System.Drawing.Color.Transparent;
			this.picThreat.Location = new System.Drawing.Point(16, 92);
			this.picThreat.Name = "picThreat";
			this.picThreat.Size = new System.Drawing.Size(8, 8);
			this.picThreat.TabIndex = 27;
			this.picThreat.TabStop = false;
			// 
			// picNetwork
			// 
			this.picNetwork.BackColor = System.Drawing.Color.Transparent;
			this.picNetwork.Location = new System.Drawing.Point(16, 68);
			this.picNetwork.Name = "picNetwork";
			this.picNetwork.Size = new System.Drawing.Size(8, 8);
			this.picNetwork.TabIndex = 26;
			this.picNetwork.TabStop = false;
			// 
			// lblThreat
			// 
			this.lblThreat.BackColor = System.Drawing.Color.Transparent;
			this.lblThreat.Location = new System.Drawing.Point(32, 84);
			this.lblThreat.Name = "lblThreat";
			this.lblThreat.TabIndex = 25;
			this.lblThreat.Text = "Security threat";
			this.lblThreat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNetwork
			// 
			this.lblNetwork.BackColor = System.Drawing.Color.Transparent;
			this.lblNetwork.Location = new System.Drawing.Point(32, 60);
			this.lblNetwork.Name = "lblNetwork";
			this.lblNetwork.TabIndex = 24;
			this.lblNetwork.Text = "Requires network";
			this.lblNetwork.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// picInternet
			// 
			this.picInternet.BackColor = System.Drawing.Color.Transparent;
			this.picInternet.Location = new System.Drawing.Point(16, 44);
			this.picInternet.Name = "picInternet";
			this.picInternet.Size = new System.Drawing.Size(8, 8);
			this.picInternet.TabIndex = 23;
			this.picInternet.TabStop = false;
			// 
			// lblInternet
			// 
			this.lblInternet.BackColor = System.Drawing.Color.Transparent;
			this.lblInternet.Location = new System.Drawing.Point(32, 36);
			this.lblInternet.Name = "lblInternet";
			this.lblInternet.Size = new System.Drawing.Size(100, 24);
			this.lblInternet.TabIndex = 22;
			this.lblInternet.Text = "Requires internet";
			this.lblInternet.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// picSystem
			// 
			this.picSystem.BackColor = System.Drawing.Color.Transparent;
			this.picSystem.Location = new System.Drawing.Point(16, 20);
			this.picSystem.Name = "picSystem";
			this.picSystem.Size = new System.Drawing.Size(8, 8);
			this.picSystem.TabIndex = 21;
			this.picSystem.TabStop = false;
			// 
			// lblSystem
			// 
			this.lblSystem.BackColor = System.Drawing.Color.Transparent;
			this.lblSystem.Location = new System.Drawing.Point(32, 12);
			this.lblSystem.Name = "lblSystem";
			this.lblSystem.Size = new System.Drawing.Size(100, 24);
			this.lblSystem.TabIndex = 20;
			this.lblSystem.Text = "System process";
			this.lblSystem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lnkAuthor
			// 
			this.lnkAuthor.BackColor = System.Drawing.Color.Transparent;
			this.lnkAuthor.Location = new System.Drawing.Point(195, 15);
			this.lnkAuthor.Name = "lnkAuthor";
			this.lnkAuthor.Size = new System.Drawing.Size(152, 16);
			this.lnkAuthor.TabIndex = 18;
			this.lnkAuthor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAuthor_LinkClicked);
			// 
			// lblAuthor
			// 
			this.lblAuthor.BackColor = System.Drawing.Color.Transparent;
			this.lblAuthor.Location = new System.Drawing.Point(155, 15);
			this.lblAuthor.Name = "lblAuthor";
			this.lblAuthor.Size = new System.Drawing.Size(48, 16);
			this.lblAuthor.TabIndex = 17;
			this.lblAuthor.Text = "Author:";
			// 
			// lnkMInfo
			// 
			this.lnkMInfo.BackColor = System.Drawing.Color.Transparent;
			this.lnkMInfo.Location = new System.Drawing.Point(155, 87);
			this.lnkMInfo.Name = "lnkMInfo";
			this.lnkMInfo.Size = new System.Drawing.Size(192, 16);
			this.lnkMInfo.TabIndex = 16;
			this.lnkMInfo.TabStop = true;
			this.lnkMInfo.Text = "More on this process...";
			this.lnkMInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkMInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMInfo_LinkClicked);
			// 
			// btnUpdate
			// 
			this.btnUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnUpdate.Location = new System.Drawing.Point(408, 272);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.TabIndex = 3;
			this.btnUpdate.Text = "Update";
			this.btnUpdate.Visible = false;
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// btnClose
			// 
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnClose.Location = new System.Drawing.Point(488, 272);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 4;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblDesc
			// 
			this.lblDesc.Location = new System.Drawing.Point(8, 8);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new System.Drawing.Size(112, 24);
			this.lblDesc.TabIndex = 0;
			this.lblDesc.Text = "Process description:";
			this.lblDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMInfo
			// 
			this.lblMInfo.Location = new System.Drawing.Point(8, 152);
			this.lblMInfo.Name = "lblMInfo";
			this.lblMInfo.TabIndex = 1;
			this.lblMInfo.Text = "More information:";
			this.lblMInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblList
			// 
			this.lblList.Location = new System.Drawing.Point(392, 8);
			this.lblList.Name = "lblList";
			this.lblList.Size = new System.Drawing.Size(80, 23);
			this.lblList.TabIndex = 5;
			this.lblList.Text = "Process list:";
			this.lblList.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// frmPedia
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(578, 310);
			this.Controls.Add(this.lblList);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnUpdate);
			this.Controls.Add(this.pnlInfo);
			this.Controls.Add(this.rtbDesc);
			this.Controls.Add(this.lstProc);
			this.Controls.Add(this.lblMInfo);
			this.Controls.Add(this.lblDesc);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "frmPedia";
			this.Text = "Process Encyclopedia";
			this.Load += new System.EventHandler(this.frmPedia_Load);
			this.pnlInfo.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnUpdate_Click(object sender, System.EventArgs e)
		{
			// The Update button is hidden by the designer. When shown, it opens UpdateDB modally
			// over this form and disposes it once closed.
			frmUpdateDB = new UpdateDB();
			frmUpdateDB.ShowDialog(this);
			frmUpdateDB.Dispose();
		}

		private void frmPedia_Load(object sender, System.EventArgs e)
		{
			XmlDocument doc = new XmlDocument();
			// Clearing the resolver stops loading from fetching external DTDs or entities.
			doc.XmlResolver = null;
			doc.Load(Application.StartupPath + "\\ProcessDB.xml");
			XmlNodeList NameNodes = doc.GetElementsByTagName("Name");
			for (int i = 0; i < NameNodes.Count; i++)
			{
				// Items are the raw inner XML of each Name, in document order. The selection
				// handler finds its entry by comparing against this same text.
				lstProc.Items.Add(NameNodes[i].InnerXml);
			}
		}

		private void lstProc_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (lstProc.SelectedItems.Count > 0)
			{
				XmlTextReader TXReader;
				TXReader = new XmlTextReader(Application.StartupPath + "\\ProcessDB.xml");
				TXReader.XmlResolver = null;
				while (TXReader.Read())
				{
					XmlNodeType NodeType = TXReader.NodeType;
					if ((NodeType == XmlNodeType.Element) && (TXReader.Name == "Name"))
						{
							PName = TXReader.ReadInnerXml();
							// There is no break after a match, so the scan runs to the end of the
							// file. If two entries share a name, the later one's values are the
							// ones left shown.
							if (PName == lstProc.SelectedItem.ToString())
							{
								PNameStrip = Globals.StripUrl(PName);
								// Each Read and ReadInnerXml pair takes the next element in a
								// fixed order: ID, description, author, then the system, network,
								// internet and threat flags. Entries must keep this order.
								TXReader.Read();
								PID = Convert.ToInt32(TXReader.ReadInnerXml());
								TXReader.Read();
								rtbDesc.Text = TXReader.ReadInnerXml();
								TXReader.Read();
								Author = TXReader.ReadInnerXml();
								// An empty author shows "Unknown" and points the link at the
								// site's home page instead of an author page.
								if (Author != "")
								{
									lnkAuthor.Text = Author;
									AuthorUrl = "http://www.dalvenix.com/Authors.aspx?Author=" + Author;
								}
								else
								{
									lnkAuthor.Text = "Unknown";
									AuthorUrl = "http://www.dalvenix.com";
								}
								TXReader.Read();
								// A flag of 0 shows Cross.gif and any other integer shows
								// Checkmark.gif. A non-numeric value makes Convert.ToInt32 throw.
								if (Convert.ToInt32(TXReader.ReadInnerXml()) == 0)
								{
									picSystem.Image = new Bitmap(this.GetType(), "Cross.gif");
								}
								else
								{
									picSystem.Image = new Bitmap(this.GetType(), "Checkmark.gif");
								}
								TXReader.Read();
								if (Convert.ToInt32(TXReader.ReadInnerXml()) == 0)
								{
									picNetwork.Image = new Bitmap(this.GetType(), "Cross.gif");
								}
								else
								{
									picNetwork.Image = new Bitmap(this.GetType(), "Checkmark.gif");
								}
								TXReader.Read();
								if (Convert.ToInt32(TXReader.ReadInnerXml()) == 0)
								{
									picInternet.Image = new Bitmap(this.GetType(), "Cross.gif");
								}
								else
								{
									picInternet.Image = new Bitmap(this.GetType(), "Checkmark.gif");
								}
								TXReader.Read();
								if (Convert.ToInt32(TXReader.ReadInnerXml()) == 0)
								{
									picThreat.Image = new Bitmap(this.GetType(), "Cross.gif");
								}
								else
								{
									picThreat.Image = new Bitmap(this.GetType(), "Checkmark.gif");
								}
							}
						}
				}
				TXReader.Close();
			}
		}

		private void lnkMInfo_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Builds the page name from the last selected ID and stripped name; for example, ID 12
			// gives a page starting "p12_".
			Process.Start("http://www.dalvenix.com/p" + PID + "_" + PNameStrip + ".htm");
		}

		private void lnkAuthor_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(AuthorUrl);
		}
	}
}
