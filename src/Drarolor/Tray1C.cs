/*
 * Implements a COM add-in for the 1C platform that puts an icon in the notification area, controls
 * the host process's main window and shows balloon tips and popup windows. Init stores the
 * platform connection, builds the icon, its menu and two timers, and locates the main window and
 * its status bar; everything else assumes Init has run. The platform finds properties and methods
 * by name through FindProp and FindMethod, then calls GetPropVal, SetPropVal and CallAsFunc with
 * the returned index. Window and menu actions report back to the 1C script as external events
 * through MessageTo1C. Errors inside calls are turned into platform error entries by
 * Raise1CException rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Drarolor
{
	/// <summary>
	/// The class is exposed to COM under this ProgId, which is the name the platform uses to create
	/// the add-in.
	/// </summary>
	[ComVisible(true),
	ProgId("AddIn.Tray1C"),
	Guid("63A2C832-83AC-4562-89B7-957DFD450563")]
	public class Tray1C : IInitDone,        // Интерфейс инициализации
						  ILanguageExtender // Интерфейс свойств и методов
	{
		//Имя объекта для вывода сообщений в журнал регистраций
		private const string c_AddinName = "Tray1C";
		//Значок в трее
		private Icon trayIcon = Drarolor.Properties.Resources._1С_3;
		/// <summary>
		/// Holds the last value written to IndexIcon as given, even when it is outside 1 to 7 and
		/// the default icon was chosen; GetPropVal returns this raw value.
		/// </summary>
		private int indexIcon = 3;
		//Значок в трее
		internal NotifyIcon notifyIcon;
		//Таймер мигания значка
		private Timer flash;
		//Состояние значка: истина - показывается в трее, ложь - скрытый в трее
		private bool showIcon = false;
		//Мигание в панели задач
		private bool flashInTaskBar = false;
		//Второй значок
		private Icon grayIcon;
		//Файл с иконкой для трея
		private string userIcon;
		//Заголовок окна программы
		private string text1C;
		//Дескриптор текущего окна.
		private window currentWindow;
		/// <summary>
		/// Kept in fields so the wrappers around the main window, the status bar and the message
		/// window stay referenced for as long as the add-in lives.
		/// </summary>
		private NativeWindowEx nativeWindow;
		//Строка состояния
		private window statusbarWindow;
		private StatusBarWindow statusbarNative;
		//Показывать текущий язык ввода в строке состояния
		private bool showInputLanguage = false;
		//Окно предупреждений
		private window messageWindow;
		/// <summary>
		/// Set by GetMessageWindow once the message window and its first child are found; reset by
		/// ShowMsgWindow so that searching starts again.
		/// </summary>
		private MessageWindow nativeMessageWindow;
		private Popup popupMessageWindow;
		private Timer messageWindowTimer;
		private bool showMsgWindow;
		//Используется во всех проках и функциях
		internal bool inTray = false;
		//Показывать значок в панели задач
		public bool showInTaskBar = false;
		/// <summary>
		/// Counter shared with the popup forms; this class never changes it itself.
		/// </summary>
		internal int countPopup = 0;
		private Объект1С Ссылка;
		private string Server;
		//* Свойства, методы 
		//enum Props - список всех свойств компоненты
		private enum Props
		{
			propUseFlash = 0,                            //UseFlash. Индекс свойства = 0
			propIcon,                                    //Icon. 
			propText,                                    //Text. 
			propFlashInTaskBar,                          //FlashInTaskBar
			propIndexIcon,                               //TrayIconIndex
			propShowInTaskBar,                           //ПоказыватьВПанелиЗадач
			propShowMessageWindow,                       //Выводить окно сообщений
			propShowInputLanguage,                       //Выводить язык ввода внизу окна
			/// <summary>
			/// Used as the property count, so a new property must go before LastProp and needs
			/// matching cases in FindProp, GetPropVal and SetPropVal.
			/// </summary>
			LastProp   //Это значение соответствует количеству свойств, возвращаемых в действии GetNProps (8)
		}
		//enum Methods - список всех методов компоненты
		private enum Methods
		{
			methAbout = 0, //ОКомпоненте. Индекс = 0
			methShow,                                    //Показать
			methHide,                                    //Скрыть
			methMinimizeWindow,                          //СвернутьОкно
			methMaximizeWindow,                          //РазвернутьОкно
			methRestoreWindow,                           //ВосстановитьОкно
			methHideWindow,                              //СкрытьОкно
			methShowWindow,                              //ПоказатьОкно
			methMessage,                                 //Сообщить - выполнить сообщение/выход
			methFlash,                                   //Мигать
			methAddMenu,								 //ДобавитьВМеню
			methAddSubMenu,								 //ДобавитьПодменю
			methClose,									 //Закрыть
			methClearMenu,								 //ОчиститьМеню
			methSetWindowText,							//УстановитьЗаголовокОкна
			methPopupMessage,							 //ВсплывающееСообщение
			methPopupWindow,							   //ВсплывающееОкно
			/// <summary>
			/// Gives the count of 17 methods; a new method must be added before this value and
			/// handled in FindMethod, GetNParams and CallAsFunc.
			/// </summary>
			LastMethod  //Последнее значение соответствует количеству методов, возвращаемых в действии GetNMethods
		}
		//Конструктор
		public Tray1C()
		{
		}
		// ИНТЕРФЕЙС ИНИЦИАЛИЗАЦИИ
		//Инициализация
		void IInitDone.Init(
			[MarshalAs(UnmanagedType.IDispatch)] object pConnection) //Это значение указывает на внешний интерфейс, вызвавший объект.
		{
			//Сохранить указатель на ссылку
			V8Data.V8Object = pConnection;
			//Установить глубину событий
			V8Data.AsyncEvent.SetEventBufferDepth(255);
			//Создать значок
			notifyIcon = new NotifyIcon()
			{
				ContextMenu = this.CreateMenu()
			};
			// Neither timer is started here: flash runs only once the Flash method enables it, and
			// messageWindowTimer only once ShowMessageWindow is set to true. The icon stays
			// invisible until Show is called.
			notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);

			//Таймер мигания значка в трее
			flash = new Timer
			{
				Interval = 500
			};
			flash.Tick += new System.EventHandler(this.flash_Tick);

			//Таймер показа сообщений
			messageWindowTimer = new Timer
			{
				Interval = 1000
			};
			messageWindowTimer.Tick += new System.EventHandler(this.messageWindowTimer_Tick);

			//Получить текущее окно
			this.GetCurrentWindow();
		}

		//Деинициализация
		void IInitDone.Done()
		{
			// The platform object is released before the timers and the icon are disposed.
			Ссылка = null;
			this.УничтожитьОбъект1С();
			// The icon leaves the tray and the timers stop with the add-in.
			flash.Dispose();
			messageWindowTimer.Dispose();
			notifyIcon.Dispose();
			// Collecting twice around WaitForPendingFinalizers lets objects freed by finalizers be
			// reclaimed in the same pass.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		//Получение информации
		void IInitDone.GetInfo(ref object[] pInfo)
		{
			//Версия компоненты
			pInfo.SetValue(@"2000", 0);

		}

		// ИНТЕРФЕЙС ИНИЦИАЛИЗАЦИИ ================================================================

		// ИНТЕРФЕЙС СВОЙСТВ И МЕТОДОВ ============================================================
		//Свойства
		//*************************************
		void ILanguageExtender.RegisterExtensionAs(ref string bstrExtensionName)
		{
			//Регистрация расширения
			bstrExtensionName = c_AddinName;
		}
		public object V8 { get; set; }
		void ILanguageExtender.GetNProps(ref int plProps)
		{
			//Количество свойств
			plProps = (int)Props.LastProp;
		}
		void ILanguageExtender.FindProp(string bstrPropName, ref int plPropNum)
		{ //По принятому имени свойства возвращается его внутренний индекс.
			// Each property accepts an English and a Russian name, except ВыводитьЯзыкВвода, which
			// has only the Russian one. Any other name yields -1.
			switch (bstrPropName)
			{
				case "Flash":
				case "МигатьВТрее":
					plPropNum = (int)Props.propUseFlash;
					break;
				case "Icon":
				case "Иконка":
					plPropNum = (int)Props.propIcon;
					break;
				case "Text":
				case "Заголовок":
					plPropNum = (int)Props.propText;
					break;
				case "FlashInTaskBar":
				case "МигатьВПанелиЗадач":
					plPropNum = (int)Props.propFlashInTaskBar;
					break;
				case "IndexIcon":
				case "НомерСтандартнойИконки":
					plPropNum = (int)Props.propIndexIcon;
					break;
				case "ShowInTaskBar":
				case "ПоказыватьВПанелиЗадач":
					plPropNum = (int)Props.propShowInTaskBar;
					break;
				case "ShowMessageWindow":
				case "ВыводитьСлужебныеСообщения":
					plPropNum = (int)Props.propShowMessageWindow;
					break;
				case "ВыводитьЯзыкВвода":
					plPropNum = (int)Props.propShowInputLanguage;
					break;
				default:
					plPropNum = -1;
					break;
			};

		}

		void ILanguageExtender.GetPropName(int lPropNum, int lPropAlias, ref string pbstrPropName)
		{//Получить имя свойства (не используется).
			pbstrPropName = "";
		}

		/// <summary>
		/// The error is not thrown; it is only logged with the platform's error log under the
		/// add-in name, so the calling code carries on.
		/// </summary>
		public void Raise1CException(string s)
		{
			ExcepInfo excepInfo = new ExcepInfo
			{
				wCode = 1004,
				scode = 1,
				bstrDescription = s,
				bstrSource = c_AddinName
			};
			V8Data.ErrorLog.AddError(c_AddinName, ref excepInfo);

		}
		void ILanguageExtender.GetPropVal(int lPropNum, ref object pvarPropVal)
		{//Получить значение свойства.
			try
			{
				// Numbers outside the enum leave the value null.
				pvarPropVal = null;
				switch (lPropNum)
				{
					case (int)(Props.propUseFlash): //Номер свойства UseFlash = 0
						pvarPropVal = UseFlash; //Устаналиваем ваше значение, которое будет возвращено.
						break;
					case (int)(Props.propIcon): //Номер свойства Icon = 1
						pvarPropVal = userIcon; //Устаналиваем ваше значение, которое будет возвращено.
						break;
					case (int)(Props.propText): //Номер свойства Text = 2
						pvarPropVal = Text1C; //Устаналиваем ваше значение, которое будет возвращено.
						break;
					case (int)(Props.propFlashInTaskBar): //Номер свойства flashInTaskBar = 3
						pvarPropVal = flashInTaskBar; //Устаналиваем ваше значение, которое будет возвращено.
						break;
					case (int)(Props.propIndexIcon): //Номер свойства TrayIconIndex = 4
						pvarPropVal = indexIcon; //Устаналиваем ваше значение, которое будет возвращено.
						break;
					case (int)(Props.propShowInTaskBar): //Номер свойства showInTaskBar = 5
						pvarPropVal = showInTaskBar; //Устаналиваем ваше значение, которое будет возвращено.
						break;
					case (int)(Props.propShowMessageWindow): //Номер свойства showMessageWindow = 6
						pvarPropVal = showMsgWindow; //Устаналиваем ваше значение, которое будет возвращено.
						break;
					case (int)(Props.propShowInputLanguage): //Номер свойства showInputLanguage = 7
						pvarPropVal = showInputLanguage; //Устаналиваем ваше значение, которое будет возвращено.
						break;
				}
			}
			catch (System.Exception e)
			{
				Raise1CException(e.Message);
			}
		}
		void ILanguageExtender.SetPropVal(int lPropNum, ref object varPropVal)
		{ //Установить значение свойства.
			// There is no try/catch here, so a value of the wrong type, for example a number for
			// Icon, makes the direct cast throw into the caller instead of going through
			// Raise1CException.
			switch (lPropNum)
			{

				case (int)Props.propUseFlash:
					UseFlash = GetBoolValue(varPropVal);
					break;
				case (int)Props.propIcon:
					UserIcon = (string)varPropVal;
					break;
				case (int)Props.propText:
					Text1C = (string)varPropVal;
					break;
				case (int)Props.propFlashInTaskBar:
					flashInTaskBar = GetBoolValue(varPropVal);
					break;
				case (int)Props.propIndexIcon:
					IndexIcon = (int)varPropVal;
					break;
				case (int)Props.propShowInTaskBar:
					showInTaskBar = GetBoolValue(varPropVal);
					break;
				case (int)Props.propShowMessageWindow:
					ShowMsgWindow = GetBoolValue(varPropVal);
					break;
				case (int)Props.propShowInputLanguage:
					showInputLanguage = GetBoolValue(varPropVal);
					// Switching the language display on paints it at once; switching it off only
					// stops later painting and leaves the text already drawn.
					this.ShowInputLanguageInStatusbar();
					break;
				default:
					break;
			}
		}
		void ILanguageExtender.IsPropReadable(int lPropNum, ref bool pboolPropRead)
		{ //Видимо ли свойство?
			pboolPropRead = true;
		}

		void ILanguageExtender.IsPropWritable(int lPropNum, ref bool pboolPropWrite)
		{ //Записываемо ли свойство?
			pboolPropWrite = true;
		}

		// Методы (процедуры, функции)
		void ILanguageExtender.GetNMethods(ref int plMethods)
		{ //Количество методов.
			plMethods = (int)Methods.LastMethod;
		}
		void ILanguageExtender.FindMethod(string bstrMethodName, ref int plMethodNum)
		{ // По принятому имени метода возвращается его внутренний индекс.
			// Unknown names keep -1 so the platform can report the method as missing.
			plMethodNum = -1;
			switch (bstrMethodName)
			{


				case "СкрытьОкно":
				case "HideWindow":
					plMethodNum = (int)Methods.methHideWindow;
					break;
				case "РазвернутьОкно":
				case "MaximizeWindow":
					plMethodNum = (int)Methods.methMaximizeWindow;
					break;
				case "СвернутьОкно":
				case "MinimizeWindow":
					plMethodNum = (int)Methods.methMinimizeWindow;
					break;
				case "ВосстановитьОкно":
				case "RestoreWindow":
					plMethodNum = (int)Methods.methRestoreWindow;
					break;
				case "ПоказатьОкно":
				case "ShowWindow":
					plMethodNum = (int)Methods.methShowWindow;
					break;
				case "Скрыть":
				case "Hide":
					plMethodNum = (int)Methods.methHide;
					break;
				case "ОКомпоненте":
				case "About":
					plMethodNum = (int)Methods.methAbout;
					break;
				case "Показать":
				case "Show":
					plMethodNum = (int)Methods.methShow;
					break;
				case "Сообщить":
				case "Message":
					plMethodNum = (int)Methods.methMessage;
					break;
				case "Мигать":
				case "Flash":
					plMethodNum = (int)Methods.methFlash;
					break;
				case "ДобавитьВМеню":
				case "AddMenu":
					plMethodNum = (int)Methods.methAddMenu;
					break;
				case "ДобавитьПодменю":
				case "AddSubMenu":
					plMethodNum = (int)Methods.methAddSubMenu;
					break;
				case "Закрыть":
				case "Close":
					plMethodNum = (int)Methods.methClose; break;
				case "ОчиститьМеню":
				case "ClearMenu":
					plMethodNum = (int)Methods.methClearMenu; break;
				case "УстановитьЗаголовокОкна":
				case "SetWindowText":
					plMethodNum = (int)Methods.methSetWindowText;
					break;
				case "ВсплывающееСообщение":
				case "PopupMessage":
					plMethodNum = (int)Methods.methPopupMessage;
					break;
				case "ВсплывающееОкно":
				case "PopupWindow":
					plMethodNum = (int)Methods.methPopupWindow;
					break;
				default:
					break;
			}
		}

		void ILanguageExtender.GetMethodName(int lMethodNum, int lMethodAlias, ref string pbstrMethodName)
		{ //Получить имя метода (не используется).
			pbstrMethodName = "";
		}
		void ILanguageExtender.GetNParams(int lMethodNum, ref int plParams)
		{ //Получить количество параметров по номеру метода.
			// The counts must match the arguments CallAsFunc reads from paParams: Message and
			// PopupMessage read four, PopupWindow three, AddMenu and AddSubMenu two, Flash and
			// SetWindowText one.
			switch (lMethodNum)
			{
				case (int)Methods.methSetWindowText:
					plParams = 1; break;
				case (int)Methods.methAddMenu:
					plParams = 2; break;
				case (int)Methods.methAddSubMenu:
					plParams = 2; break;
				case (int)Methods.methFlash:
					plParams = 1; break;
				case (int)Methods.methMessage:
					plParams = 4; break;
				case (int)Methods.methPopupMessage:
					plParams = 4; break;
				case (int)Methods.methPopupWindow:
					plParams = 3; break;
				default:
					plParams = 0; break;
			}
		}
		void ILanguageExtender.GetParamDefValue(int lMethodNum, int lParamNum, ref object pvarParamDefValue)
		{ //Получить значения параметров (не используется в 1С). 
		  //Возвращает значения параметров по умолчанию.
			if (lMethodNum == (int)Methods.methAbout && lParamNum == 0)
			{
				pvarParamDefValue = "";// Значение параметра для метода ОКомпоненте
				return;
			}
			pvarParamDefValue = null;

		}
		/// <summary>
		/// Every method counts as a function and returns a value.
		/// </summary>
		void ILanguageExtender.HasRetVal(int lMethodNum, ref bool pboolRetValue)
		{
			//Возвращает истину, если номер метода соответствует функции
			pboolRetValue = true;
		}

		void ILanguageExtender.CallAsProc(int lMethodNum, ref System.Array paParams)
		{ //Все методы вызываются как функции
		}

		void ILanguageExtender.CallAsFunc(int lMethodNum, ref object pvarRetValue, ref System.Array paParams)
		{ //Функция
			try
			{
				// Any method number without a case returns 0.
				pvarRetValue = 0;
				switch (lMethodNum)
				{
					case (int)Methods.methAbout:
						{
							pvarRetValue = About.GetAboutInfo();
							break;
						}
					case (int)Methods.methShow:
						{
							Show();
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methHide:
						{
							Hide();
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methHideWindow:
						{
							HideWindow();
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methMaximizeWindow:
						{
							MaximizeWindow();
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methMinimizeWindow:
						{
							MinimizeWindow();
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methRestoreWindow:
						{
							RestoreWindow();
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methShowWindow:
						{
							ShowWindow();
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methMessage:
						{
							// Parameters are cast directly, so a value of the wrong type throws,
							// and the catch below reports it through Raise1CException.
							string caption = (string)paParams.GetValue(0);
							string message = (string)paParams.GetValue(1);
							int icon = (int)paParams.GetValue(2);
							int timeout = (int)paParams.GetValue(3);
							ShowMessage(timeout, message, caption, icon);
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methPopupMessage:
						{
							// Here the message is read from argument 0 and the title from argument
							// 1.
							string title = (string)paParams.GetValue(1);
							string message = (string)paParams.GetValue(0);

							int timeout = (int)paParams.GetValue(2);
							string link = (string)paParams.GetValue(3);
							ShowPopupMessage(timeout, title, message, link);
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methPopupWindow:
						{
							string title = (string)paParams.GetValue(0);
							int timeout = (int)paParams.GetValue(1);
							string link = (string)paParams.GetValue(2);
							ShowPopupWindow(title, timeout, link);
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methFlash:
						{
							// The timer only schedules ticks; whether the tray icon blinks is
							// controlled separately by the Flash property (UseFlash) and taskbar
							// flashing by FlashInTaskBar. Turning it off puts back the coloured
							// icon, so the icon cannot stay grey.
							flash.Enabled = GetBoolValue(paParams.GetValue(0));
							if (!flash.Enabled && notifyIcon != null)
							{
								notifyIcon.Icon = trayIcon;
							}
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methAddMenu:
						{
							AddMenu((string)paParams.GetValue(0), (string)paParams.GetValue(1));
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methAddSubMenu:
						{
							AddSubMenu((string)paParams.GetValue(0), (string)paParams.GetValue(1));
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methClose:
						{
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methClearMenu:
						{
							if (notifyIcon != null)
							{
								// Clearing replaces the whole menu with a new one that has only
								// the default item, which drops all items and submenus that were
								// added.
								notifyIcon.ContextMenu = this.CreateMenu();
							}
							pvarRetValue = true;
							break;
						}
					case (int)Methods.methSetWindowText:
						{
							currentWindow.SetWindowText((string)paParams.GetValue(0));
							pvarRetValue = true;
							break;
						}
				}
			}
			catch (Exception e)
			{
				Raise1CException(e.Message);
			}
		}
		/// <summary>
		/// Fetches the platform's AppDispatch object once, through late binding on the connection,
		/// and keeps it in V8; each call then builds an object of the given kind through NewObject
		/// and wraps it. Either failure is reported and returns null.
		/// </summary>
		public Объект1С Новый(string видОбъекта)
		{
			if (V8 == null)
			{
				try
				{
					V8 = V8Data.V8Object.GetType().InvokeMember("AppDispatch", System.Reflection.BindingFlags.GetProperty, null, V8Data.V8Object, null);

				}
				catch (Exception e) { Raise1CException(e.Message); return null; }
			}
			Объект1С Ссылка = new Объект1С(this);
			try
			{
				Ссылка.ТекущийОбъект = V8.GetType().InvokeMember("NewObject", System.Reflection.BindingFlags.GetProperty, null, V8, new object[1] { видОбъекта });
			}
			catch (Exception e) { Raise1CException(e.Message); return null; }

			return Ссылка;
		}

		public bool УничтожитьОбъект1С()
		{
			bool Результат = false;
			try
			{
				// GetIDispatchForObject adds a COM reference, and Release takes it back, so only
				// ReleaseComObject changes the wrapper's count. If any step throws, the exception
				// is swallowed and the result stays false.
				System.Runtime.InteropServices.Marshal.Release(System.Runtime.InteropServices.Marshal.GetIDispatchForObject(V8));
				Marshal.ReleaseComObject(V8);
				V8 = null;
				Результат = true;
			}
			catch { }
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			return Результат;
		}

		internal void MessageTo1C(string caption, string message)
		{
			// Each event reaches the 1C script with the add-in name as source and the caption and
			// message as its two text parts, for example ("Окно", "Свернуто").
			if (V8Data.AsyncEvent != null)//в сеансе присоединен обработчик 
			{
				V8Data.AsyncEvent.ExternalEvent(c_AddinName, caption, message);
			}
		}
		//Создать меню
		private ContextMenu CreateMenu()
		{
			//Создать контекстное меню трея
			ContextMenu cm = new ContextMenu();
			//Создать элемент для открытия окна 1С
			MenuItem item = new MenuItem("Открыть", new EventHandler(this.menu_Click));

			//Добавляем элемент в контекстное меню
			cm.MenuItems.Add(item);

			// The menu starts with the single item Открыть, which menu_Click handles as opening
			// and maximising the window.
			return cm;
		}
		private int IndexIcon
		{
			set
			{
				indexIcon = value;
				// Values 1 to 7 select the matching built-in icon; any other value, such as 0 or
				// 9, falls back to icon 3. The grey flashing copy is not rebuilt here, only by the
				// next Show or Icon assignment.
				switch (indexIcon)
				{
					case 1:
						trayIcon = Drarolor.Properties.Resources._1С_1;
						break;
					case 2:
						trayIcon = Drarolor.Properties.Resources._1С_2;
						break;
					case 3:
						trayIcon = Drarolor.Properties.Resources._1С_3;
						break;
					case 4:
						trayIcon = Drarolor.Properties.Resources._1С_4;
						break;
					case 5:
						trayIcon = Drarolor.Properties.Resources._1С_5;
						break;
					case 6:
						trayIcon = Drarolor.Properties.Resources._1С_6;
						break;
					case 7:
						trayIcon = Drarolor.Properties.Resources._1С_7;
						break;
					default:
						trayIcon = Drarolor.Properties.Resources._1С_3;
						break;
				}
				if (notifyIcon != null)
				{
					notifyIcon.Icon = trayIcon;
				}
			}
		}
		private void menu_Click(object sender, EventArgs e)
		{
			//Событие по клику на пунктах меню

			MenuItem mi = (MenuItem)sender;
			// Items are told apart by their visible text. Any text without a case, which includes
			// every item added through AddMenu, is forwarded to the script as a ("Меню", text)
			// event.
			switch (mi.Text)
			{
				case "Показать":
					this.ShowWindow();
					break;
				case "Скрыть":
					this.HideWindow();
					break;
				case "Свернуть":
					this.MinimizeWindow();
					break;
				case "Открыть":
				case "Развернуть":
					// If the window was hidden to the tray, it is shown again before it is
					// maximised.
					if (inTray)
					{
						this.ShowWindow();
					}
					this.MessageTo1C("Меню", "Открыть");
					MaximizeWindow();
					break;
				case "Восстановить":
					RestoreWindow();
					break;
				default:
					this.MessageTo1C("Меню", mi.Text);
					break;
			}
		}

		private void AddMenu(string text, string subMenu)
		{
			if (notifyIcon == null)
			{
				return;
			}
			// With a parent name, the item is added under the first menu whose text matches; if no
			// such menu exists, nothing happens and no error is raised. "-" adds a separator
			// instead of a clickable item.
			if (subMenu != "")
			{ //Добавление в подменю
				MenuItem item = FindMenu(subMenu, notifyIcon.ContextMenu.MenuItems);
				if (item != null)
				{
					AddMenu(text, item);
				}
			}
			else
			{
				if (text == "-")
				{
					notifyIcon.ContextMenu.MenuItems.Add("-");
				}
				else
				{
					notifyIcon.ContextMenu.MenuItems.Add(text, new EventHandler(this.menu_Click));
				}
			}
		}

		private void AddMenu(string text, Menu item)
		{//Добавление в подменю
			if (text == "-")
			{
				item.MenuItems.Add("-");
			}
			else
			{
				item.MenuItems.Add(text, new EventHandler(this.menu_Click));
			}
		}

		private void AddSubMenu(string text, string subMenu)
		{
			if (notifyIcon == null)
			{
				return;
			}
			if (subMenu != "")
			{
				// Unlike AddMenu, a missing parent here is reported as an error.
				MenuItem item = FindMenu(subMenu, notifyIcon.ContextMenu.MenuItems);
				if (item != null)
				{
					AddSubMenu(text, subMenu, item);
					return;
				}

				Raise1CException("Не найдено подменю: " + subMenu);
			}
			else
			{
				// Submenu entries get no click handler, so they act only as containers that
				// AddMenu can later fill by name.
				notifyIcon.ContextMenu.MenuItems.Add(text);
			}
		}

		private static void AddSubMenu(string text, string subMenu, Menu item)
		{//Добавление в подменю
			item.MenuItems.Add(text);
		}

		//Найти подменю с заданным тектом в заващевленном списке
		private static MenuItem FindMenu(string text, Menu.MenuItemCollection items)
		{
			// Searches depth-first, checking each item before its children, so with duplicate
			// texts the first match in menu order wins.
			foreach (MenuItem item in items)
			{
				if (item.Text == text)
				{
					return item;
				}
				MenuItem result = FindMenu(text, item.MenuItems);
				if (result != null)
				{
					return result;
				}
			}
			return null;
		}

		//Заголовок окна и всплывающей подсказки в трее
		private string Text1C
		{
			get
			{
				return text1C;
			}
			set
			{
				text1C = value;
				// The tray tooltip follows the title; the main window caption is changed
				// separately through SetWindowText.
				if (notifyIcon != null)
				{
					//Текст в трее
					notifyIcon.Text = text1C;
				}
			}
		}
		//Признак использования мигания
		private bool UseFlash { get; set; }
		//Пользовательская иконка
		private string UserIcon
		{
			set
			{
				// If loading fails, the error is reported and both the previous icon and the
				// previous path stay in place.
				try
				{
					// Загружаем иконку из файла
					trayIcon = new Icon(value);
				}
				catch (Exception e)
				{
					Raise1CException(e.Message);
					return;
				}
				userIcon = value;
				if (notifyIcon != null)
				{
					notifyIcon.Icon = trayIcon;
				}
				// Rebuilds the grey copy so that flashing alternates with the new icon.
				SetIcon();
			}
		}

		private bool ShowMsgWindow
		{
			set
			{
				showMsgWindow = value;
				// Turning the option off only stops the search timer and keeps any window already
				// found. Turning it on clears the references so that the next ticks search for the
				// message window again.
				messageWindowTimer.Enabled = showMsgWindow;
				if (!showMsgWindow)
				{
					return;
				}

				messageWindow = null;
				nativeMessageWindow = null;
				popupMessageWindow = null;
			}
		}

		//Методы

		//Показать
		private void Show()
		{
			// The grey copy is rebuilt before each display so that flashing uses the current icon.
			SetIcon();
			if (notifyIcon != null)
			{
				notifyIcon.Icon = trayIcon;
				notifyIcon.Visible = true;
			}
		}

		//Создать вторую иконку для мигания
		private void SetIcon()
		{
			Bitmap bitmap = trayIcon.ToBitmap();
			Image img = ImageEdit.GetGrayscaleImage(bitmap);

			// Only the previous grey icon is disposed; trayIcon may be a shared resource icon and
			// is not touched.
			grayIcon?.Dispose();
			grayIcon = ImageEdit.MakeIcon(img, 16, true);
			img.Dispose();
			bitmap.Dispose();
		}

		//Скрыть иконку
		private void Hide()
		{
			UseFlash = false;
			if (notifyIcon == null)
			{
				return;
			}
			notifyIcon.Visible = false;
		}

		//Обработчик события таймера. Мигание значка в трее
		private void flash_Tick(object obj, EventArgs e)
		{
			// Ticks do nothing while the icon is hidden, and blinking restarts from wherever
			// showIcon stopped.
			if (notifyIcon == null || !notifyIcon.Visible)
			{
				return;
			}
			if (flashInTaskBar)
			{
				winapi.FlashWindow(currentWindow.Handle, true);
			}
			if (UseFlash)
			{
				notifyIcon.Icon = showIcon ? trayIcon : grayIcon;
				showIcon = !showIcon;
			}
		}

		//Получить дескриптор текущего окна
		private void GetCurrentWindow()
		{
			Process proc = Process.GetCurrentProcess();

			//Ищем окно по PID
			List<window> list = window.GetOpenWindows().FindAll(wnd => wnd.GetPID() == (uint)proc.Id);
			// Takes the first top-level window of this process; the same window is also wrapped in
			// NativeWindowEx.
			foreach (window wnd in list)
			{
				if (wnd.GetPID() == (uint)proc.Id)
				{
					currentWindow = wnd;
					nativeWindow = new NativeWindowEx(this, currentWindow);
					break;
				}
			}

			//Ищем строку состояния
			IntPtr hstatus = currentWindow.GetHandleChildWindowByClass("V8CommandBar");
			// The first V8CommandBar child is looked up, then six more lookups each start from the
			// previous handle, so the status bar is the handle returned by the seventh lookup.
			for (int i = 1; i <= 6; i++)
			{
				hstatus = currentWindow.GetHandleChildWindowByClass(hstatus, "V8CommandBar");
			}
			statusbarWindow = new window(hstatus);
			statusbarNative = new StatusBarWindow(this, statusbarWindow);
		}

		//Ищем окно сообщений
		private void GetMessageWindow()
		{
			// The window is found by its caption, and GetMessageWindow returns early while it does
			// not exist, which is what messageWindowTimer repeats every second.
			IntPtr h = currentWindow.GetHandleChildWindow("Служебные сообщения");
			if (h == IntPtr.Zero)
			{
				return;
			}
			messageWindow = new window(h);
			List<IntPtr> list = window.GetChildWindows(h);
			// The first child of the message window is wrapped; until it has one, the timer goes on
			// searching.
			if (list.Count == 0)
			{
				messageWindow = null;
				return;
			}
			nativeMessageWindow = new MessageWindow(this, new window(list[0]));
		}

		internal void ShowMessageWindow()
		{
			// At most one popup for the message window exists at a time; a new one is made only
			// after the previous one has been disposed.
			if (popupMessageWindow != null && !popupMessageWindow.IsDisposed)
			{
				return;
			}
			popupMessageWindow = new Popup(this, 2, messageWindow, true)
			{
				TextZagolovok = "Служебные сообщения",
				Link = ""
			};
			popupMessageWindow.Show();
		}

		private void messageWindowTimer_Tick(object sender, EventArgs e)
		{
			if (messageWindow != null)
			{
				// Searching stops once the window has been found; the timer keeps ticking but does
				// nothing.
				return;
			}
			GetMessageWindow();
		}

		/// <summary>
		/// Walks the dialog's tab groups with GetNextDlgTabItem and, inside each group, its items
		/// with GetNextDlgGroupItem, until the loops come back to their starting handles. The
		/// Contains check keeps each handle once. Returns null for a zero dialog handle and an
		/// empty array when the dialog has no tab item.
		/// </summary>
		public static IntPtr[] GetHandles(IntPtr hDlg)
		{
			// List for controls.
			ArrayList arl = new ArrayList();
			IntPtr hCurrentItem, hFirstInGroup;
			IntPtr[] ItemArray = null;

			if (hDlg != IntPtr.Zero)
			{
				// Get first item on tab (group header).
				hCurrentItem = winapi.GetNextDlgTabItem(hDlg,
						 IntPtr.Zero, false);

				// Save handle as first in tab order.
				hFirstInGroup = hCurrentItem;
				if (hFirstInGroup != IntPtr.Zero)
				{
					do
					{
						// Save starting handle
						IntPtr hStart = hCurrentItem;
						do
						{
							// Add to list
							if (!arl.Contains(hCurrentItem))
							{
								arl.Add(hCurrentItem);
							}

							//Point to next item in this group.
							hCurrentItem = winapi.GetNextDlgGroupItem(hDlg, hCurrentItem, false);
						} while (hCurrentItem != hStart);

						// Go to next group.
						hCurrentItem =
						  winapi.GetNextDlgTabItem(hDlg, hCurrentItem, false);
					} while (hCurrentItem != hFirstInGroup);
				}
				ItemArray = (IntPtr[])arl.ToArray(typeof(IntPtr));
			}
			return ItemArray;
		}

		//Развернуть окно
		internal void MaximizeWindow()
		{
			currentWindow.ShowWindow(winapi.WindowShowStyle.ShowMaximized);
			MessageTo1C("Окно", "Развернуто");
		}

		internal void MinimizeWindow()
		{
			currentWindow.ShowWindow(winapi.WindowShowStyle.Minimize);
			MessageTo1C("Окно", "Свернуто");
		}

		internal void RestoreWindow()
		{
			currentWindow.ShowWindow(winapi.WindowShowStyle.Restore);
			MessageTo1C("Окно", "Восстановлено");
		}

		//Скрыть окно
		internal void HideWindow()
		{
			// inTray marks the window as hidden to the tray, which menu_Click checks before
			// maximising and OpenWindow clears.
			inTray = true;
			currentWindow.ShowWindow(winapi.WindowShowStyle.Hide);
			MessageTo1C("Окно", "Скрыто");
		}
		//Показать окно
		internal void ShowWindow()
		{
			inTray = false;
			currentWindow.ShowWindow(winapi.WindowShowStyle.Show);
			MessageTo1C("Окно", "Открыто");
		}

		internal void OpenWindow()
		{
			inTray = false;
			// Placement is reread here because the user may have resized the window since it was
			// last queried.
			currentWindow.GetSizeAndLocation();
			// A window shown maximised goes back to maximised; any other state is restored.
			if (currentWindow.Placement.showCmd == winapi.WindowShowStyle.ShowMaximized)//Развернуто
			{
				MaximizeWindow();
			}
			else
			{
				RestoreWindow();
			}
		}
		private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			OpenWindow();
			MessageTo1C("Меню", "Открыть");
		}

		//Сообщение для области трея
		private void ShowMessage(int timeout, string title, string txt, int icon)
		{
			ToolTipIcon ti;
			// Codes 0 to 3 map to None, Info, Warning and Error; any other code shows no icon. The
			// timeout is passed to ShowBalloonTip unchanged.
			switch (icon)
			{
				case 0:
					{
						ti = ToolTipIcon.None;
						break;
					}
				case 1:
					{
						ti = ToolTipIcon.Info;
						break;
					}
				case 2:
					{
						ti = ToolTipIcon.Warning;
						break;
					}
				case 3:
					{
						ti = ToolTipIcon.Error;
						break;
					}
				default:
					{
						ti = ToolTipIcon.None;
						break;
					}
			}
			notifyIcon.ShowBalloonTip(timeout, title, txt, ti);
		}

		private void ShowPopupMessage(int timeout, string title, string txt, string link)
		{
			Popup frmPopup = new Popup(this, timeout)
			{
				TextZagolovok = title,
				TextMessage = txt,
				Link = link
			};
			frmPopup.Show();
		}

		private void ShowPopupWindow(string title, int timeout, string link)
		{
			// The popup wraps a child window of the main window found by its caption; if no such
			// child exists, nothing is shown.
			IntPtr h = currentWindow.GetHandleChildWindow(title);
			if (h == IntPtr.Zero)
			{
				return;
			}
			window w = new window(h);

			Popup frmPopup = new Popup(this, timeout, w, false)
			{
				TextZagolovok = title,
				Link = link
			};

			frmPopup.Show();
		}

		private bool GetBoolValue(object value)
		{
			// Accepts the platform's numeric flags "1" and "0" as well as real booleans. Any other
			// value is unboxed as bool, so a string like "true" or a number like 2 throws
			// InvalidCastException.
			switch (value.ToString())
			{
				case "1":
					return true;
				case "0":
					return false;
				default:
					return (bool)value;
			}
		}

		internal void ShowInputLanguageInStatusbar()
		{
			if (!showInputLanguage)
			{
				return;
			}
			// The text is painted onto the status bar's window device context rather than into a
			// control, so it lasts only until the status bar next repaints.
			string lang = System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture.CompareInfo.Name;

			IntPtr hdc = winapi.GetWindowDC(statusbarWindow.Handle);

			Graphics graphics = Graphics.FromHdc(hdc);
			Font font = new Font("Times New Roman", 8);
			SizeF strSize = graphics.MeasureString(lang, font);
			// The offset from the right edge is 104 pixels normally and 80 when maximised.
			// Example: with a status bar 800 wide and text 20 wide, the text is drawn at x 676 and
			// the separator line at x 674.
			int padding = 104;
			currentWindow.GetSizeAndLocation();
			if (currentWindow.Placement.showCmd == winapi.WindowShowStyle.ShowMaximized)//Развернуто
			{
				padding = 80;
			}
			graphics.DrawString(lang, font, Brushes.Black, statusbarWindow.Size.Width - strSize.Width - padding, 4);
			Pen pen = new Pen(Color.FromArgb(197, 192, 179));
			graphics.DrawLine(pen, statusbarWindow.Size.Width - strSize.Width - 2 - padding, 0, statusbarWindow.Size.Width - strSize.Width - 2 - padding, statusbarWindow.Size.Height);
			pen.Dispose();
			font.Dispose();
			graphics.Dispose();
			// The DC from GetWindowDC must be returned with ReleaseDC on the same window handle,
			// after the Graphics built on it has been disposed.
			winapi.ReleaseDC(statusbarWindow.Handle, hdc);
		}
	}
}
