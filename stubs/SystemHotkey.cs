// Stand-in for the SystemHotkey component, which registers a desktop-wide hotkey on Windows.
// X11 under Mono offers no such hotkey, so this one raises Pressed when the Shortcut's keys are
// pressed in any window of the program: an Application message filter watches key-down messages.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SystemHotkey
{
	public class SystemHotkey : Component, IMessageFilter
	{
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_SYSKEYDOWN = 0x0104;

		public Shortcut Shortcut = Shortcut.None;
		public event EventHandler Pressed;

		public SystemHotkey(IContainer container)
		{
			container.Add(this);
			Application.AddMessageFilter(this);
		}

		public bool PreFilterMessage(ref Message m)
		{
			if ((m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN) && Shortcut != Shortcut.None
				&& (((Keys)(int)m.WParam & Keys.KeyCode) | Control.ModifierKeys) == (Keys)Shortcut)
			{
				if (Pressed != null) Pressed(this, EventArgs.Empty);
				return true;
			}
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			Application.RemoveMessageFilter(this);
			base.Dispose(disposing);
		}
	}
}
