/*
 * Declares managed views of the Fusion COM interfaces for assembly names and assembly-cache
 * enumeration, plus the flag values passed to them. PreserveSig makes every method return its
 * HRESULT as an int instead of throwing, so callers check the codes themselves. IAssemblyEnum
 * hands out IAssemblyName objects one at a time, and FusionComApiInterop turns each one into a
 * display string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Esd.WinClient.Application.AlsaRioConfig
{
    /// <summary>
    /// Member order must match the native vtable slot order. A COM import declared
    /// InterfaceIsIUnknown is called by position, not by name, so reordering or removing a member
    /// sends every later call to the wrong slot.
    /// </summary>
    [ComImport, Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), CLSCompliant(false)]
    public interface IAssemblyName
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        /*STDMETHODCALLTYPE*/
        int SetProperty(UInt32 PropertyId, IntPtr pvProperty, UInt32 cbProperty);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        /*STDMETHODCALLTYPE*/
        int GetProperty(UInt32 PropertyId, IntPtr /*[out]*/ pvProperty, ref UInt32 /*[in, out]*/ pcbProperty);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        /*STDMETHODCALLTYPE*/
        int Finalize();

        /// <summary>
        /// The length is counted in characters and is both read and written. Passing IntPtr.Zero
        /// with a count of 0 lets the caller learn the required length before allocating, as
        /// GetAssemblyFullName does.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        /*STDMETHODCALLTYPE*/
        int GetDisplayName(IntPtr /*[out]*/ szDisplayName, ref Int32 /*[in, out]*/ pccDisplayName, UInt32 dwDisplayFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        /*STDMETHODCALLTYPE*/
        int BindToObject(Guid refIID, IntPtr /*[in]*/ pUnkSink, IntPtr /*[in]*/ pUnkContext, [MarshalAs(UnmanagedType.LPWStr)]/*[in]*/string szCodeBase, Int64 llFlags, IntPtr pvReserved, Int32 cbReserved, out IntPtr ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        /*STDMETHODCALLTYPE*/
        int GetName(ref Int32 /* [out] */ lpcwBuffer, IntPtr /* [out] */ pwzName);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        /*STDMETHODCALLTYPE*/
        int GetVersion(out Int32 pdwVersionHi, out Int32 pdwVersionLow);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        /*STDMETHODCALLTYPE*/
        int IsEqual(IAssemblyName pName, Int32 /* [in]  */ dwCmpFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        /*STDMETHODCALLTYPE*/
        int Clone(out IAssemblyName pName);
    }

    /// <summary>
    /// Enumerates the assemblies in an assembly cache; GetNextAssembly returns 0 while entries remain.
    /// </summary>
    [ComImport, Guid("21B8916C-F28E-11D2-A473-00C04F8EF448"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), CLSCompliant(false)]
    public interface IAssemblyEnum
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, UInt32 dwFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reset();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Clone(out IAssemblyEnum ppEnum);
    }

    /// <summary>
    /// Bits are OR-ed together into the dwDisplayFlags argument of GetDisplayName to choose which
    /// fields appear in the resulting display name.
    /// </summary>
    [Flags]
    enum ASM_DISPLAY_FLAGS
    {
        ASM_DISPLAYF_VERSION = 0x1,
        ASM_DISPLAYF_CULTURE = 0x2,
        ASM_DISPLAYF_PUBLIC_KEY_TOKEN = 0x4,
        ASM_DISPLAYF_PUBLIC_KEY = 0x8,
        ASM_DISPLAYF_CUSTOM = 0x10,
        ASM_DISPLAYF_PROCESSORARCHITECTURE = 0x20,
        ASM_DISPLAYF_LANGUAGEID = 0x40,
    }


    /// <summary>
    /// These values select which cache CreateAssemblyEnum walks. GacAssemblyFinder passes only
    /// ASM_CACHE_GAC, so other cache kinds are not enumerated.
    /// </summary>
    [Flags]
    public enum ASM_CACHE_FLAGS
    {
        ASM_CACHE_ZAP = 0x1,
        ASM_CACHE_GAC = 0x2,
        ASM_CACHE_DOWNLOAD = 0x4,
    }
}
