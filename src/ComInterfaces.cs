using System;
using System.Runtime.InteropServices;

/// <summary>
/// These interfaces are IUnknown-based, so callers bind by slot order. Keep the method order,
/// signatures and GUIDs exactly as declared.
/// </summary>
[
Guid("3127CA40-446E-11CE-8135-00AA004BB851"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
]
public interface IErrorLog
{
    void AddError(
        string pszPropName,
        ref ExcepInfo pExepInfo
        );
}
[
Guid("ab634005-f13d-11d0-a459-004095e1daea"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
]
public interface IStatusLine
{
    void SetStatusLine(string bstrStatusLine);
    void ResetStatusLine();
}
[
Guid("AB634001-F13D-11d0-A459-004095E1DAEA"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
]
public interface IInitDone
{
    /// <summary>
    /// The connection arrives marshalled as IDispatch.
    /// </summary>
    void Init([MarshalAs(UnmanagedType.IDispatch)]object pConnection);
    void Done();
    void GetInfo(ref object[] pInfo);
}
