/*
 * Binds the Fusion.dll entry points that create assembly-name and cache-enumerator objects, and
 * converts a native IAssemblyName into its full display string. The string is fetched in two
 * calls: the first learns the length, and the second fills a CoTaskMem buffer that is freed on
 * both the success and the throwing path.
 */
using System;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Esd.WinClient.Application.AlsaRioConfig
{
    [CLSCompliant(false)]
    public class FusionComApiInterop
    {
        [DllImport("Fusion.dll", CharSet = CharSet.Auto)]
        public static extern int CreateAssemblyNameObject(out IAssemblyName ppAssemblyNameObj, String szAssemblyName, UInt32 dwFlags, IntPtr pvReserved);

        /// <summary>
        /// pName acts as a filter on which cache entries are enumerated, and dwFlags takes
        /// ASM_CACHE_FLAGS values.
        /// </summary>
        [DllImport("Fusion.dll", CharSet = CharSet.Auto)]
        public static extern int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IntPtr pUnkReserved, IAssemblyName pName, UInt32 dwFlags, IntPtr pvReserved);

        public static string GetAssemblyFullName(IAssemblyName nativeAssemblyName)
        {
            // All ASM_DISPLAYF_* flags
            // http://msdn.microsoft.com/en-us/library/abh96hwf.aspx
            // http://www.codeproject.com/Articles/37549/CLR-Internals-How-to-Get-Full-Assembly-Name-from-a

            UInt32 dwDisplayFlags = (UInt32)(ASM_DISPLAY_FLAGS.ASM_DISPLAYF_VERSION | ASM_DISPLAY_FLAGS.ASM_DISPLAYF_CULTURE | ASM_DISPLAY_FLAGS.ASM_DISPLAYF_PUBLIC_KEY_TOKEN | ASM_DISPLAY_FLAGS.ASM_DISPLAYF_PUBLIC_KEY | ASM_DISPLAY_FLAGS.ASM_DISPLAYF_CUSTOM | ASM_DISPLAY_FLAGS.ASM_DISPLAYF_PROCESSORARCHITECTURE | ASM_DISPLAY_FLAGS.ASM_DISPLAYF_LANGUAGEID);

            int pccDisplayName = 0;

            // This sizing call passes no buffer and a count of 0. Any result other than
            // ERROR_INSUFFICIENT_BUFFER, including success, falls through to the COMException
            // below.
            int hr = nativeAssemblyName.GetDisplayName(IntPtr.Zero, ref pccDisplayName, dwDisplayFlags);

            if (hr == unchecked((int)0x8007007a)) // ERROR_INSUFFICIENT_BUFFER
            {
                // pccDisplayName now holds the needed length in characters, but the buffer is
                // sized in bytes: a reported 60 characters allocates 120 bytes.
                IntPtr pDisplayName = Marshal.AllocCoTaskMem(pccDisplayName * sizeof(char));

                try
                {
                    hr = nativeAssemblyName.GetDisplayName(pDisplayName, ref pccDisplayName, dwDisplayFlags);
                    // Throwing here still runs the finally block, so the buffer is freed before
                    // the exception leaves.
                    Marshal.ThrowExceptionForHR(hr);
                    // Reads UTF-16 text up to the first null character into a managed string
                    // before the buffer is freed.
                    string displayName = Marshal.PtrToStringUni(pDisplayName);
                    return displayName;
                }
                finally
                {
                    Marshal.FreeCoTaskMem(pDisplayName);
                }
            }

            throw new COMException("Unexpected HRESULT", hr);
        }
    }
}
