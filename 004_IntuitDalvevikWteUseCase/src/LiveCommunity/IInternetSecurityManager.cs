/*
 * Declares the COM interface for the URL security manager, which maps URLs to security zones and
 * evaluates URL actions, policies and zone mappings. ComImport with the Guid binds this managed
 * type to the existing COM interface. InterfaceIsIUnknown means calls go through the vtable in
 * declaration order, so the methods must keep this exact order.
 */
using System;
using System.Runtime.InteropServices;

namespace Intuit.Dalvevik.Wte.UseCase.LiveCommunity
{
    [ComImport,
    Guid("79eac9ee-baf9-11ce-8c82-00aa004ba90b"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInternetSecurityManager
    {
        /// <summary>
        /// PreserveSig on each method returns the raw HRESULT as an int instead of turning failures
        /// into exceptions, so callers must check it.
        /// </summary>
        [PreserveSig]
        int SetSecuritySite(
            [In] IntPtr pSite);

        [PreserveSig]
        int GetSecuritySite(
            [Out] IntPtr pSite);

        /// <summary>
        /// When the call succeeds, pdwZone receives the zone number for the given URL.
        /// </summary>
        [PreserveSig]
        int MapUrlToZone(
            [In, MarshalAs(UnmanagedType.LPWStr)] string pwszUrl,
            out uint pdwZone,
            uint dwFlags);

        [PreserveSig]
        int GetSecurityId(
            [MarshalAs(UnmanagedType.LPWStr)] string pwszUrl,
            [MarshalAs(UnmanagedType.LPArray)] byte[] pbSecurityId,
            ref uint pcbSecurityId,
            uint dwReserved);

        [PreserveSig]
        int ProcessUrlAction(
            [In, MarshalAs(UnmanagedType.LPWStr)] string pwszUrl,
            uint dwAction,
            out byte pPolicy,
            uint cbPolicy,
            byte pContext,
            uint cbContext,
            uint dwFlags,
            uint dwReserved);

        [PreserveSig]
        int QueryCustomPolicy(
            [In, MarshalAs(UnmanagedType.LPWStr)] string pwszUrl,
            ref Guid guidKey,
            ref byte ppPolicy,
            ref uint pcbPolicy,
            ref byte pContext,
            uint cbContext,
            uint dwReserved);

        [PreserveSig]
        int SetZoneMapping(
            uint dwZone,
            [In, MarshalAs(UnmanagedType.LPWStr)] string lpszPattern,
            uint dwFlags);

        [PreserveSig]
        int GetZoneMappings(
            uint dwZone,
            out UCOMIEnumString ppenumString,
            uint dwFlags);
    }
}
