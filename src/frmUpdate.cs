using System;
using System.Windows.Forms;

namespace ALVORIA
{
	/// <summary>
	/// Program update window. Nothing in the program opens it: its menu item is gone.
	/// </summary>
	public class frmUpdate : System.Windows.Forms.Form
	{
		public frmUpdate()
		{
			this.Text = "Update";
		}
	}
}
