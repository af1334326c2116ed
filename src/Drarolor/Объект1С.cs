/*
 * Wraps a late-bound object so that property reads and calls by name can be chained, each call
 * giving a new wrapper around its result. Calls go through reflection's InvokeMember. Any
 * exception is passed by message to the parent's Raise1CException. The finalizer releases the held
 * COM reference.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Drarolor
{
	public class Объект1С
	{
		private readonly Tray1C parent;

		public object ТекущийОбъект { get; set; }

		public Объект1С(Tray1C parent)
		{
			this.parent = parent;
		}

		public Объект1С(Tray1C parent, object ТекущийОбъект)
		{
			this.parent = parent;
			this.ТекущийОбъект = ТекущийОбъект;
		}

		/// <summary>
		/// The empty catch ignores any failure while releasing, such as when the value is null or
		/// not a COM object.
		/// </summary>
		~Объект1С()
		{
			try
			{
				Marshal.Release(Marshal.GetIDispatchForObject(ТекущийОбъект));
				Marshal.ReleaseComObject(ТекущийОбъект);
				ТекущийОбъект = null;
			}
			catch { }

			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}

		/// <summary>
		/// The result of ПолноеИмя is turned into text by this class's ToString, so a null result
		/// gives the fixed fallback text.
		/// </summary>
		public string Тип { get { return this.ВыполнитьФункцию("Метаданные").ВыполнитьФункцию("ПолноеИмя").ToString(); } }

		public Объект1С ПолучитьПараметр(string НаименованиеПараметра)
		{
			object p = null;

			try
			{
				p = ТекущийОбъект.GetType().InvokeMember(НаименованиеПараметра, BindingFlags.GetProperty, null, ТекущийОбъект, null);
			}
			catch (Exception e)
			{
				parent.Raise1CException(e.Message);
			}

			// If Raise1CException returns after a failure, this wrapper holds null.
			return new Объект1С(parent, p);
		}

		public Объект1С ВыполнитьФункцию(string НаименованиеФункции, object[] Параметры)
		{
			object p = null;

			try
			{
				// A null Параметры array is passed on as a call with no arguments.
				p = ТекущийОбъект.GetType().InvokeMember(НаименованиеФункции, BindingFlags.InvokeMethod, null, ТекущийОбъект, Параметры);
			}
			catch (Exception e)
			{
				parent.Raise1CException(e.Message);
			}

			return new Объект1С(parent, p);
		}

		public Объект1С ВыполнитьФункцию(string НаименованиеФункции)
		{
			object p = null;

			try
			{
				p = ТекущийОбъект.GetType().InvokeMember(НаименованиеФункции, BindingFlags.InvokeMethod, null, ТекущийОбъект, null);
			}
			catch (Exception e)
			{
				parent.Raise1CException(e.Message);
			}

			return new Объект1С(parent, p);
		}

		public void ВыполнитьПроцедуру(string НаименованиеПроцедуры)
		{
			try
			{
				ТекущийОбъект.GetType().InvokeMember(НаименованиеПроцедуры, BindingFlags.InvokeMethod, null, ТекущийОбъект, null);
			}
			catch (Exception e)
			{
				parent.Raise1CException(e.Message);
			}
		}

		public override string ToString()
		{
			if (ТекущийОбъект == null)
			{
				return "Объект 1С";
			}
			else
			{
				return ТекущийОбъект.ToString();
			}
		}
	}
}
