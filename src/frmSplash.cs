/*
 * Borderless, centred splash screen whose public label and progress bar let the caller report
 * loading; the bar runs 0 to 10 in steps of 1.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace ALVORIA
{
	public class frmSplash : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label lblLoadStatus;
		public System.Windows.Forms.ProgressBar prgLoad;
		private System.ComponentModel.Container components = null;

		public frmSplash()
		{
			InitializeComponent();
			// Fits the window to the background image, replacing the designer's 410 by 240.
			ClientSize = BackgroundImage.Size;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if( components != null ) components.Dispose();
			
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			ResourceManager resources = new System.Resources.ResourceManager(typeof(frmSplash));
			this.lblLoadStatus = new System.Windows.Forms.Label();
			this.prgLoad = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// lblLoadStatus
			// 
			this.lblLoadStatus.BackColor = System.Drawing.Color.Transparent;
			this.lblLoadStatus.Location = new System.Drawing.Point(16, 208);
			this.lblLoadStatus.Name = "lblLoadStatus";
			this.lblLoadStatus.Size = new System.Drawing.Size(256, 16);
			this.lblLoadStatus.TabIndex = 0;
			// 
			// prgLoad
			// 
			this.prgLoad.Location = new System.Drawing.Point(296, 204);
			this.prgLoad.Maximum = 10;
			this.prgLoad.Name = "prgLoad";
			this.prgLoad.Size = new System.Drawing.Size(100, 18);
			this.prgLoad.Step = 1;
			this.prgLoad.TabIndex = 1;
			// 
			// frmSplash
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.SteelBlue;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(410, 240);
			this.Controls.Add(this.prgLoad);
			this.Controls.Add(this.lblLoadStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmSplash";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DalveNix Task Manager";
			this.Load += new System.EventHandler(this.frmSplash_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void frmSplash_Load(object sender, System.EventArgs e)
		{
		}
	}
}
