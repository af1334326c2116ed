/*
 * Declares the COM interfaces and the error record through which this component and its host
 * exchange calls, each bound to a fixed GUID. All of them are IUnknown-based, so callers reach
 * members by vtable slot in declaration order, not by name. Every member returns void and hands
 * results back through ref parameters. ILanguageExtender exposes properties and methods by number,
 * and IInitDone receives a connection object in Init.
 */
using System;
using System.Runtime.InteropServices;

[
Guid("3127CA40-446E-11CE-8135-00AA004BB851"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
]
public interface IErrorLog
{
    /// <summary>
    /// The record is passed by reference, so it is marshaled as a pointer to the ExcepInfo layout
    /// below.
    /// </summary>
    void AddError(
        string pszPropName,
        ref ExcepInfo pExcepInfo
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
    void Init([MarshalAs(UnmanagedType.IDispatch)]object pConnection);
    void Done();
    /// <summary>
    /// The array is passed by ref, so the callee can replace it and the caller sees the new array.
    /// </summary>
    void GetInfo(ref object[] pInfo);
}
[
Guid("AB634003-F13D-11d0-A459-004095E1DAEA"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
]
public interface ILanguageExtender
{
    /// <summary>
    /// In an IUnknown-based interface, member order fixes the vtable slot, so inserting or
    /// reordering members shifts every later slot and breaks native callers.
    /// </summary>
    void RegisterExtensionAs([MarshalAs(UnmanagedType.BStr)] ref string bstrExtensionName);
    void GetNProps(ref int plProps);
    void FindProp([MarshalAs(UnmanagedType.BStr)] string bstrPropName, ref int plPropNum);
    void GetPropName(int lPropNum, int lPropAlias, [MarshalAs(UnmanagedType.BStr)] ref string pbstrPropName);
    void GetPropVal(int lPropNum, ref object pvarPropVal);
    void SetPropVal(int lPropNum, ref object varPropVal);
    void IsPropReadable(int lPropNum, ref bool pboolPropRead);
    void IsPropWritable(int lPropNum, ref bool pboolPropWrite);
    void GetNMethods(ref int plMethods);
    void FindMethod([MarshalAs(UnmanagedType.BStr)] string bstrMethodName, ref int plMethodNum);
    void GetMethodName(int lMethodNum, int lMethodAlias, [MarshalAs(UnmanagedType.BStr)] ref string pbstrMethodName);
    void GetNParams(int lMethodNum, ref int plParams);
    void GetParamDefValue(int lMethodNum, int lParamNum, ref object pvarParamDefValue);
    void HasRetVal(int lMethodNum, ref bool pboolRetValue);
    /// <summary>
    /// Arguments arrive as a SAFEARRAY of VARIANTs. Passing it by ref lets the implementation write
    /// changed values back into the caller's array.
    /// </summary>
    void CallAsProc(int lMethodNum, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] ref Array paParams);
    /// <summary>
    /// The result goes into pvarRetValue, not a return value, like every other member here.
    /// </summary>
    void CallAsFunc(int lMethodNum, ref object pvarRetValue, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] ref Array paParams);
}
[
Guid("ab634004-f13d-11d0-a459-004095e1daea"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
]
public interface IAsyncEvent
{
    void SetEventBufferDepth(int lDepth);
    void GetEventBufferDepth(ref int plDepth);
    void ExternalEvent(
        [MarshalAs(UnmanagedType.BStr)] string bstrSource,
        [MarshalAs(UnmanagedType.BStr)] string bstrMessage,
        [MarshalAs(UnmanagedType.BStr)] string bstrData
        );
    void CleanBuffer();
}
/// <summary>
/// Sequential layout keeps the declared field order, which must match the native EXCEPINFO layout
/// field for field. The BStr fields marshal as BSTR pointers.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct ExcepInfo
{
    public short wCode;
    public short wReserved;
    [MarshalAs(UnmanagedType.BStr)] public string bstrSource;
    [MarshalAs(UnmanagedType.BStr)] public string bstrDescription;
    [MarshalAs(UnmanagedType.BStr)] public string bstrHelpFile;
    public int dwHelpContext;
    public IntPtr pvReserved;
    public IntPtr pfnDeferredFillIn;
    public int scode;
}
