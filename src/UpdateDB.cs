using System;
using System.Windows.Forms;

namespace ALVORIA
{
	/// <summary>
	/// Process database update window. Nothing in the program opens it: its menu item is gone
	/// and the Encyclopedia's Update button is hidden.
	/// </summary>
	public class UpdateDB : System.Windows.Forms.Form
	{
		public UpdateDB()
		{
			this.Text = "Update process database";
		}
	}
}
