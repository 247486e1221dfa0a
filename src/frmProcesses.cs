/*
 * Lists the running processes, other than System and Idle, in a detailed list view with path,
 * priority, thread count, CPU time and memory, and lets the user end them, change their priority,
 * open their folder or search the web for their name. The static ProcList array is kept in step
 * with the rows: LoadProc, RefreshProc and every column sort end in SortProcList, and the handlers
 * index ProcList by row index. Picking one row fills the lower panel from ProcessDB.xml or the
 * file's version data. Closing or minimizing hides the form to the tray until an exit command or a
 * session end sets EndSessionPending.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using Microsoft.Win32;
using IWshRuntimeLibrary;

namespace ALVORIA
{
	public class frmProcesses : System.Windows.Forms.Form
	{
        /// <summary>
        /// Message id Windows sends to ask whether the session may end; WndProc watches for it so
        /// the close that follows is not turned into a hide.
        /// </summary>
        private const int WM_QUERYENDSESSION = 0x0011;
		/// <summary>
		/// Process objects in the same order as the list rows, so ProcList[n] backs row n; it is
		/// first filled from Process.GetProcesses and then rebuilt by SortProcList from each row's
		/// Tag.
		/// </summary>
		protected static Process[] ProcList;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuOptions;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ListView lstProcesses;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colPath;
		private System.Windows.Forms.ToolBar tlbStandard;
		private System.Windows.Forms.ToolBarButton btnStop;
		private System.Windows.Forms.ImageList imgLstToolbar;
		private System.Windows.Forms.ColumnHeader colPriority;
		private System.Windows.Forms.ColumnHeader colThreads;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ColumnHeader colProc;
		private System.Windows.Forms.ColumnHeader colMem;
		/// <summary>
		/// Holds the seven column texts of the row being built; its order must match the column
		/// headers added in InitializeComponent: name, path, priority, threads, CPU time, memory,
		/// peak memory.
		/// </summary>
		private string[] ProcessInfo;
		private string CpuTime;
		private System.Windows.Forms.ColumnHeader colPeakMem;
		/// <summary>
		/// Memory figures in kilobytes, taken from byte counts divided by 1024 with the remainder
		/// dropped.
		/// </summary>
		private int MemoryUsage;
		private System.Windows.Forms.StatusBar statMain;
		private System.Windows.Forms.ToolBarButton btnRefresh;
		private int PeakMemory;
		/// <summary>
		/// Count of rows added in the current load or refresh, tested against ProcStep to advance
		/// the progress bar.
		/// </summary>
		private int i;
		private string Priority;
		private System.Windows.Forms.ContextMenu conList;
		private System.Windows.Forms.MenuItem mnuExit;
		private string ProcPath;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem mnuEndProc;
		private System.Windows.Forms.MenuItem mnuPriority;
		private System.Windows.Forms.MenuItem mnuRealtime;
		private System.Windows.Forms.MenuItem mnuHigh;
		private System.Windows.Forms.MenuItem mnuNormal;
		private System.Windows.Forms.MenuItem mnuBelow;
		private System.Windows.Forms.MenuItem mnuAbove;
		private System.Windows.Forms.MenuItem mnuIdle;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem mnuRefresh;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.Form About;
		private System.Windows.Forms.Form frmOpen;
		private System.Windows.Forms.Form frmUpdate;
		private System.Windows.Forms.Form UpdateDB;
		private System.Windows.Forms.Form frmPedia;
		private frmSplash SplashScreen;
		private System.Windows.Forms.MenuItem mnuOpen;
		private System.Windows.Forms.Label lblDesc;
		private System.Windows.Forms.Label lblStartTime;
		private System.Windows.Forms.Label lblState;
		private System.Windows.Forms.LinkLabel lnkMInfo;
		private System.Windows.Forms.Panel pnlInfo;
		private System.Windows.Forms.MenuItem mnuPedia;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.LinkLabel lnkAuthor;
		private System.Windows.Forms.Label lblAuthor;
		/// <summary>
		/// Number of processes per progress step: the process count divided by 7, so 50 processes
		/// give a step every 7 rows.
		/// </summary>
		private int ProcStep;
		private string PName;
		private string PNameStrip;
		private int PID;
		private string Author;
		private string AuthorUrl;
		private string ProcessUrl;
		private System.Windows.Forms.MenuItem mnuGoogle;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.LinkLabel lnkSuggest;
		private System.Windows.Forms.LinkLabel lnkComment;
		private System.Windows.Forms.MenuItem mnuFolder;
		private Boolean ProcDocumented;
		private string MainWindowTitle;
		private System.Windows.Forms.ImageList imgIcon;
		private System.Windows.Forms.NotifyIcon icoMain;
		private System.Windows.Forms.ContextMenu conTray;
		private System.Windows.Forms.MenuItem menuItem18;
		private System.Windows.Forms.MenuItem mnuShow;
		private System.Windows.Forms.MenuItem mnuTrayExit;
		private System.Windows.Forms.MenuItem mnuTray;
		private System.Windows.Forms.OpenFileDialog openProc;
		private System.Windows.Forms.Label lblSystem;
		private System.Windows.Forms.PictureBox picSystem;
		private System.Windows.Forms.Label lblInternet;
		private System.Windows.Forms.PictureBox picInternet;
		private System.Windows.Forms.Label lblNetwork;
		private System.Windows.Forms.Label lblThreat;
		private System.Windows.Forms.PictureBox picNetwork;
		private System.Windows.Forms.PictureBox picThreat;
		private System.Windows.Forms.MenuItem mnuStartup;
		private System.Windows.Forms.MenuItem menuItem3;
		private bool RunsAtStartup;
		private WshShellClass WshShell;
		/// <summary>
		/// Index of the last selected row that CloseProc reached, used to pick the row to select
		/// after the list is rebuilt.
		/// </summary>
		private int LastSelectedIndex;
		private SystemHotkey.SystemHotkey systemHotkey1;
		/// <summary>
		/// Set by both Exit menus and by WM_QUERYENDSESSION; once true, OnClosing lets the form
		/// close instead of hiding it.
		/// </summary>
		private bool EndSessionPending;
		
		public frmProcesses()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			pnlInfo.Paint += new PaintEventHandler(pnlInfo_Paint);
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed parts are released only on an explicit Dispose; disposing the tray icon
			// removes it from the notification area.
			if( disposing )
			{
				icoMain.Dispose();
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmProcesses));
			this.systemHotkey1 = new SystemHotkey.SystemHotkey(this.components);
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuOpen = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuOptions = new System.Windows.Forms.MenuItem();
			this.mnuTray = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.mnuStartup = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.mnuRefresh = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuPedia = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.statMain = new System.Windows.Forms.StatusBar();
			this.tlbStandard = new System.Windows.Forms.ToolBar();
			this.btnStop = new System.Windows.Forms.ToolBarButton();
			this.btnRefresh = new System.Windows.Forms.ToolBarButton();
			this.imgLstToolbar = new System.Windows.Forms.ImageList(this.components);
			this.lstProcesses = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colPath = new System.Windows.Forms.ColumnHeader();
			this.colPriority = new System.Windows.Forms.ColumnHeader();
			this.colThreads = new System.Windows.Forms.ColumnHeader();
			this.colProc = new System.Windows.Forms.ColumnHeader();
			this.colMem = new System.Windows.Forms.ColumnHeader();
			this.colPeakMem = new System.Windows.Forms.ColumnHeader();
			this.conList = new System.Windows.Forms.ContextMenu();
			this.mnuEndProc = new System.Windows.Forms.MenuItem();
			this.mnuPriority = new System.Windows.Forms.MenuItem();
			this.mnuRealtime = new System.Windows.Forms.MenuItem();
			this.mnuHigh = new System.Windows.Forms.MenuItem();
			this.mnuAbove = new System.Windows.Forms.MenuItem();
			this.mnuNormal = new System.Windows.Forms.MenuItem();
			this.mnuBelow = new System.Windows.Forms.MenuItem();
			this.mnuIdle = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.mnuFolder = new System.Windows.Forms.MenuItem();
			this.mnuGoogle = new System.Windows.Forms.MenuItem();
			this.pnlInfo = new System.Windows.Forms.Panel();
			this.picThreat = new System.Windows.Forms.PictureBox();
			this.picNetwork = new System.Windows.Forms.PictureBox();
			this.lblThreat = new System.Windows.Forms.Label();
			this.lblNetwork = new System.Windows.Forms.Label();
			this.picInternet = new System.Windows.Forms.PictureBox();
			this.lblInternet = new System.Windows.Forms.Label();
			this.picSystem = new System.Windows.Forms.PictureBox();
			this.lblSystem = new System.Windows.Forms.Label();
			this.lnkComment = new System.Windows.Forms.LinkLabel();
			this.lnkSuggest = new System.Windows.Forms.LinkLabel();
			this.lnkAuthor = new System.Windows.Forms.LinkLabel();
			this.lblAuthor = new System.Windows.Forms.Label();
			this.lnkMInfo = new System.Windows.Forms.LinkLabel();
			this.lblState = new System.Windows.Forms.Label();
			this.lblStartTime = new System.Windows.Forms.Label();
			this.lblDesc = new System.Windows.Forms.Label();
			this.imgIcon = new System.Windows.Forms.ImageList(this.components);
			this.icoMain = new System.Windows.Forms.NotifyIcon(this.components);
			this.conTray = new System.Windows.Forms.ContextMenu();
			this.mnuShow = new System.Windows.Forms.MenuItem();
			this.menuItem18 = new System.Windows.Forms.MenuItem();
			this.mnuTrayExit = new System.Windows.Forms.MenuItem();
			this.openProc = new System.Windows.Forms.OpenFileDialog();
			this.pnlInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// systemHotkey1
			// 
			this.systemHotkey1.Shortcut = System.Windows.Forms.Shortcut.AltF5;
			this.systemHotkey1.Pressed += new System.EventHandler(this.systemHotkey1_Pressed);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuFile,
																					  this.mnuOptions,
																					  this.menuItem7,
																					  this.mnuHelp,
																					  this.menuItem3});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuOpen,
																					this.menuItem16,
																					this.mnuExit});
			this.mnuFile.Text = "File";
			// 
			// mnuOpen
			// 
			this.mnuOpen.Index = 0;
			this.mnuOpen.Text = "Open Process";
			this.mnuOpen.Click += new System.EventHandler(this.mnuOpen_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 1;
			this.menuItem16.Text = "-";
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 2;
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuOptions
			// 
			this.mnuOptions.Index = 1;
			this.mnuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuTray,
																					   this.menuItem6,
																					   this.mnuStartup});
			this.mnuOptions.Text = "Options";
			// 
			// mnuTray
			// 
			this.mnuTray.Index = 0;
			this.mnuTray.Text = "Minimize to tray";
			this.mnuTray.Click += new System.EventHandler(this.mnuTray_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.Text = "-";
			// 
			// mnuStartup
			// 
			this.mnuStartup.Index = 2;
			this.mnuStartup.Text = "Run at startup";
			this.mnuStartup.Click += new System.EventHandler(this.mnuStartup_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 2;
			this.menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuRefresh});
			this.menuItem7.Text = "View";
			// 
			// mnuRefresh
			// 
			this.mnuRefresh.Index = 0;
			this.mnuRefresh.Text = "Refresh";
			this.mnuRefresh.Click += new System.EventHandler(this.mnuRefresh_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 3;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuPedia,
																					this.menuItem4,
																					this.mnuAbout});
			this.mnuHelp.Text = "Help";
			// 
			// mnuPedia
			// 
			this.mnuPedia.Index = 0;
			this.mnuPedia.Text = "Encyclopedia";
			this.mnuPedia.Click += new System.EventHandler(this.mnuPedia_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 1;
			this.menuItem4.Text = "-";
			// 
			// mnuAbout
			// 
			this.mnuAbout.Index = 2;
			this.mnuAbout.Text = "About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 4;
			this.menuItem3.Text = "";
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Process";
			this.columnHeader1.Width = 120;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Process";
			// 
			// statMain
			// 
			this.statMain.Location = new System.Drawing.Point(0, 441);
			this.statMain.Name = "statMain";
			this.statMain.Size = new System.Drawing.Size(792, 22);
			this.statMain.TabIndex = 1;
			// 
			// tlbStandard
			// 
			this.tlbStandard.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tlbStandard.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.btnStop,
																						   this.btnRefresh});
			this.tlbStandard.DropDownArrows = true;
			this.tlbStandard.ImageList = this.imgLstToolbar;
			this.tlbStandard.Location = new System.Drawing.Point(0, 0);
			this.tlbStandard.Name = "tlbStandard";
			this.tlbStandard.ShowToolTips = true;
			this.tlbStandard.Size = new System.Drawing.Size(792, 28);
			this.tlbStandard.TabIndex = 2;
			this.tlbStandard.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.tlbStandard.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbStandard_ButtonClick);
			// 
			// btnStop
			// 
			this.btnStop.ImageIndex = 0;
			this.btnStop.Text = "Stop";
			this.btnStop.ToolTipText = "End process";
			// 
			// btnRefresh
			// 
			this.btnRefresh.ImageIndex = 1;
			this.btnRefresh.Text = "Refresh";
			this.btnRefresh.ToolTipText = "Refresh";
			// 
			// imgLstToolbar
			// 
			this.imgLstToolbar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imgLstToolbar.ImageSize = new System.Drawing.Size(16, 16);
			this.imgLstToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLstToolbar.ImageStream")));
			this.imgLstToolbar.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lstProcesses
			// 
			this.lstProcesses.AllowColumnReorder = true;
			this.lstProcesses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.colName,
																						   this.colPath,
																						   this.colPriority,
																						   this.colThreads,
																						   this.colProc,
																						   this.colMem,
																						   this.colPeakMem});
			this.lstProcesses.ContextMenu = this.conList;
			this.lstProcesses.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstProcesses.FullRowSelect = true;
			this.lstProcesses.Location = new System.Drawing.Point(0, 28);
			this.lstProcesses.Name = "lstProcesses";
			this.lstProcesses.Size = new System.Drawing.Size(792, 263);
			this.lstProcesses.TabIndex = 3;
			this.lstProcesses.View = System.Windows.Forms.View.Details;
			this.lstProcesses.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstProcesses_KeyDown);
			this.lstProcesses.SelectedIndexChanged += new System.EventHandler(this.lstProcesses_SelectedIndexChanged);
			this.lstProcesses.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstProcesses_ColumnClick);
			// 
			// colName
			// 
			this.colName.Text = "Name";
			this.colName.Width = 120;
			// 
			// colPath
			// 
			this.colPath.Text = "Path";
			this.colPath.Width = 301;
			// 
			// colPriority
			// 
			this.colPriority.Text = "Priority";
			// 
			// colThreads
			// 
			this.colThreads.Text = "Threads";
			this.colThreads.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// colProc
			// 
			this.colProc.Text = "CPU Time";
			this.colProc.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colProc.Width = 80;
			// 
			// colMem
			// 
			this.colMem.Text = "Memory";
			this.colMem.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// colPeakMem
			// 
			this.colPeakMem.Text = "Peak Memory";
			this.colPeakMem.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colPeakMem.Width = 80;
			// 
			// conList
			// 
			this.conList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuEndProc,
																					this.mnuPriority,
																					this.menuItem10,
																					this.mnuFolder,
																					this.mnuGoogle});
			// 
			// mnuEndProc
			// 
			this.mnuEndProc.Index = 0;
			this.mnuEndProc.Text = "End Process";
			this.mnuEndProc.Click += new System.EventHandler(this.mnuEndProc_Click);
			// 
			// mnuPriority
			// 
			this.mnuPriority.Index = 1;
			this.mnuPriority.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.mnuRealtime,
																						this.mnuHigh,
																						this.mnuAbove,
																						this.mnuNormal,
																						this.mnuBelow,
																						this.mnuIdle});
			this.mnuPriority.Text = "Set Priority";
			// 
			// mnuRealtime
			// 
			this.mnuRealtime.Index = 0;
			this.mnuRealtime.RadioCheck = true;
			this.mnuRealtime.Text = "RealTime";
			this.mnuRealtime.Click += new System.EventHandler(this.mnuRealtime_Click);
			// 
			// mnuHigh
			// 
			this.mnuHigh.Index = 1;
			this.mnuHigh.RadioCheck = true;
			this.mnuHigh.Text = "High";
			this.mnuHigh.Click += new System.EventHandler(this.mnuHigh_Click);
			// 
			// mnuAbove
			// 
			this.mnuAbove.Index = 2;
			this.mnuAbove.RadioCheck = true;
			this.mnuAbove.Text = "AboveNormal";
			this.mnuAbove.Click += new System.EventHandler(this.mnuAbove_Click);
			// 
			// mnuNormal
			// 
			this.mnuNormal.DefaultItem = true;
			this.mnuNormal.Index = 3;
			this.mnuNormal.RadioCheck = true;
			this.mnuNormal.Text = "Normal";
			this.mnuNormal.Click += new System.EventHandler(this.mnuNormal_Click);
			// 
			// mnuBelow
			// 
			this.mnuBelow.Index = 4;
			this.mnuBelow.RadioCheck = true;
			this.mnuBelow.Text = "BelowNormal";
			this.mnuBelow.Click += new System.EventHandler(this.mnuBelow_Click);
			// 
			// mnuIdle
			// 
			this.mnuIdle.Index = 5;
			this.mnuIdle.RadioCheck = true;
			this.mnuIdle.ShowShortcut = false;
			this.mnuIdle.Text = "Low";
			this.mnuIdle.Click += new System.EventHandler(this.mnuIdle_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 2;
			this.menuItem10.Text = "-";
			// 
			// mnuFolder
			// 
			this.mnuFolder.Index = 3;
			this.mnuFolder.Text = "View this folder";
			this.mnuFolder.Click += new System.EventHandler(this.mnuFolder_Click);
			// 
			// mnuGoogle
			// 
			this.mnuGoogle.Index = 4;
			this.mnuGoogle.Text = "Google it";
			this.mnuGoogle.Click += new System.EventHandler(this.mnuGoogle_Click);
			// 
			// pnlInfo
			// 
			this.pnlInfo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlInfo.BackgroundImage")));
			this.pnlInfo.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.picThreat,
																				  this.picNetwork,
																				  this.lblThreat,
																				  this.lblNetwork,
																				  this.picInternet,
																				  this.lblInternet,
																				  this.picSystem,
																				  this.lblSystem,
																				  this.lnkComment,
																				  this.lnkSuggest,
																				  this.lnkAuthor,
																				  this.lblAuthor,
																				  this.lnkMInfo,
																				  this.lblState,
																				  this.lblStartTime,
																				  this.lblDesc});
			this.pnlInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlInfo.Location = new System.Drawing.Point(0, 291);
			this.pnlInfo.Name = "pnlInfo";
			this.pnlInfo.Size = new System.Drawing.Size(792, 150);
			this.pnlInfo.TabIndex = 4;
			this.pnlInfo.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlInfo_Paint);
			// 
			// picThreat
			// 
			this.picThreat.BackColor = System.Drawing.Color.Transparent;
			this.picThreat.Location = new System.Drawing.Point(442, 96);
			this.picThreat.Name = "picThreat";
			this.picThreat.Size = new System.Drawing.Size(8, 8);
			this.picThreat.TabIndex = 19;
			this.picThreat.TabStop = false;
			// 
			// picNetwork
			// 
			this.picNetwork.BackColor = System.Drawing.Color.Transparent;
			this.picNetwork.Location = new System.Drawing.Point(442, 72);
			this.picNetwork.Name = "picNetwork";
			this.picNetwork.Size = new System.Drawing.Size(8, 8);
			this.picNetwork.TabIndex = 18;
			this.picNetwork.TabStop = false;
			// 
			// lblThreat
			// 
			this.lblThreat.BackColor = System.Drawing.Color.Transparent;
			this.lblThreat.Location = new System.Drawing.Point(456, 88);
			this.lblThreat.Name = "lblThreat";
			this.lblThreat.TabIndex = 17;
			this.lblThreat.Text = "Security threat";
			this.lblThreat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNetwork
			// 
			this.lblNetwork.BackColor = System.Drawing.Color.Transparent;
			this.lblNetwork.Location = new System.Drawing.Point(456, 64);
			this.lblNetwork.Name = "lblNetwork";
			this.lblNetwork.TabIndex = 16;
			this.lblNetwork.Text = "Requires network";
			this.lblNetwork.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// picInternet
			// 
			this.picInternet.BackColor = System.Drawing.Color.Transparent;
			this.picInternet.Location = new System.Drawing.Point(442, 48);
			this.picInternet.Name = "picInternet";
			this.picInternet.Size = new System.Drawing.Size(8, 8);
			this.picInternet.TabIndex = 15;
			this.picInternet.TabStop = false;
			// 
			// lblInternet
			// 
			this.lblInternet.BackColor = System.Drawing.Color.Transparent;
			this.lblInternet.Location = new System.Drawing.Point(456, 40);
			this.lblInternet.Name = "lblInternet";
			this.lblInternet.Size = new System.Drawing.Size(100, 24);
			this.lblInternet.TabIndex = 14;
			this.lblInternet.Text = "Requires internet";
			this.lblInternet.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// picSystem
			// 
			this.picSystem.BackColor = System.Drawing.Color.Transparent;
			this.picSystem.Location = new System.Drawing.Point(442, 24);
			this.picSystem.Name = "picSystem";
			this.picSystem.Size = new System.Drawing.Size(8, 8);
			this.picSystem.TabIndex = 13;
			this.picSystem.TabStop = false;
			// 
			// lblSystem
			// 
			this.lblSystem.BackColor = System.Drawing.Color.Transparent;
			this.lblSystem.Location = new System.Drawing.Point(456, 16);
			this.lblSystem.Name = "lblSystem";
			this.lblSystem.Size = new System.Drawing.Size(100, 24);
			this.lblSystem.TabIndex = 12;
			this.lblSystem.Text = "System process";
			this.lblSystem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lnkComment
			// 
			this.lnkComment.BackColor = System.Drawing.Color.Transparent;
			this.lnkComment.Location = new System.Drawing.Point(232, 128);
			this.lnkComment.Name = "lnkComment";
			this.lnkComment.Size = new System.Drawing.Size(80, 16);
			this.lnkComment.TabIndex = 11;
			this.lnkComment.TabStop = true;
			this.lnkComment.Text = "Add comment";
			this.lnkComment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkComment.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkComment_LinkClicked);
			// 
			// lnkSuggest
			// 
			this.lnkSuggest.BackColor = System.Drawing.Color.Transparent;
			this.lnkSuggest.Location = new System.Drawing.Point(120, 128);
			this.lnkSuggest.Name = "lnkSuggest";
			this.lnkSuggest.Size = new System.Drawing.Size(100, 16);
			this.lnkSuggest.TabIndex = 10;
			this.lnkSuggest.TabStop = true;
			this.lnkSuggest.Text = "Suggest process";
			this.lnkSuggest.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkSuggest.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSuggest_LinkClicked);
			// 
			// lnkAuthor
			// 
			this.lnkAuthor.BackColor = System.Drawing.Color.Transparent;
			this.lnkAuthor.Location = new System.Drawing.Point(600, 22);
			this.lnkAuthor.Name = "lnkAuthor";
			this.lnkAuthor.Size = new System.Drawing.Size(152, 16);
			this.lnkAuthor.TabIndex = 9;
			this.lnkAuthor.TabStop = true;
			this.lnkAuthor.Text = "Microsoft Corporation";
			this.lnkAuthor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAuthor_LinkClicked);
			// 
			// lblAuthor
			// 
			this.lblAuthor.BackColor = System.Drawing.Color.Transparent;
			this.lblAuthor.Location = new System.Drawing.Point(560, 22);
			this.lblAuthor.Name = "lblAuthor";
			this.lblAuthor.Size = new System.Drawing.Size(48, 16);
			this.lblAuthor.TabIndex = 8;
			this.lblAuthor.Text = "Author:";
			// 
			// lnkMInfo
			// 
			this.lnkMInfo.BackColor = System.Drawing.Color.Transparent;
			this.lnkMInfo.Location = new System.Drawing.Point(8, 128);
			this.lnkMInfo.Name = "lnkMInfo";
			this.lnkMInfo.Size = new System.Drawing.Size(104, 16);
			this.lnkMInfo.TabIndex = 7;
			this.lnkMInfo.TabStop = true;
			this.lnkMInfo.Text = "More information";
			this.lnkMInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkMInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMInfo_LinkClicked);
			// 
			// lblState
			// 
			this.lblState.BackColor = System.Drawing.Color.Transparent;
			this.lblState.Location = new System.Drawing.Point(560, 70);
			this.lblState.Name = "lblState";
			this.lblState.Size = new System.Drawing.Size(192, 16);
			this.lblState.TabIndex = 5;
			this.lblState.Text = "State:";
			// 
			// lblStartTime
			// 
			this.lblStartTime.BackColor = System.Drawing.Color.Transparent;
			this.lblStartTime.Location = new System.Drawing.Point(560, 46);
			this.lblStartTime.Name = "lblStartTime";
			this.lblStartTime.Size = new System.Drawing.Size(192, 16);
			this.lblStartTime.TabIndex = 4;
			this.lblStartTime.Text = "Start time: ";
			// 
			// lblDesc
			// 
			this.lblDesc.BackColor = System.Drawing.Color.Transparent;
			this.lblDesc.Location = new System.Drawing.Point(8, 8);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new System.Drawing.Size(432, 120);
			this.lblDesc.TabIndex = 0;
			// 
			// imgIcon
			// 
			this.imgIcon.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imgIcon.ImageSize = new System.Drawing.Size(32, 32);
			this.imgIcon.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// icoMain
			// 
			this.icoMain.ContextMenu = this.conTray;
			this.icoMain.Icon = ((System.Drawing.Icon)(resources.GetObject("icoMain.Icon")));
			this.icoMain.Text = "DalveNix Task Manager";
			this.icoMain.Visible = true;
			this.icoMain.DoubleClick += new System.EventHandler(this.icoMain_DoubleClick);
			// 
			// conTray
			// 
			this.conTray.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuShow,
																					this.menuItem18,
																					this.mnuTrayExit});
			// 
			// mnuShow
			// 
			this.mnuShow.Index = 0;
			this.mnuShow.Text = "Show DalveNix Task Manager";
			this.mnuShow.Click += new System.EventHandler(this.mnuShow_Click);
			// 
			// menuItem18
			// 
			this.menuItem18.Index = 1;
			this.menuItem18.Text = "-";
			// 
			// mnuTrayExit
			// 
			this.mnuTrayExit.Index = 2;
			this.mnuTrayExit.Text = "Exit";
			this.mnuTrayExit.Click += new System.EventHandler(this.mnuTrayExit_Click);
			// 
			// frmProcesses
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 463);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lstProcesses,
																		  this.pnlInfo,
																		  this.tlbStandard,
																		  this.statMain});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(770, 400);
			this.Name = "frmProcesses";
			this.Text = "DalveNix Task Manager";
			this.Resize += new System.EventHandler(this.frmProcesses_Resize);
			this.Load += new System.EventHandler(this.frmProcesses_Load);
			this.pnlInfo.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop on the main form; the STAThread attribute gives the thread the
			// single-threaded apartment that the COM shortcut object in mnuStartup_Click and the
			// common dialogs need.
			Application.Run(new frmProcesses());
		}

		/// <summary>
		/// Fires on the Alt+F5 shortcut set in InitializeComponent, bringing the window back even
		/// when it is hidden to the tray.
		/// </summary>
		private void systemHotkey1_Pressed(object sender, System.EventArgs e)
		{
			this.Show();
			// Show only makes the form visible; setting Normal also restores it if it was
			// minimized.
			this.WindowState = FormWindowState.Normal;
		}

		private void frmProcesses_Load(object sender, System.EventArgs e)
		{
			// The splash form must exist before LoadProc, which writes its status label and
			// progress bar while filling the list.
			SplashScreen = new frmSplash();
			SplashScreen.Show();
			LoadProc();
			SplashScreen.Close();
			// The startup option is read from the current user's registry key: a value of "0"
			// leaves it off, any other value turns it on, and a missing key leaves the menu
			// unchecked.
			RegistryKey DalveNix = Registry.CurrentUser.OpenSubKey("SOFTWARE\\DalveNix");
			if(DalveNix != null)
			{
				if(DalveNix.GetValue("Startup").ToString() == "0")
				{
					RunsAtStartup = false;
					mnuStartup.Checked = false;
				}
				else
				{
					RunsAtStartup = true;
					mnuStartup.Checked = true;
				}
				DalveNix.Close();
			}
		}
		
		/// <summary>
		/// Replaces the single image in imgIcon with the shell icon of the given file and
		/// invalidates the panel, whose Paint handler draws image 0.
		/// </summary>
		private void GetIcon(String FileName)
		{
			imgIcon.Images.Clear();
			FileIcon ProcIcon = new FileIcon(FileName);
			imgIcon.Images.Add(ProcIcon.ShellIcon);
			pnlInfo.Invalidate();
		}
		
		/// <summary>
		/// Fills the list once at startup while the splash screen shows progress; the bar takes one
		/// step before the snapshot, one every ProcStep rows and one at the end.
		/// </summary>
		private void LoadProc()
		{
			//First, avoid loading "Idle" and "System" processes due to insufficient security levels
			SplashScreen.lblLoadStatus.Text = "Loading process list...";
			SplashScreen.lblLoadStatus.Refresh();
			SplashScreen.prgLoad.PerformStep();
			// This array still includes System and Idle, so its indexes do not match the rows
			// until SortProcList rebuilds it below.
			ProcList = Process.GetProcesses();
			//Get progressbar step
			ProcStep = ProcList.Length / 7;
			//Run in a loop, going through all processes
			i = 0;
			
			foreach (Process MyProc in ProcList)
			{
				// A process that ends while it is read is left out, as in RefreshProc.
				try
				{
					//If process is cool, display it
					if (MyProc.ProcessName != "System" & MyProc.ProcessName != "Idle")
					{
						SplashScreen.lblLoadStatus.Text = "Loading process " + MyProc.ProcessName;
						SplashScreen.lblLoadStatus.Refresh();

						// The hours are the whole hours of the CPU time, so 2 h 30 min shows "2:30:00".
						CpuTime = String.Format("{0}:{1}:{2}", Math.Floor(MyProc.TotalProcessorTime.TotalHours).ToString("##0"), MyProc.TotalProcessorTime.Minutes.ToString("00"), MyProc.TotalProcessorTime.Seconds.ToString("00"));
						// WorkingSet is in bytes, so 5,242,880 bytes shows as "5120 K".
						MemoryUsage = MyProc.WorkingSet / 1024;
						PeakMemory = MyProc.PeakWorkingSet / 1024;
						try
						{
							Priority = MyProc.PriorityClass.ToString();
						}
						catch
						{
							Priority = "Unknown";
						}
						try
						{
							ProcPath = Process.GetProcessById(MyProc.Id).MainModule.FileName;
						}
						catch
						{
							ProcPath = "Unknown";
						}
						// The Process object rides in the row's Tag so that SortProcList can
						// rebuild ProcList after any reordering.
						ProcessInfo = new string[7] {MyProc.ProcessName, ProcPath, Priority, MyProc.Threads.Count.ToString(), CpuTime, MemoryUsage + " K", PeakMemory + " K"};
						ListViewItem ProcItem = new ListViewItem(ProcessInfo);
						ProcItem.Tag = MyProc;
						lstProcesses.Items.Add(ProcItem);
						i += 1;
						// Rows are counted, not processes, so skipped System, Idle and exited
						// processes do not advance the bar; with ProcStep 7 it steps after rows 7,
						// 14, 21 and so on.
						if ((i % ProcStep) == 0)
						{
							SplashScreen.prgLoad.PerformStep();
						}
					}
				}
				catch (InvalidOperationException)
				{
				}
			}
			// Sorting here also rebuilds ProcList without the skipped processes, which the
			// row-index lookups in the handlers rely on.
			SortProcList();
			SplashScreen.lblLoadStatus.Text = "Done";
			SplashScreen.lblLoadStatus.Refresh();
			SplashScreen.prgLoad.PerformStep();
			lstProcesses.Refresh();			
			statMain.Text = "Ready";
		}

		/// <summary>
		/// Rebuilds the list from a fresh snapshot; unlike LoadProc it reports progress in the
		/// status bar and appends the main window title to the name.
		/// </summary>
		private void RefreshProc()
		{
			ProcList = Process.GetProcesses();
			//Get progressbar step
			ProcStep = ProcList.Length / 7;
			statMain.Text = "Loading process list...";
			lstProcesses.Items.Clear();
			i = 0;

			// BeginUpdate stops the list from redrawing for each added row; EndUpdate below
			// repaints it once.
			lstProcesses.BeginUpdate();

			foreach (Process MyProc in ProcList)
			{
				// A process that ends while it is read, such as one just killed, is left out.
				try
				{
					//If process is cool, display it
					if (MyProc.ProcessName != "System" & MyProc.ProcessName != "Idle")
					{
						statMain.Text = "Loading process " + MyProc.ProcessName;
						// Whole hours keep counting past a day, so 26 h 5 min 9 s of CPU time
						// shows as "26:05:09".
						CpuTime = String.Format("{0}:{1}:{2}", Math.Floor(MyProc.TotalProcessorTime.TotalHours).ToString("##0"), MyProc.TotalProcessorTime.Minutes.ToString("00"), MyProc.TotalProcessorTime.Seconds.ToString("00"));
						MemoryUsage = MyProc.WorkingSet / 1024;
						PeakMemory = MyProc.PeakWorkingSet / 1024;
						try
						{
							Priority = MyProc.PriorityClass.ToString();
						}
						catch
						{
							Priority = "Unknown";
						}
						try
						{
							ProcPath = Process.GetProcessById(MyProc.Id).MainModule.FileName;
						}
						catch
						{
							ProcPath = "Unknown";
						}
						// A process named "editor" with a window titled "Report" shows as "editor
						// (Report)"; one without a main window shows the bare name. Lookups in
						// ProcessDB.xml use ProcessName, so the suffix does not affect them.
						if (MyProc.MainWindowTitle != "")
						{
							MainWindowTitle = " (" + MyProc.MainWindowTitle + ")";
						}
						else
						{
							MainWindowTitle = "";
						}
						ProcessInfo = new string[7] {MyProc.ProcessName + MainWindowTitle, ProcPath, Priority, MyProc.Threads.Count.ToString(), CpuTime, MemoryUsage + " K", PeakMemory + " K"};
						ListViewItem ProcItem = new ListViewItem(ProcessInfo);
						ProcItem.Tag = MyProc;
						lstProcesses.Items.Add(ProcItem);
						i += 1;
						if ((i % ProcStep) == 0)
						{
							SplashScreen.prgLoad.PerformStep();
						}
					}
				}
				catch (InvalidOperationException)
				{
				}
			}
			lstProcesses.EndUpdate();
			// This restores the rule that ProcList[n] is the process behind row n, which
			// CloseProc, ChangePrior and the info panel depend on, in the order of the column
			// last clicked.
			SortProcList();
			lstProcesses.ResumeLayout();
			statMain.Text = "Done";
			lstProcesses.Refresh();
		}
		
		/// <summary>
		/// Ends the process of every selected row, then refreshes and selects the row just above
		/// the last one handled.
		/// </summary>
		private void CloseProc()
		{
			//Kill all selected processes
			foreach (ListViewItem Item in lstProcesses.Items)
			{
				if (Item.Selected)
				{
					LastSelectedIndex = Item.Index;
					try
					{
						// CloseMainWindow only asks the main window to close and returns without
						// waiting, so HasExited is usually still false on the next line and Kill
						// follows; a process without a main window goes straight to Kill.
						ProcList[Item.Index].CloseMainWindow();
						//If process still isn't closed, kill it
						if (ProcList[Item.Index].HasExited == false)
						{
							ProcList[Item.Index].Kill();
						}
						if (ProcList[Item.Index].HasExited == true)
						{
							statMain.Text = "Process closed successfully.";
						}
					}
					catch (InvalidOperationException)
					{
						// The process had already exited; the refresh below leaves it out.
					}
					catch (Win32Exception)
					{
						// Kill raises Win32Exception when the process cannot be ended, for example
						// when access is denied.
						MessageBox.Show("Process could not be closed.", "Process not closed", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			RefreshProc();
			// With rows 3 and 5 selected, LastSelectedIndex ends at 5 and row 4 of the refreshed
			// list is selected; if only row 0 was handled, row 0 is selected again.
			if (LastSelectedIndex != 0)
			{
				lstProcesses.Items[LastSelectedIndex - 1].Selected = true;
			}
			else
			{
				lstProcesses.Items[0].Selected = true;
			}
		}
		
		/// <summary>
		/// Applies the class to the process of the first selected row; a failure in the setter
		/// shows an error box and is not passed to the caller.
		/// </summary>
		private void ChangePrior(ProcessPriorityClass PriorClass)
		{
			try
			{
				ProcList[lstProcesses.SelectedItems[0].Index].PriorityClass = PriorClass;
			}
			catch
			{
				MessageBox.Show("Process priority could not be changed.", "Priority not changed", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
			}
		}

		private void tlbStandard_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons are told apart by their position in the toolbar, 0 for Stop and 1 for
			// Refresh, so reordering them changes what they do.
			switch(tlbStandard.Buttons.IndexOf(e.Button))
			{
				//StopProc button
				case 0:
					CloseProc();
					break;
					//Refresh list button
				case 1:
					RefreshProc();
					break;
			}
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			// Set before Application.Exit so OnClosing does not cancel the close and hide the form
			// instead.
			EndSessionPending = true;
			Application.Exit();
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here
			// once the dialog returns.
			About = new About();
			About.ShowDialog(this);
			About.Dispose();
		}

		private void mnuEndProc_Click(object sender, System.EventArgs e)
		{
			CloseProc();
		}

		private void mnuAbove_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The radio checks mark the last class chosen from this menu, not a class read
				// back from the process, and are set before the change is tried.
				mnuRealtime.Checked = false;
				mnuHigh.Checked = false;
				mnuAbove.Checked = true;
				mnuNormal.Checked = false;
				mnuBelow.Checked = false;
				mnuIdle.Checked = false;
				ChangePrior(ProcessPriorityClass.AboveNormal);
			}
			catch
			{
				MessageBox.Show("Process priority could not be changed.", "Priority not changed", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
			}
		}

		private void mnuBelow_Click(object sender, System.EventArgs e)
		{
			try
			{
				mnuRealtime.Checked = false;
				mnuHigh.Checked = false;
				mnuAbove.Checked = false;
				mnuNormal.Checked = false;
				mnuBelow.Checked = true;
				mnuIdle.Checked = false;
				ChangePrior(ProcessPriorityClass.BelowNormal);
			}
			catch
			{
				MessageBox.Show("Process priority could not be changed.", "Priority not changed", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
			}
		}

		private void mnuNormal_Click(object sender, System.EventArgs e)
		{
			try
			{
				mnuRealtime.Checked = false;
				mnuHigh.Checked = false;
				mnuAbove.Checked = false;
				mnuNormal.Checked = true;
				mnuBelow.Checked = false;
				mnuIdle.Checked = false;
				ChangePrior(ProcessPriorityClass.Normal);
			}
			catch
			{
				MessageBox.Show("Process priority could not be changed.", "Priority not changed", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
			}
		}

		private void mnuIdle_Click(object sender, System.EventArgs e)
		{
			try
			{
				mnuRealtime.Checked = false;
				mnuHigh.Checked = false;
				mnuAbove.Checked = false;
				mnuNormal.Checked = false;
				mnuBelow.Checked = false;
				mnuIdle.Checked = true;
				ChangePrior(ProcessPriorityClass.Idle);
			}
			catch
			{
				MessageBox.Show("Process priority could not be changed.", "Priority not changed", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
			}
		}

		private void mnuHigh_Click(object sender, System.EventArgs e)
		{
			try
			{
				mnuRealtime.Checked = false;
				mnuHigh.Checked = true;
				mnuAbove.Checked = false;
				mnuNormal.Checked = false;
				mnuBelow.Checked = false;
				mnuIdle.Checked = false;
				ChangePrior(ProcessPriorityClass.High);
			}
			catch
			{
				MessageBox.Show("Process priority could not be changed.", "Priority not changed", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
			}
		}

		private void mnuRealtime_Click(object sender, System.EventArgs e)
		{
			try
			{
				mnuRealtime.Checked = true;
				mnuHigh.Checked = false;
				mnuAbove.Checked = false;
				mnuNormal.Checked = false;
				mnuBelow.Checked = false;
				mnuIdle.Checked = false;
				ChangePrior(ProcessPriorityClass.RealTime);
			}
			catch
			{
				MessageBox.Show("Process priority could not be changed.", "Priority not changed", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
			}
		}

		private void mnuRefresh_Click(object sender, System.EventArgs e)
		{
			RefreshProc();
		}
		
		private void lstProcesses_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Setting ListViewItemSorter makes the list sort with the new comparer; SortProcList
			// then sorts again and realigns ProcList with the new row order.
			lstProcesses.ListViewItemSorter = new ListViewItemComparer(e.Column);
			SortProcList();
		}

		/// <summary>
		/// Sorts the rows by the column last clicked, if any, and puts ProcList in the same order
		/// from each row's process, so ProcList[n] stays the process behind row n.
		/// </summary>
		private void SortProcList()
		{
			lstProcesses.Sort();
			// A fresh array sized to the row count, so processes left out of the list get no slot.
			ProcList = new Process[lstProcesses.Items.Count];
			foreach (ListViewItem Item in lstProcesses.Items)
			{
				ProcList[Item.Index] = (Process)Item.Tag;
			}
		}

		private void lstProcesses_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The panel is filled only for a single selection; with several rows or none selected
			// it keeps what it showed last.
			if (lstProcesses.SelectedItems.Count == 1)
			{
				try
				{
					// If the file name cannot be read, the icon is cleared so the previous
					// process's icon is not drawn.
					GetIcon(ProcList[lstProcesses.SelectedItems[0].Index].MainModule.FileName);
				}
				catch
				{
					imgIcon.Images.Clear();
					pnlInfo.Invalidate();
				}
				// Every indicator starts as a cross and the author reads "N/A", so a process
				// without an entry shows none of the previous process's values.
				picSystem.Image = new Bitmap(this.GetType(), "Cross.gif");
				picInternet.Image = new Bitmap(this.GetType(), "Cross.gif");
				picNetwork.Image = new Bitmap(this.GetType(), "Cross.gif");
				picThreat.Image = new Bitmap(this.GetType(), "Cross.gif");
				ProcessUrl = "http://www.process-library.example";
				AuthorUrl = "http://www.process-library.example";
				lnkAuthor.Text = "N/A";
				//Read ProcessDB document
				XmlTextReader MyXmlReader = new XmlTextReader(Application.StartupPath + "\\ProcessDB.xml");
				// With no resolver, the reader does not fetch any external resource the file
				// refers to.
				MyXmlReader.XmlResolver = null;
				ProcDocumented = false;
				while (MyXmlReader.Read())
				{
					XmlNodeType nType = MyXmlReader.NodeType;
					if (nType == XmlNodeType.Element && MyXmlReader.Name == "Name")
					{
						PName = MyXmlReader.ReadInnerXml();
						// The process name is matched as plain text anywhere inside the database
						// name. A name like "svc" therefore matches any entry containing it, and
						// every matching element overwrites the panel, so the last match in the
						// file wins.
						Match match = Regex.Match(PName, Regex.Escape(ProcList[lstProcesses.SelectedItems[0].Index].ProcessName));
						if (match.Success)
						{
							ProcDocumented = true;
							lnkSuggest.Enabled = false;
							picSystem.Image = new Bitmap(this.GetType(), "Checkmark.gif");
							picInternet.Image = new Bitmap(this.GetType(), "Checkmark.gif");
							picNetwork.Image = new Bitmap(this.GetType(), "Checkmark.gif");
							picThreat.Image = new Bitmap(this.GetType(), "Checkmark.gif");
							PNameStrip = Globals.StripUrl(PName);
							// The fields after Name are taken in fixed order, each by one Read and
							// one ReadInnerXml: an id number, the description, the author, then
							// flags for system process, network, internet and security threat.
							MyXmlReader.Read();
							PID = Convert.ToInt32(MyXmlReader.ReadInnerXml());
							ProcessUrl = "http://www.process-library.example/";
							MyXmlReader.Read();
							lblDesc.Text = MyXmlReader.ReadInnerXml();
							MyXmlReader.Read();
							Author = MyXmlReader.ReadInnerXml();
							if (Author != "")
							{
								lnkAuthor.Text = Author;
								AuthorUrl = "http://www.process-library.example";
							}
							else
							{
								lnkAuthor.Text = "Unknown";
								AuthorUrl = "http://www.process-library.example";
							}
							MyXmlReader.Read();
							// Each flag is a number: 0 shows a cross and any other value a
							// checkmark.
							if(Convert.ToInt32(MyXmlReader.ReadInnerXml()) == 0)
							{
								picSystem.Image = new Bitmap(this.GetType(), "Cross.gif");
							}
							else
							{
								picSystem.Image = new Bitmap(this.GetType(), "Checkmark.gif");
							}
							MyXmlReader.Read();
							if(Convert.ToInt32(MyXmlReader.ReadInnerXml()) == 0)
							{
								picNetwork.Image = new Bitmap(this.GetType(), "Cross.gif");
							}
							else
							{
								picNetwork.Image = new Bitmap(this.GetType(), "Checkmark.gif");
							}
							MyXmlReader.Read();
							if(Convert.ToInt32(MyXmlReader.ReadInnerXml()) == 0)
							{
								picInternet.Image = new Bitmap(this.GetType(), "Cross.gif");
							}
							else
							{
								picInternet.Image = new Bitmap(this.GetType(), "Checkmark.gif");
							}
							MyXmlReader.Read();
							if(Convert.ToInt32(MyXmlReader.ReadInnerXml()) == 0)
							{
								picThreat.Image = new Bitmap(this.GetType(), "Cross.gif");
							}
							else
							{
								picThreat.Image = new Bitmap(this.GetType(), "Checkmark.gif");
								// A flagged threat also colours the row red; the colour lasts
								// until a refresh rebuilds the rows.
								lstProcesses.SelectedItems[0].ForeColor = Color.Red;
							}
						}
					}
				}
				MyXmlReader.Close();
				// Without a database entry the panel is built from the executable's version
				// resource and file details; any failure reading them replaces the text with a
				// single notice.
				if (!ProcDocumented)
				{
					lblDesc.Text = "";
					lnkSuggest.Enabled = true;
					try
					{
						FileVersionInfo VersionInfo = FileVersionInfo.GetVersionInfo(ProcList[lstProcesses.SelectedItems[0].Index].MainModule.FileName);
						DetailFileInfo.CFileInfo FileDetails;
						FileDetails = new DetailFileInfo.CFileInfo(ProcList[lstProcesses.SelectedItems[0].Index].MainModule.FileName);
						
						lblDesc.Text += "File Type: " + FileDetails.FileType + "\r\n";
						lblDesc.Text += "File Size: " + (FileDetails.FileSize / 1024) + " KB" + "\r\n";
						lblDesc.Text += "File Version: " + VersionInfo.FileVersion + "\r\n";
						lblDesc.Text += "Author: " + VersionInfo.CompanyName + "\r\n";
						lblDesc.Text += "Description: " + VersionInfo.FileDescription + "\r\n";
						lblDesc.Text += "Product name: " + VersionInfo.ProductName + "\r\n";
						lblDesc.Text += "Copyright: " + VersionInfo.LegalCopyright + "\r\n";
					}
					catch
					{
						lblDesc.Text = "No information is available.";
					}
				}
				// StartTime and Responding can throw for processes that cannot be opened. The catch
				// clears both, like the calls above, so the previous process's values do not stay.
				try
				{
					lblStartTime.Text = "Start time: " + ProcList[lstProcesses.SelectedItems[0].Index].StartTime.ToString();
					if (ProcList[lstProcesses.SelectedItems[0].Index].Responding)
					{
						lblState.Text = "State: Responsive";
					}
					else
					{
						lblState.Text = "State: Not responding";
					}
				}
				catch
				{
					lblStartTime.Text = "Start time: N/A";
					lblState.Text = "State: N/A";
				}
			}
		}

		private void mnuOpen_Click(object sender, System.EventArgs e)
		{
			// Opened modally and disposed once it closes, like the About form.
			frmOpen = new frmOpen();
			frmOpen.ShowDialog(this);
			frmOpen.Dispose();
		}

		private void mnuUpdate_Click(object sender, System.EventArgs e)
		{
			UpdateDB = new UpdateDB();
			UpdateDB.ShowDialog(this);
			UpdateDB.Dispose();
		}

		private void mnuPedia_Click(object sender, System.EventArgs e)
		{
			// Shown without a dialog, so the process list stays usable while it is open; it is not
			// disposed here.
			frmPedia = new frmPedia();
			frmPedia.Show();
		}
		
		/// <summary>
		/// Process.Start with a web address hands it to the shell, which opens it in the default
		/// browser.
		/// </summary>
		private void lnkAuthor_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			//Open default webbrowser
			Process.Start(AuthorUrl);
		}

		private void lnkMInfo_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			//Open default webbrowser
			if (ProcessUrl == null || ProcessUrl == "")
			{
				// Falls back to the default site when no process page was set.
				ProcessUrl = "http://www.process-library.example";
			}
			Process.Start(ProcessUrl);
		}

		private void mnuGoogle_Click(object sender, System.EventArgs e)
		{
			// The process name is escaped so spaces or symbols in it cannot break the query
			// string.
			// With no row selected, as after a right-click on the empty list, there is nothing to search.
			if (lstProcesses.SelectedItems.Count > 0)
			{
				Process.Start("http://www.google.com/search?sourceid=navclient&ie=UTF-8&rls=GGLD,GGLD:2003-52,GGLD:en&q=" + Uri.EscapeDataString(ProcList[lstProcesses.SelectedItems[0].Index].ProcessName));
			}
		}

		private void lstProcesses_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			//If DELETE is pressed, close process(es)
			if (e.KeyCode == Keys.Delete)
			{
				CloseProc();
			}
		}

		private void lnkSuggest_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			//Open default webbrowser
			Process.Start("http://www.process-library.example/SuggestProcesses.aspx");
		}

		private void lnkComment_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			//Open default webbrowser
			Process.Start("http://www.process-library.example/Contact.aspx");
		}

		private void mnuFolder_Click(object sender, System.EventArgs e)
		{
			// Opens the folder of the selected process's executable through the shell; no
			// selection, an unreadable module or a failed start all end in the same message box.
			try
			{
				DetailFileInfo.CFileInfo FileDetails;
				FileDetails = new DetailFileInfo.CFileInfo(ProcList[lstProcesses.SelectedItems[0].Index].MainModule.FileName);
			
				Process.Start(FileDetails.FullDirName);
			}
			catch
			{
				MessageBox.Show("Could not open the folder for this process.", "Folder could not be opened", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		private void pnlInfo_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The icon is drawn to the right of the panel, below the state label, at the 32-by-32
			// size set on imgIcon.
			Rectangle iconPosition = new Rectangle(560, 96, 96, 96);				
			e.Graphics.FillRectangle(Brushes.Transparent, iconPosition);
			if(imgIcon.Images.Count > 0)
			{
				imgIcon.Draw(e.Graphics, iconPosition.Left, iconPosition.Top, 0);
			}
		}

		private void frmProcesses_Resize(object sender, System.EventArgs e)
		{
			// Minimizing hides the form, leaving only the tray icon; a double-click on it, the
			// tray menu or the hotkey bring it back.
			if (this.WindowState == FormWindowState.Minimized)
			{
				this.Hide();
			}
		}
		
		/// <summary>
		/// This comparer compares a column as numbers where both cells are numbers (the " K" unit
		/// aside), so "900 K" comes before "1200 K", and as plain strings otherwise.
		/// </summary>
		private class ListViewItemComparer : IComparer
		{
			/// <summary>
			/// Index of the subitem compared; 0 is the name column.
			/// </summary>
			private int col;

			public ListViewItemComparer()
			{
				col = 0;
			}
    
			public ListViewItemComparer(int column)
			{
				col = column;
			}
    
			/// <summary>
			/// Both cells must parse for a numeric compare, so "5120 K" against "Unknown" falls
			/// back to text. CPU times such as "10:00:00" and "2:05:09" contain colons and are
			/// compared as text, so "10:00:00" comes first.
			/// </summary>
			public int Compare(object x, object y)
			{
				string TextX = ((ListViewItem)x).SubItems[col].Text;
				string TextY = ((ListViewItem)y).SubItems[col].Text;
				long NumberX, NumberY;
				if (long.TryParse(TrimUnit(TextX), out NumberX) && long.TryParse(TrimUnit(TextY), out NumberY))
				{
					return NumberX.CompareTo(NumberY);
				}
				return string.Compare(TextX, TextY);
			}

			private static string TrimUnit(string Text)
			{
				// Only a trailing " K" with its space is removed, so "5120 K" becomes "5120" and
				// other text is returned unchanged.
				return Text.EndsWith(" K") ? Text.Substring(0, Text.Length - 2) : Text;
			}
		}

		/// <summary>
		/// Closing the window only hides it to the tray, except while Windows is ending the
		/// session or Exit was chosen, which set EndSessionPending. A cancel then would block
		/// logoff, shutdown or the exit.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if(EndSessionPending == true)
			{
                e.Cancel = false;
			}
			else
			{
				// Cancelling keeps the form and its list alive while hidden, so Show brings it
				// back as it was.
				e.Cancel = true;
				this.Hide();
			}
		}

		protected override void WndProc(ref Message m)
		{
			// The flag is raised before the base handler runs, so the close that follows during
			// logoff or shutdown passes OnClosing without being cancelled.
			if(m.Msg == WM_QUERYENDSESSION)
			{
				EndSessionPending = true;
			}
			base.WndProc (ref m);
		}


		private void icoMain_DoubleClick(object sender, System.EventArgs e)
		{
			// Restores the form from the tray; mnuShow_Click does the same from the tray menu.
			this.Show();
			this.WindowState = FormWindowState.Normal;
		}

		private void mnuShow_Click(object sender, System.EventArgs e)
		{
			this.Show();
			this.WindowState = FormWindowState.Normal;
		}

		private void mnuTrayExit_Click(object sender, System.EventArgs e)
		{
			// As in mnuExit_Click, the flag must be set first or OnClosing would only hide the
			// form.
			EndSessionPending = true;
			Application.Exit();
		}

		private void mnuTray_Click(object sender, System.EventArgs e)
		{
			// Hides without minimizing; the tray icon stays visible for the whole run.
			this.Hide();
		}

		private void mnuUpdateApp_Click(object sender, System.EventArgs e)
		{
			frmUpdate = new frmUpdate();
			frmUpdate.ShowDialog(this);
			frmUpdate.Dispose();       
		}

		private void mnuStartup_Click(object sender, System.EventArgs e)
		{
			// Toggles the startup option, keeping the registry value read in frmProcesses_Load and
			// a shortcut in the user's Startup folder in step; CreateSubKey opens the key or
			// creates it on first use.
			RegistryKey DalveNix = Registry.CurrentUser.CreateSubKey("SOFTWARE\\DalveNix");
			if(mnuStartup.Checked == true)
			{
				DalveNix.SetValue("Startup", 0);
				mnuStartup.Checked = false;
				RunsAtStartup = false;
				// The shortcut is removed only if present, so turning the option off when no
				// shortcut exists does not fail.
				if(System.IO.File.Exists(Environment.GetEnvironmentVariable("USERPROFILE") + @"\Start Menu\Programs\Startup\DalveNix Task Manager.lnk"))
				{
					System.IO.File.Delete(Environment.GetEnvironmentVariable("USERPROFILE") + @"\Start Menu\Programs\Startup\DalveNix Task Manager.lnk");
				}
			}
			else
			{
				DalveNix.SetValue("Startup", 1);
				mnuStartup.Checked = true;
				RunsAtStartup = true;

				// The shortcut is made through the Windows Script Host COM object and points at
				// the running executable, with App.ico from its folder as its icon.
				WshShell = new WshShellClass();
				IWshShortcut link = (IWshShortcut)WshShell.CreateShortcut(Environment.GetEnvironmentVariable("USERPROFILE") + @"\Start Menu\Programs\Startup\DalveNix Task Manager.lnk");
				link.TargetPath = Application.ExecutablePath;
				link.Description = "Launch DalveNix Task Manager";
				link.IconLocation = Application.StartupPath + @"\App.ico";
				link.Save();
			}
			DalveNix.Close();
		}

	}	
}
