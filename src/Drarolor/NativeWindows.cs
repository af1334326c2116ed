using System.Windows.Forms;

namespace Drarolor
{
	/// <summary>
	/// The platform's main window: a minimized window is hidden to the tray when it is not to be
	/// shown in the task bar, and a change of input language is drawn on the status bar.
	/// </summary>
	internal class NativeWindowEx : NativeWindow
	{
		private const int WM_SIZE = 0x0005;
		private const int SIZE_MINIMIZED = 1;
		private const int WM_INPUTLANGCHANGE = 0x0051;
		private readonly Tray1C parent;

		public NativeWindowEx(Tray1C parent, window wnd)
		{
			this.parent = parent;
			AssignHandle(wnd.Handle);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (m.Msg == WM_SIZE && (int)m.WParam == SIZE_MINIMIZED && !parent.showInTaskBar)
			{
				parent.HideWindow();
			}
			else if (m.Msg == WM_INPUTLANGCHANGE)
			{
				parent.ShowInputLanguageInStatusbar();
			}
		}
	}

	/// <summary>
	/// The status bar: each repaint erases the input language, so it is drawn again after it.
	/// </summary>
	internal class StatusBarWindow : NativeWindow
	{
		private const int WM_PAINT = 0x000F;
		private readonly Tray1C parent;

		public StatusBarWindow(Tray1C parent, window wnd)
		{
			this.parent = parent;
			AssignHandle(wnd.Handle);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (m.Msg == WM_PAINT)
			{
				parent.ShowInputLanguageInStatusbar();
			}
		}
	}

	/// <summary>
	/// The list of the service-messages window: a repaint means a new message.
	/// </summary>
	internal class MessageWindow : NativeWindow
	{
		private const int WM_PAINT = 0x000F;
		private readonly Tray1C parent;

		public MessageWindow(Tray1C parent, window wnd)
		{
			this.parent = parent;
			AssignHandle(wnd.Handle);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (m.Msg == WM_PAINT)
			{
				parent.ShowMessageWindow();
			}
		}
	}
}
