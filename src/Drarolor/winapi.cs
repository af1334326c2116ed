/*
 * Declares the user32 functions, structures and callback type used to enumerate, find, show, flash
 * and rename top-level and child windows and to read their placement, rectangle and text. The
 * structures are laid out sequentially so their fields line up with the native ones. The text
 * functions use CharSet.Auto, which selects the wide-character entry points on Windows NT systems.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Drarolor
{
	/// <summary>
	/// The user32 calls the add-in makes.
	/// </summary>
	public static class winapi
	{
		/// <summary>
		/// The values are the native show commands SW_HIDE, SW_SHOWMAXIMIZED, SW_SHOW, SW_MINIMIZE
		/// and SW_RESTORE. GetWindowPlacement can also write 1 (normal) or 2 (minimized) into
		/// showCmd, and those values have no member here.
		/// </summary>
		public enum WindowShowStyle : uint
		{
			Hide = 0,
			ShowMaximized = 3,
			Show = 5,
			Minimize = 6,
			Restore = 9
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left, Top, Right, Bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct WINDOWPLACEMENT
		{
			/// <summary>
			/// Must hold the structure's size before GetWindowPlacement is called.
			/// window.GetSizeAndLocation sets it with Marshal.SizeOf first.
			/// </summary>
			public int length;
			public int flags;
			public WindowShowStyle showCmd;
			public int ptMinX, ptMinY, ptMaxX, ptMaxY;
			public RECT rcNormalPosition;
		}

		/// <summary>
		/// Returning true continues the enumeration and false stops it. The callbacks in window
		/// always return true, so they collect every window.
		/// </summary>
		public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern bool FlashWindow(IntPtr hwnd, bool bInvert);

		[DllImport("user32.dll")]
		public static extern IntPtr GetNextDlgTabItem(IntPtr hDlg, IntPtr hCtl, bool bPrevious);

		[DllImport("user32.dll")]
		public static extern IntPtr GetNextDlgGroupItem(IntPtr hDlg, IntPtr hCtl, bool bPrevious);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("user32.dll")]
		public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, WindowShowStyle nCmdShow);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool SetWindowText(IntPtr hWnd, string lpString);

		/// <summary>
		/// nMaxCount includes the terminating null, so a buffer one longer than GetWindowTextLength
		/// receives the whole text.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowTextLength(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

		/// <summary>
		/// A null class or title matches any window. A zero hwndChildAfter starts at the first
		/// child, and passing the previous result steps through the matching children in turn.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);
	}
}
