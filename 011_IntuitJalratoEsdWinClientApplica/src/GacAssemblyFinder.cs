/*
 * Collects the GAC entries whose name matches a simple assembly name and indexes them by version
 * in ascending order. A native name object built from the simple name filters a GAC-only
 * enumerator. Each result is converted to its full display name and parsed into an AssemblyName,
 * and Program reads the highest-version entry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Esd.WinClient.Application.AlsaRioConfig
{
    static class GacAssemblyFinder
    {
        public static SortedDictionary<Version, AssemblyName> FindAssembliesByName(String simpleAssemblyName)
        {
            var versions2Assemblies = new SortedDictionary<Version, AssemblyName>();
            IAssemblyName nativeAssemblyName;
            AssemblyCache.CreateAssemblyNameObject(out nativeAssemblyName,
                                                         simpleAssemblyName,
                                                         0,
                                                         IntPtr.Zero);
            IAssemblyEnum nativeAssemblyEnum;
            // ASM_CACHE_GAC limits the walk to the global assembly cache, and nativeAssemblyName
            // narrows it to entries with that simple name.
            Int32 hr = AssemblyCache.CreateAssemblyEnum(out nativeAssemblyEnum,
                                                            IntPtr.Zero,
                                                            nativeAssemblyName,
                                                            (UInt32)ASM_CACHE_FLAGS.ASM_CACHE_GAC,
                                                            IntPtr.Zero);
            Marshal.ThrowExceptionForHR(hr); // Throws if hr <0, otherwise ignore

            IAssemblyName nextNativeAssemblyName;
            // Any nonzero result, including S_FALSE at the end of the enumeration, stops the loop.
            // An enumerator with no matches therefore yields an empty dictionary.
            while (nativeAssemblyEnum.GetNextAssembly(IntPtr.Zero, out nextNativeAssemblyName, 0) == 0)
            {
                String fullName = FusionComApiInterop.GetAssemblyFullName(nextNativeAssemblyName);
                // Parsing the display name gives a managed AssemblyName whose Version becomes the
                // dictionary key.
                AssemblyName nextAssemblyName = new AssemblyName(fullName);
                // Entries sharing a Version, for example different processor architectures,
                // keep only the first one found.
                if (!versions2Assemblies.ContainsKey(nextAssemblyName.Version))
                    versions2Assemblies.Add(nextAssemblyName.Version, nextAssemblyName);
            }

            return versions2Assemblies;
        }
    }
}
