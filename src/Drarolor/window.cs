using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Drarolor
{
	/// <summary>
	/// A window of the platform, by its handle.
	/// </summary>
	public class window
	{
		public IntPtr Handle { get; private set; }

		//Положение окна; заполняется GetSizeAndLocation
		public winapi.WINDOWPLACEMENT Placement;

		public window(IntPtr handle)
		{
			Handle = handle;
		}

		//Окна верхнего уровня
		public static List<window> GetOpenWindows()
		{
			List<window> list = new List<window>();
			winapi.EnumWindows((h, l) => { list.Add(new window(h)); return true; }, IntPtr.Zero);
			return list;
		}

		//Все дочерние окна
		public static List<IntPtr> GetChildWindows(IntPtr parent)
		{
			List<IntPtr> list = new List<IntPtr>();
			winapi.EnumChildWindows(parent, (h, l) => { list.Add(h); return true; }, IntPtr.Zero);
			return list;
		}

		public uint GetPID()
		{
			uint pid;
			winapi.GetWindowThreadProcessId(Handle, out pid);
			return pid;
		}

		public bool ShowWindow(winapi.WindowShowStyle style)
		{
			return winapi.ShowWindow(Handle, style);
		}

		public bool SetWindowText(string text)
		{
			return winapi.SetWindowText(Handle, text);
		}

		public void GetSizeAndLocation()
		{
			Placement.length = Marshal.SizeOf(typeof(winapi.WINDOWPLACEMENT));
			winapi.GetWindowPlacement(Handle, ref Placement);
		}

		//Размер окна сейчас
		public Size Size
		{
			get
			{
				winapi.RECT rect;
				winapi.GetWindowRect(Handle, out rect);
				return new Size(rect.Right - rect.Left, rect.Bottom - rect.Top);
			}
		}

		//Дочернее окно с заголовком title
		public IntPtr GetHandleChildWindow(string title)
		{
			return winapi.FindWindowEx(Handle, IntPtr.Zero, null, title);
		}

		//Первое дочернее окно класса className
		public IntPtr GetHandleChildWindowByClass(string className)
		{
			return GetHandleChildWindowByClass(IntPtr.Zero, className);
		}

		//Следующее после after дочернее окно класса className
		public IntPtr GetHandleChildWindowByClass(IntPtr after, string className)
		{
			return winapi.FindWindowEx(Handle, after, className, null);
		}
	}
}
