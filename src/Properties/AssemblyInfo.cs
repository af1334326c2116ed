using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Tray1C")]
[assembly: AssemblyDescription("Значок, меню и сообщения в области уведомлений для 1С:Предприятия 8")]
[assembly: AssemblyCompany("Drarolor")]
[assembly: AssemblyProduct("Tray1C")]
[assembly: AssemblyCopyright("Copyright © Drarolor")]
[assembly: AssemblyTrademark("")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("2.0.0.0")]
[assembly: InternalsVisibleTo("Tray1C.Tests")]
