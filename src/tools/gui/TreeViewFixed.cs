using System;
using System.Windows.Forms;
using System.Windows.Interop;

using sytazo.tools.logger;
using sytazo.Properties;

namespace sytazo.tools.gui
{
	/// <summary>
	/// Extended version of standard WinForms TreeView Class
	/// </summary>
	public class TreeViewFixed : System.Windows.Forms.TreeView
	{
		/// <summary>
		/// Override WndProc methods of TreeView to suppress the left-button double-click Windows Message, so the native control does not toggle the checkbox on its own
		/// </summary>
		/// <param name="m">M.</param>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			const int WM_LBUTTONDBLCLK = 0x0203;

			// The double-click is swallowed: base.WndProc never sees it, so the native control's
			// own double-click handling does not run for this control.
			if (m.Msg == WM_LBUTTONDBLCLK)
			{
				m.Result = IntPtr.Zero;
			}
			else
			{
				base.WndProc(ref m);
			}
		}
	}
}
