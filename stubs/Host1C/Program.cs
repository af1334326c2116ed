// Stand-in for the 1C:Enterprise 8 platform, for running the add-in here (not a part of the add-in).
// It creates the platform's main window in the user32 stand-in, loads the add-in by its ProgId,
// hands it the connection and runs the lines of standard input as the platform's language calls an
// add-in. Lines starting with "!" are what the platform or its user does to the platform's windows.
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using static Drarolor.winapi;

namespace Host1C
{
	public static class User32
	{
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr CreateWindowEx(int exStyle, string className, string text, int style, int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

		[DllImport("user32.dll")]
		public static extern bool IsWindowVisible(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int GetFlashCount(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);

		public static IntPtr Create(string className, string text, IntPtr parent, int y = 0, int height = 600)
		{
			return CreateWindowEx(0, className, text, 0x10000000, 0, y, 800, height, parent, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
		}
	}

	// The connection handed to Init: errors and events are printed.
	public class Connection : IErrorLog, IAsyncEvent
	{
		private int depth;

		public AppDispatch AppDispatch { get; } = new AppDispatch();

		public void AddError(string source, ref ExcepInfo info)
		{
			Console.WriteLine("Ошибка: " + info.bstrDescription);
		}

		/// <summary>
		/// The depth is stored and read back, but ExternalEvent never checks it, so no event is
		/// ever dropped. The 1C platform instead buffers at most that many events.
		/// </summary>
		public void SetEventBufferDepth(int depth)
		{
			this.depth = depth;
		}

		public void GetEventBufferDepth(ref int depth)
		{
			depth = this.depth;
		}

		/// <summary>
		/// Prints each event at once. The 1C platform instead queues the event and delivers it
		/// later to the configuration's external event handler.
		/// </summary>
		public void ExternalEvent(string source, string message, string data)
		{
			Console.WriteLine("Событие: {0}, {1}, {2}", source, message, data);
		}

		/// <summary>
		/// The body is empty because nothing is buffered here. The 1C platform discards its queued
		/// events when this is called.
		/// </summary>
		public void CleanBuffer()
		{
		}
	}

	public class AppDispatch
	{
		[IndexerName("NewObject")]
		public object this[string kind] => Handed(new PlatformObject(kind));

		// A value is handed out as over COM, with a reference for the receiver: Объект1С releases one
		// when it is finalised, and Mono crashes when that is the first, made on its finalizer thread.
		internal static T Handed<T>(T value)
		{
			Marshal.GetIDispatchForObject(value);
			return value;
		}
	}

	public class PlatformObject
	{
		private readonly string kind;

		public PlatformObject(string kind)
		{
			this.kind = kind;
		}

		public MetadataObject Метаданные() => AppDispatch.Handed(new MetadataObject(kind));
	}

	public class MetadataObject
	{
		private readonly string kind;

		public MetadataObject(string kind)
		{
			this.kind = kind;
		}

		public string Имя => AppDispatch.Handed(kind.Substring(kind.IndexOf('.') + 1));

		public string ПолноеИмя() => AppDispatch.Handed(kind);
	}

	public class Platform
	{
		private const int WM_SIZE = 0x0005, WM_PAINT = 0x000F, WM_INPUTLANGCHANGE = 0x0051;
		public readonly IntPtr MainWindow, StatusBar;
		public readonly object AddIn;
		private IntPtr messageWindow;
		private IntPtr messageList;

		public Platform()
		{
			MainWindow = User32.Create("V8TopLevelFrame", "1С:Предприятие", IntPtr.Zero);
			for (int i = 0; i < 7; i++)
			{
				StatusBar = User32.Create("V8CommandBar", "", MainWindow, 20 * i, 20);
			}
			Type type = typeof(IInitDone).Assembly.GetTypes().First(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false).Any(a => ((ProgIdAttribute)a).Value == "AddIn.Tray1C"));
			AddIn = Activator.CreateInstance(type);
			((IInitDone)AddIn).Init(new Connection());
			object[] info = new object[1];
			((IInitDone)AddIn).GetInfo(ref info);
			string name = "";
			((ILanguageExtender)AddIn).RegisterExtensionAs(ref name);
			Console.WriteLine("GetInfo: {0}, RegisterExtensionAs: {1}", info[0], name);
		}

		// Hides the icon (Mono's NotifyIcon crashes its finalizer at exit while visible), then Done.
		public void Close()
		{
			Call("Скрыть", new object[0]);
			((IInitDone)AddIn).Done();
		}

		/// <summary>
		/// Each line may hold only one assignment to an add-in property, or one call or property
		/// read followed by dotted members. The 1C language accepts far more than this.
		/// </summary>
		public void Run(string line)
		{
			try
			{
				if (line.StartsWith("!"))
				{
					Act(line.Substring(1).Trim());
					return;
				}
				int pos = 0;
				string name = Name(line, ref pos);
				if (Skip(line, ref pos, '='))
				{
					int prop = -1;
					((ILanguageExtender)AddIn).FindProp(name, ref prop);
					object value = Value(line, ref pos);
					((ILanguageExtender)AddIn).SetPropVal(prop, ref value);
					return;
				}
				object result = Member(AddIn, name, line, ref pos, true);
				while (Skip(line, ref pos, '.'))
				{
					result = Member(result, Name(line, ref pos), line, ref pos, false);
				}
				Console.WriteLine("= " + (result is bool ? ((bool)result ? "Истина" : "Ложь") : result ?? "Неопределено"));
			}
			catch (Exception e)
			{
				Console.WriteLine("Ошибка в строке: " + (e.InnerException ?? e).Message);
			}
		}

		// The add-in's own properties and methods go through ILanguageExtender; anything else,
		// and every member after a dot, is called late-bound.
		private object Member(object target, string name, string line, ref int pos, bool addIn)
		{
			object[] args = null;
			if (Skip(line, ref pos, '('))
			{
				args = new object[0];
				while (!Skip(line, ref pos, ')'))
				{
					args = args.Concat(new[] { Value(line, ref pos) }).ToArray();
					Skip(line, ref pos, ',');
				}
			}
			int num = -1;
			ILanguageExtender extender = (ILanguageExtender)AddIn;
			if (addIn && args != null)
			{
				extender.FindMethod(name, ref num);
				if (num >= 0)
				{
					return Call(name, args);
				}
			}
			else if (addIn)
			{
				extender.FindProp(name, ref num);
				if (num >= 0)
				{
					object value = null;
					extender.GetPropVal(num, ref value);
					return value;
				}
			}
			return target.GetType().InvokeMember(name, args == null ? BindingFlags.GetProperty : BindingFlags.InvokeMethod, null, target, args);
		}

		public object Call(string name, object[] args)
		{
			ILanguageExtender extender = (ILanguageExtender)AddIn;
			int num = -1, count = 0;
			extender.FindMethod(name, ref num);
			extender.GetNParams(num, ref count);
			object[] parameters = new object[count];
			for (int i = 0; i < count; i++)
			{
				if (i < args.Length)
				{
					parameters[i] = args[i];
				}
				else
				{
					extender.GetParamDefValue(num, i, ref parameters[i]);
				}
			}
			Array array = parameters;
			object result = null;
			extender.CallAsFunc(num, ref result, ref array);
			return result;
		}

		private static string Name(string line, ref int pos)
		{
			Skip(line, ref pos, ' ');
			int start = pos;
			while (pos < line.Length && (char.IsLetterOrDigit(line[pos]) || line[pos] == '_'))
			{
				pos++;
			}
			if (pos == start)
			{
				throw new FormatException("ожидается имя: " + line.Substring(start));
			}
			return line.Substring(start, pos - start);
		}

		private static object Value(string line, ref int pos)
		{
			if (Skip(line, ref pos, '"'))
			{
				int end = line.IndexOf('"', pos);
				string text = line.Substring(pos, end - pos);
				pos = end + 1;
				return text;
			}
			if (char.IsLetter(line[pos]))
			{
				string word = Name(line, ref pos);
				return word == "Истина" ? true : word == "Ложь" ? false : throw new FormatException("неизвестное значение: " + word);
			}
			int start = pos;
			while (pos < line.Length && (char.IsDigit(line[pos]) || line[pos] == '-'))
			{
				pos++;
			}
			return int.Parse(line.Substring(start, pos - start));
		}

		private static bool Skip(string line, ref int pos, char c)
		{
			while (pos < line.Length && line[pos] == ' ')
			{
				pos++;
			}
			if (pos < line.Length && line[pos] == c)
			{
				pos++;
				return true;
			}
			return false;
		}

		private void Act(string action)
		{
			string command = action.Split(' ')[0];
			string rest = action.Substring(command.Length).Trim();
			switch (command)
			{
				case "свернуть":
					ShowWindow(MainWindow, WindowShowStyle.Minimize);
					Send(MainWindow, WM_SIZE, 1);
					break;
				case "язык":
					Send(MainWindow, WM_INPUTLANGCHANGE, 0);
					break;
				case "перерисовать":
					Paint(StatusBar, Color.White);
					Send(StatusBar, WM_PAINT, 0);
					break;
				case "сообщить":
					// With no text, only the window is opened, before the platform puts its list in it.
					if (messageWindow == IntPtr.Zero)
					{
						messageWindow = User32.Create("V8Window", "Служебные сообщения", MainWindow);
					}
					if (rest == "")
					{
						break;
					}
					if (messageList == IntPtr.Zero)
					{
						messageList = User32.Create("V8List", "", messageWindow);
					}
					string text = Text(messageList);
					SetWindowText(messageList, text == "" ? rest : text + "\n" + rest);
					Send(messageList, WM_PAINT, 0);
					break;
				case "окно":
					string[] parts = rest.Split('|');
					User32.Create("Edit", parts[1].Trim(), User32.Create("V8Window", parts[0].Trim(), MainWindow));
					break;
				case "состояние":
					WINDOWPLACEMENT placement = new WINDOWPLACEMENT();
					GetWindowPlacement(MainWindow, ref placement);
					Console.WriteLine("Окно: \"{0}\", видимо: {1}, состояние: {2}, миганий: {3}", Text(MainWindow),
						User32.IsWindowVisible(MainWindow) ? "да" : "нет", (int)placement.showCmd, User32.GetFlashCount(MainWindow));
					break;
				case "пауза":
					DateTime end = DateTime.Now.AddMilliseconds(int.Parse(rest));
					while (DateTime.Now < end)
					{
						Application.DoEvents();
						Thread.Sleep(10);
					}
					break;
				default:
					throw new FormatException("неизвестное действие: " + command);
			}
		}

		// Delivers a message to a subclassed handle, as Windows would.
		private static void Send(IntPtr handle, int msg, int wParam)
		{
			NativeWindow window = NativeWindow.FromHandle(handle);
			if (window != null)
			{
				typeof(NativeWindow).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(window, new object[] { Message.Create(handle, msg, (IntPtr)wParam, IntPtr.Zero) });
			}
		}

		public static void Paint(IntPtr handle, Color color)
		{
			IntPtr hdc = GetWindowDC(handle);
			using (Graphics g = Graphics.FromHdc(hdc))
			{
				g.Clear(color);
			}
			ReleaseDC(handle, hdc);
		}

		private static string Text(IntPtr handle)
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder(GetWindowTextLength(handle) + 1);
			GetWindowText(handle, text, text.Capacity);
			return text.ToString();
		}
	}

	public static class Program
	{
		[STAThread]
		public static int Main()
		{
			Control invoker = new Control();
			IntPtr handle = invoker.Handle;
			Platform platform = new Platform();
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					invoker.Invoke((MethodInvoker)(() => platform.Run(line)));
				}
				invoker.Invoke((MethodInvoker)(() =>
				{
					// The pop-ups still open run out their timeouts first.
					while (Application.OpenForms.OfType<Drarolor.Popup>().Any())
					{
						platform.Run("!пауза 100");
					}
					platform.Close();
					Application.Exit();
				}));
			}) { IsBackground = true }.Start();
			Application.Run();
			return 0;
		}
	}
}
