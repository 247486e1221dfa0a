using System;
using System.Text.RegularExpressions;

namespace ALVORIA
{
	/// <summary>
	/// Helpers shared by the forms.
	/// </summary>
	public class Globals
	{
		/// <summary>
		/// Returns the name with every character removed that may not stand unescaped in a URL's
		/// file name; letters, digits, '.', '-' and '_' stay.
		/// </summary>
		public static string StripUrl(string Name)
		{
			return Regex.Replace(Name, "[^A-Za-z0-9._-]", "");
		}
	}
}
