/*
 * Drives the add-in end to end through one Platform created for the whole fixture, whose start-up
 * output is kept. Each test feeds lines in the platform's language or "!" actions and asserts on
 * the captured console output, the tray icon's pixel and menu, the open Popup forms and the main
 * window's placement. Capture swaps Console.Out for a StringWriter, so the errors and events
 * printed by Connection end up in the returned string. After every test, Reset closes the pop-ups,
 * shows and restores the window, hides the icon and clears the menu, so each test starts from the
 * same add-in state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Drarolor.Properties;
using Host1C;
using NUnit.Framework;

namespace Drarolor.Tests
{
	// The add-in loaded by the platform stand-in, as the platform does; each test runs its lines.
	[TestFixture]
	public class Tray1CTests
	{
		/// <summary>
		/// These flags reach protected and private members: they invoke OnDoubleClick,
		/// OnLinkClicked and OnClick and read BalloonWindow's fields, which stand in for real mouse
		/// input.
		/// </summary>
		private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;
		private Platform platform;
		/// <summary>
		/// Holds the console output of the Platform constructor, which is the GetInfo and
		/// RegisterExtensionAs line checked by the load test.
		/// </summary>
		private string startup;

		/// <summary>
		/// This is the object Platform created from the type carrying ProgId AddIn.Tray1C. Its
		/// internal members such as notifyIcon are readable through
		/// InternalsVisibleTo("Tray1C.Tests").
		/// </summary>
		private Tray1C AddIn => (Tray1C)platform.AddIn;

		private ILanguageExtender Extender => (ILanguageExtender)platform.AddIn;

		[OneTimeSetUp]
		public void Load()
		{
			startup = Capture(() => platform = new Platform());
		}

		[OneTimeTearDown]
		public void Unload()
		{
			platform.Close();
		}

		/// <summary>
		/// ПоказатьОкно comes before ВосстановитьОкно, so a window that a test hid or minimized
		/// ends visible and normal. The window title is not reset here, so tests that change it set
		/// it back themselves.
		/// </summary>
		[TearDown]
		public void Reset()
		{
			Popups().ForEach(popup => popup.Close());
			Run("ПоказатьОкно()", "ВосстановитьОкно()", "Скрыть()", "ОчиститьМеню()");
		}

		[Test]
		public void Load_GivesVersionNameMenuAndEventDepth()
		{
			// After loading, the menu holds only the built-in "Открыть" item. The event buffer
			// depth the add-in set is read back through the Connection it was handed.
			Assert.That(startup, Does.Contain("GetInfo: 2000, RegisterExtensionAs: Tray1C"));
			Assert.That(Menu(), Is.EqualTo(new[] { "Открыть" }));
			int depth = 0;
			V8Data.AsyncEvent.GetEventBufferDepth(ref depth);
			Assert.That(depth, Is.EqualTo(255));
		}

		[Test]
		public void Names_FindEachPropertyAndMethodByBothNamesAndUnknownGivesMinusOne()
		{
			// Each row lists the names that must map to the row's index, so "Icon" and "Иконка"
			// both give 1. The final row "Нет" is unknown and must give -1, which is why the
			// counts are compared with Length - 1.
			string[][] props =
			{
				new[] { "МигатьВТрее", "Flash" }, new[] { "Иконка", "Icon" }, new[] { "Заголовок", "Text" },
				new[] { "МигатьВПанелиЗадач", "FlashInTaskBar" }, new[] { "НомерСтандартнойИконки", "IndexIcon" },
				new[] { "ПоказыватьВПанелиЗадач", "ShowInTaskBar" }, new[] { "ВыводитьСлужебныеСообщения", "ShowMessageWindow" },
				new[] { "ВыводитьЯзыкВвода" }, new[] { "Нет" }
			};
			string[][] methods =
			{
				new[] { "ОКомпоненте", "About" }, new[] { "Показать", "Show" }, new[] { "Скрыть", "Hide" },
				new[] { "СвернутьОкно", "MinimizeWindow" }, new[] { "РазвернутьОкно", "MaximizeWindow" },
				new[] { "ВосстановитьОкно", "RestoreWindow" }, new[] { "СкрытьОкно", "HideWindow" },
				new[] { "ПоказатьОкно", "ShowWindow" }, new[] { "Сообщить", "Message" }, new[] { "Мигать", "Flash" },
				new[] { "ДобавитьВМеню", "AddMenu" }, new[] { "ДобавитьПодменю", "AddSubMenu" }, new[] { "Закрыть", "Close" },
				new[] { "ОчиститьМеню", "ClearMenu" }, new[] { "УстановитьЗаголовокОкна", "SetWindowText" },
				new[] { "ВсплывающееСообщение", "PopupMessage" }, new[] { "ВсплывающееОкно", "PopupWindow" }, new[] { "Нет" }
			};
			int count = 0;
			Extender.GetNProps(ref count);
			Assert.That(count, Is.EqualTo(props.Length - 1));
			Extender.GetNMethods(ref count);
			Assert.That(count, Is.EqualTo(methods.Length - 1));
			for (int i = 0; i < props.Length; i++)
			{
				foreach (string name in props[i])
				{
					int num = 0;
					Extender.FindProp(name, ref num);
					Assert.That(num, Is.EqualTo(i < props.Length - 1 ? i : -1), name);
				}
			}
			for (int i = 0; i < methods.Length; i++)
			{
				foreach (string name in methods[i])
				{
					int num = 0;
					Extender.FindMethod(name, ref num);
					Assert.That(num, Is.EqualTo(i < methods.Length - 1 ? i : -1), name);
				}
			}
		}

		[Test]
		public void TrayIcon_ShowsHidesAndPicksBuiltInOrFileIcons()
		{
			// Index 5 must show resource _1С_5. Icons are compared by a single pixel through
			// ColorOf.
			Run("НомерСтандартнойИконки = 5", "Показать()");
			Assert.That(AddIn.notifyIcon.Visible, Is.True);
			Assert.That(IconColor(), Is.EqualTo(ColorOf(Resources._1С_5)));
			string path = Path.Combine(Path.GetTempPath(), "tray1c-test.ico");
			using (FileStream file = File.Create(path))
			{
				Resources._1С_6.Save(file);
			}
			// The Icon property reads back the file path that was set, printed by Run as "= " plus
			// the value and a newline.
			Assert.That(Run($"Иконка = \"{path}\"", "Иконка"), Is.EqualTo($"= {path}\n"));
			Assert.That(IconColor(), Is.EqualTo(ColorOf(Resources._1С_6)));
			Run("Скрыть()");
			Assert.That(AddIn.notifyIcon.Visible, Is.False);
		}

		[Test]
		public void TrayIcon_IndexOutOfRangeShowsIcon3AndABadFileKeepsTheOldIcon()
		{
			// The out-of-range index 9 reads back unchanged while the icon shown is _1С_3. A
			// missing file then prints an error and leaves both the icon and the Icon property as
			// they were.
			Assert.That(Run("НомерСтандартнойИконки = 9", "НомерСтандартнойИконки"), Is.EqualTo("= 9\n"));
			Assert.That(IconColor(), Is.EqualTo(ColorOf(Resources._1С_3)));
			Assert.That(Run("Иконка = \"/нет/такого.ico\""), Does.StartWith("Ошибка: "));
			Assert.That(IconColor(), Is.EqualTo(ColorOf(Resources._1С_3)));
			Assert.That(Run("Иконка"), Does.Not.Contain("такого"));
		}

		[Test]
		public void Title_IsTheTooltipAndReadsBack()
		{
			Assert.That(Run("Заголовок = \"Учёт\"", "Заголовок"), Is.EqualTo("= Учёт\n"));
			Assert.That(AddIn.notifyIcon.Text, Is.EqualTo("Учёт"));
		}

		[Test]
		public void Blinking_SwapsTheIconWithItsGreyCopyAndFlashesTheWindow()
		{
			Run("НомерСтандартнойИконки = 1", "Показать()", "МигатьВТрее = Истина", "МигатьВПанелиЗадач = Истина", "Мигать(Истина)");
			int flashes = User32.GetFlashCount(platform.MainWindow);
			HashSet<bool> grey = new HashSet<bool>();
			// Thirty samples taken 50 ms apart let blinking run, because "!пауза" pumps the
			// message loop. Both a grey pixel (R = G = B, as ImageEdit's matrix gives) and a
			// coloured pixel must be seen.
			for (int i = 0; i < 30; i++)
			{
				Run("!пауза 50");
				Color color = IconColor();
				grey.Add(color.R == color.G && color.G == color.B);
			}
			Run("Мигать(Ложь)", "МигатьВПанелиЗадач = Ложь");
			Assert.That(grey, Is.EquivalentTo(new[] { true, false }));
			// The window's flash count must have risen while taskbar flashing was on. After
			// blinking stops, the original coloured _1С_1 icon must be back.
			Assert.That(User32.GetFlashCount(platform.MainWindow), Is.GreaterThan(flashes));
			Assert.That(IconColor(), Is.EqualTo(ColorOf(Resources._1С_1)));
		}

		[Test]
		public void Message_ShowsABalloonTip()
		{
			Run("Показать()", "Сообщить(\"Текст шара\", \"Шар\", 2, 3000)");
			// Takes the latest BalloonWindow form by type name and reads its private title, text
			// and icon fields. The icon argument 2 is expected to give ToolTipIcon.Warning.
			Form balloon = Application.OpenForms.Cast<Form>().Last(form => form.GetType().Name == "BalloonWindow");
			Assert.That(new[] { "title", "text", "icon" }.Select(field => balloon.GetType().GetField(field, Hidden).GetValue(balloon)),
				Is.EqualTo(new object[] { "Шар", "Текст шара", ToolTipIcon.Warning }));
			balloon.Close();
		}

		[Test]
		public void Menu_AddsItemsAndSubmenusSendsClicksAndClears()
		{
			// Builds a top level of Отчёт, a separator and the submenu Сервис, with Журналы under
			// Сервис and Настройки under Журналы. That is why index 3, then child 0, then child 0
			// reaches Настройки.
			Run("ДобавитьВМеню(\"Отчёт\", \"\")", "ДобавитьВМеню(\"-\", \"\")", "ДобавитьПодменю(\"Сервис\", \"\")",
				"ДобавитьПодменю(\"Журналы\", \"Сервис\")", "ДобавитьВМеню(\"Настройки\", \"Журналы\")");
			Assert.That(Menu(), Is.EqualTo(new[] { "Открыть", "Отчёт", "-", "Сервис" }));
			MenuItem settings = AddIn.notifyIcon.ContextMenu.MenuItems[3].MenuItems[0].MenuItems[0];
			Assert.That(settings.Text, Is.EqualTo("Настройки"));
			// A click raises an external event whose source is Tray1C, whose message is Меню and
			// whose data is the item's caption.
			Assert.That(Capture(settings.PerformClick), Is.EqualTo("Событие: Tray1C, Меню, Настройки\n"));
			Run("ОчиститьМеню()");
			Assert.That(Menu(), Is.EqualTo(new[] { "Открыть" }));
		}

		[Test]
		public void Menu_BuiltInCaptionsActOnTheWindow()
		{
			Run("ДобавитьВМеню(\"Свернуть\", \"\")");
			// An added "Свернуть" item minimizes the window and reports only the window event.
			// "Открыть" on a hidden window reports Открыто, then the menu event, then Развернуто,
			// and leaves showCmd at 3.
			Assert.That(Click("Свернуть"), Is.EqualTo("Событие: Tray1C, Окно, Свернуто\n"));
			Run("СкрытьОкно()");
			Assert.That(Click("Открыть"), Is.EqualTo("Событие: Tray1C, Окно, Открыто\nСобытие: Tray1C, Меню, Открыть\nСобытие: Tray1C, Окно, Развернуто\n"));
			Assert.That(Run("!состояние"), Does.Contain("видимо: да, состояние: 3"));
		}

		[Test]
		public void Menu_UnderAnUnknownParentAddsNothing()
		{
			// An unknown parent in ДобавитьПодменю reports an error yet still returns Истина.
			// ДобавитьВМеню under an unknown parent returns Истина silently, and neither call adds
			// an item.
			Assert.That(Run("ДобавитьПодменю(\"А\", \"Нет\")"), Is.EqualTo("Ошибка: Не найдено подменю: Нет\n= Истина\n"));
			Assert.That(Run("ДобавитьВМеню(\"Б\", \"Нет\")"), Is.EqualTo("= Истина\n"));
			Assert.That(Menu(), Is.EqualTo(new[] { "Открыть" }));
		}

		[Test]
		public void Menu_DoubleClickOnTheIconOpensTheWindow()
		{
			Run("СкрытьОкно()");
			// A double click on the icon must restore a hidden window to state 1 and also raise
			// the "Открыть" menu event.
			string output = Capture(() => typeof(NotifyIcon).GetMethod("OnDoubleClick", Hidden).Invoke(AddIn.notifyIcon, new object[] { EventArgs.Empty }));
			Assert.That(output, Is.EqualTo("Событие: Tray1C, Окно, Восстановлено\nСобытие: Tray1C, Меню, Открыть\n"));
			Assert.That(Run("!состояние"), Does.Contain("видимо: да, состояние: 1"));
		}

		[Test]
		public void MainWindow_ChangesStateAndTitle()
		{
			// showCmd reads 2 after minimizing, 3 after maximizing and 1 after restoring. Hiding
			// changes only visibility.
			Assert.That(Run("СвернутьОкно()", "!состояние"), Does.Contain("Окно, Свернуто").And.Contain("видимо: да, состояние: 2"));
			Assert.That(Run("РазвернутьОкно()", "!состояние"), Does.Contain("Окно, Развернуто").And.Contain("состояние: 3"));
			Assert.That(Run("ВосстановитьОкно()", "!состояние"), Does.Contain("Окно, Восстановлено").And.Contain("состояние: 1"));
			Assert.That(Run("СкрытьОкно()", "!состояние"), Does.Contain("Окно, Скрыто").And.Contain("видимо: нет"));
			Assert.That(Run("ПоказатьОкно()", "!состояние"), Does.Contain("Окно, Открыто").And.Contain("видимо: да"));
			Assert.That(Run("УстановитьЗаголовокОкна(\"Учёт\")", "!состояние"), Does.Contain("Окно: \"Учёт\""));
			// The title is set back because the main window is shared by every test and Reset
			// leaves the title alone.
			Run("УстановитьЗаголовокОкна(\"1С:Предприятие\")");
		}

		[Test]
		public void MinimizedWindow_GoesToTheTrayUnlessShownInTheTaskBar()
		{
			// "!свернуть" minimizes the window and sends WM_SIZE with SIZE_MINIMIZED.
			// NativeWindowEx turns that into HideWindow only when ПоказыватьВПанелиЗадач is false.
			Assert.That(Run("ПоказыватьВПанелиЗадач = Истина", "!свернуть", "!состояние"), Does.Not.Contain("Скрыто").And.Contain("видимо: да, состояние: 2"));
			Run("ВосстановитьОкно()");
			Assert.That(Run("ПоказыватьВПанелиЗадач = Ложь", "!свернуть", "!состояние"), Does.Contain("Окно, Скрыто").And.Contain("видимо: нет"));
		}

		[Test]
		public void PopupMessage_ShowsTextAndLinkAndClosesOnTheLinkOrAfterTimeout()
		{
			Run("ВсплывающееСообщение(\"Текст\", \"Заголовок\", 1, \"e1c://ссылка\")", "ВсплывающееСообщение(\"Ещё\", \"\", 1, \"\")");
			Popup popup = Popups()[0];
			Assert.That(new[] { popup.TextZagolovok, popup.TextMessage }, Is.EqualTo(new[] { "Заголовок", "Текст" }));
			// The second pop-up is stacked directly above the first, its Bottom equal to the
			// first's Top.
			Assert.That(Popups()[1].Bottom, Is.EqualTo(popup.Top));
			LinkLabel link = popup.Controls.OfType<LinkLabel>().Single();
			Assert.That(Capture(() => typeof(LinkLabel).GetMethod("OnLinkClicked", Hidden).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) })),
				Is.EqualTo("Событие: Tray1C, Ссылка, e1c://ссылка\n"));
			// Clicking the link raises event Ссылка with the link text and disposes that pop-up.
			// The other pop-up, with timeout argument 1, must have closed within the 1500 ms
			// pause, bringing countPopup back to 0.
			Assert.That(popup.IsDisposed);
			Run("!пауза 1500");
			Assert.That(Popups(), Is.Empty);
			Assert.That(AddIn.countPopup, Is.EqualTo(0));
		}

		[Test]
		public void PopupWindow_ShowsThePlatformWindowsTextAndNothingForAnUnknownTitle()
		{
			// "!окно" creates a V8Window titled Документ that holds an Edit with the text.
			// ВсплывающееОкно shows that text under the title, and an unknown title opens no
			// pop-up, so Single finds exactly one.
			Run("!окно Документ | Проведён документ №1", "ВсплывающееОкно(\"Документ\", 5, \"\")", "ВсплывающееОкно(\"Нет такого\", 5, \"\")");
			Popup popup = Popups().Single();
			Assert.That(new[] { popup.TextZagolovok, popup.TextMessage.Trim() }, Is.EqualTo(new[] { "Документ", "Проведён документ №1" }));
		}

		[Test]
		public void ServiceMessages_PopUpOneAtATimeAndOpenTheWindowOnClick()
		{
			// The window is found first with no list in it: the search goes on until the list is there.
			Assert.That(Run("!сообщить", "ВыводитьСлужебныеСообщения = Истина", "!пауза 1500"), Is.Empty);
			Run("!сообщить Первое", "!пауза 1500", "!сообщить Второе", "!сообщить Третье");
			Run("ВыводитьСлужебныеСообщения = Ложь", "СкрытьОкно()");
			// Exactly one service-message pop-up must be open, holding the first two messages.
			// Clicking it restores the window and disposes the pop-up.
			Popup popup = Popups().Single();
			Assert.That(new[] { popup.TextZagolovok, popup.TextMessage.Trim() }, Is.EqualTo(new[] { "Служебные сообщения", "Первое\nВторое" }));
			string output = Capture(() => typeof(Control).GetMethod("OnClick", Hidden).Invoke(popup, new object[] { EventArgs.Empty }));
			Assert.That(output, Is.EqualTo("Событие: Tray1C, Окно, Восстановлено\n"));
			Assert.That(popup.IsDisposed);
		}

		[Test]
		public void InputLanguage_IsDrawnOnTheStatusBarAgainAfterRepaintAndLanguageChange()
		{
			// The status bar is cleared to white first, so only the add-in's drawing can have the
			// separator colour.
			Platform.Paint(platform.StatusBar, Color.White);
			Run("ВыводитьЯзыкВвода = Истина");
			Assert.That(Separators(), Is.EqualTo(1));
			// "!перерисовать" clears the bar to white before sending WM_PAINT, so the one
			// separator counted afterwards must have been drawn again.
			Run("!перерисовать");
			Assert.That(Separators(), Is.EqualTo(1));
			Platform.Paint(platform.StatusBar, Color.White);
			Run("!язык");
			Assert.That(Separators(), Is.EqualTo(1));
			Run("ВыводитьЯзыкВвода = Ложь", "!перерисовать", "!язык");
			Assert.That(Separators(), Is.EqualTo(0));
		}

		[Test]
		public void About_GivesTheAssemblysTitleProductVersionAndOwner()
		{
			Assert.That(Run("ОКомпоненте()"), Is.EqualTo("= About Tray1C\nTray1C\nVersion 2.0.0.0\nCopyright © Drarolor\nDrarolor\n\n"));
		}

		[Test]
		public void Close_ReturnsTrueAndDoesNothingElse()
		{
			Run("Показать()");
			string before = Run("!состояние");
			// Закрыть returns Истина and leaves the window state, title, flash count and icon
			// visibility exactly as they were.
			Assert.That(Run("Закрыть()"), Is.EqualTo("= Истина\n"));
			Assert.That(Run("!состояние"), Is.EqualTo(before));
			Assert.That(AddIn.notifyIcon.Visible, Is.True);
		}

		[Test]
		public void New_WrapsAPlatformObjectAndAFailingCallGoesToThePlatform()
		{
			// Новый wraps an object made through AppDispatch.NewObject, and Тип gives back the
			// kind passed in. ВыполнитьФункцию and ПолучитьПараметр call a method and read a
			// property on it late-bound.
			Assert.That(Run("Новый(\"Справочник.Товары\").Тип"), Is.EqualTo("= Справочник.Товары\n"));
			Assert.That(Run("Новый(\"Справочник.Товары\").ВыполнитьФункцию(\"Метаданные\").ПолучитьПараметр(\"Имя\")"), Is.EqualTo("= Товары\n"));
			// A missing method reports the platform's error and still returns the wrapper, which
			// is printed as "Объект 1С".
			Assert.That(Run("Новый(\"Справочник.Товары\").ВыполнитьФункцию(\"Нет\")"), Is.EqualTo("Ошибка: Method 'Host1C.PlatformObject.Нет' not found.\n= Объект 1С\n"));
			// The platform's objects here are not COM objects: nothing is released, and Новый goes on working.
			Assert.That(Run("УничтожитьОбъект1С()", "Новый(\"Документ.Заказ\").Тип"), Is.EqualTo("= Ложь\n= Документ.Заказ\n"));
		}

		[Test]
		public void GetHandles_ListsADialogsControlsInTabOrder()
		{
			// Three Edit controls are created in order under one dialog, and GetHandles must
			// return them in that order. A zero handle gives null.
			IntPtr dialog = User32.Create("V8Window", "Диалог", platform.MainWindow);
			IntPtr[] controls = { User32.Create("Edit", "1", dialog), User32.Create("Edit", "2", dialog), User32.Create("Edit", "3", dialog) };
			Assert.That(Tray1C.GetHandles(dialog), Is.EqualTo(controls));
			Assert.That(Tray1C.GetHandles(IntPtr.Zero), Is.Null);
		}

		[Test]
		public void WrongParameters_GiveAnErrorAndZero()
		{
			// A string where a number is expected reports an error and gives 0.
			Assert.That(Run("Сообщить(\"Текст\", \"Заголовок\", \"Инфо\", 1000)"), Does.StartWith("Ошибка: ").And.EndWith("\n= 0\n"));
			int num = -1;
			object result = null;
			Array tooFew = new object[] { "Текст" };
			Extender.FindMethod("ВсплывающееСообщение", ref num);
			// Calling CallAsFunc directly skips Platform.Call, which would fill in default values
			// for the missing parameters. With only one argument, the call must report an error,
			// give 0 and open no pop-up.
			Assert.That(Capture(() => Extender.CallAsFunc(num, ref result, ref tooFew)), Does.StartWith("Ошибка: "));
			Assert.That(result, Is.EqualTo(0));
			Assert.That(Popups(), Is.Empty);
		}

		/// <summary>
		/// Returns everything the lines printed, including errors, because Platform.Run catches
		/// exceptions and prints them instead of throwing.
		/// </summary>
		private string Run(params string[] lines)
		{
			return Capture(() => Array.ForEach(lines, platform.Run));
		}

		private static string Capture(Action action)
		{
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				action();
			}
			finally
			{
				// Console.Out is restored in finally, so an action that throws does not leave
				// later output redirected.
				Console.SetOut(console);
			}
			return output.ToString();
		}

		private static List<Popup> Popups()
		{
			return Application.OpenForms.OfType<Popup>().ToList();
		}

		private string[] Menu()
		{
			return AddIn.notifyIcon.ContextMenu.MenuItems.Cast<MenuItem>().Select(item => item.Text).ToArray();
		}

		private string Click(string caption)
		{
			// Clicks the first top-level item with that caption and returns the events it printed.
			return Capture(AddIn.notifyIcon.ContextMenu.MenuItems.Cast<MenuItem>().First(item => item.Text == caption).PerformClick);
		}

		private Color IconColor()
		{
			return ColorOf(AddIn.notifyIcon.Icon);
		}

		private static Color ColorOf(Icon icon)
		{
			// Two icons count as the same when their pixels at (8, 8) match.
			return icon.ToBitmap().GetPixel(8, 8);
		}

		// Columns of the status bar's middle row in the colour of the separator drawn beside the language.
		private int Separators()
		{
			IntPtr hdc = winapi.GetWindowDC(platform.StatusBar);
			// Scans row 10 across the 800-pixel width that User32.Create gives the status bar.
			int count = Enumerable.Range(0, 800).Count(x => User32.GetPixel(hdc, x, 10) == 0xB3C0C5);
			winapi.ReleaseDC(platform.StatusBar, hdc);
			return count;
		}
	}
}
