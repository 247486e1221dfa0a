/*
 * Dialog for typing or browsing to a file path and starting it with the shell. Browse only fills
 * the text box, and OK checks that the path exists before launching it, reporting any failure in a
 * message box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace ALVORIA
{
	public class frmOpen : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblPath;
		private System.Windows.Forms.Label lblDetail;
		private System.Windows.Forms.OpenFileDialog openProc;
		private System.ComponentModel.Container components = null;

		public frmOpen()
		{
			InitializeComponent();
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
			this.txtPath = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblPath = new System.Windows.Forms.Label();
			this.lblDetail = new System.Windows.Forms.Label();
			this.openProc = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// txtPath
			// 
			this.txtPath.Location = new System.Drawing.Point(56, 48);
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new System.Drawing.Size(264, 20);
			this.txtPath.TabIndex = 0;
			this.txtPath.Text = "";
			// 
			// btnOk
			// 
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(88, 88);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnBrowse
			// 
			this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBrowse.Location = new System.Drawing.Point(248, 88);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Text = "Browse...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(168, 88);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblPath
			// 
			this.lblPath.Location = new System.Drawing.Point(8, 48);
			this.lblPath.Name = "lblPath";
			this.lblPath.Size = new System.Drawing.Size(40, 24);
			this.lblPath.TabIndex = 4;
			this.lblPath.Text = "Path:";
			this.lblPath.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblDetail
			// 
			this.lblDetail.Location = new System.Drawing.Point(16, 16);
			this.lblDetail.Name = "lblDetail";
			this.lblDetail.Size = new System.Drawing.Size(296, 23);
			this.lblDetail.TabIndex = 5;
			this.lblDetail.Text = "Type the name of an executable or browse for it:";
			this.lblDetail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// openProc
			// 
			this.openProc.Title = "Browse for a file";
			// 
			// frmOpen
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(336, 126);
			this.Controls.Add(this.lblDetail);
			this.Controls.Add(this.lblPath);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtPath);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmOpen";
			this.Text = "Open process";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			if (openProc.ShowDialog() == DialogResult.OK)
			{
				txtPath.Text = openProc.FileName;
			}
		}

		/// <summary>
		/// An empty or missing path fails File.Exists and shows "not found". Any exception from
		/// Process.Start is caught and shown as "could not be opened". The dialog stays open in
		/// every case, including a successful launch.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			if (File.Exists(txtPath.Text))
			{
				try
				{
					Process.Start(txtPath.Text);
				}
				catch
				{
					MessageBox.Show("The file could not be opened.", "File not opened", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
			{
				MessageBox.Show("The file could not be found.", "File not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
