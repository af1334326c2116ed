namespace Drarolor
{
	/// <summary>
	/// The platform's connection, handed to Init, and the interfaces the add-in reports through.
	/// </summary>
	public static class V8Data
	{
		private static object v8Object;

		//Соединение с платформой; из него же берутся журнал ошибок и обработчик событий
		public static object V8Object
		{
			get
			{
				return v8Object;
			}
			set
			{
				v8Object = value;
				ErrorLog = value as IErrorLog;
				AsyncEvent = value as IAsyncEvent;
			}
		}

		public static IErrorLog ErrorLog { get; private set; }

		public static IAsyncEvent AsyncEvent { get; private set; }
	}
}
