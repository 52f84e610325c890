// Stands in for the Fusion global assembly cache calls (CreateAssemblyNameObject, CreateAssemblyEnum)
// where Fusion.dll is missing (off Windows). The cache is the folder "gac" beside the launcher, searched
// with its subfolders for <simple name>.exe and .dll; the assemblies it lists are loaded from there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Esd.WinClient.Application.AlsaRioConfig
{
    /// <summary>
    /// Each public method forwards to FusionComApiInterop when HasFusion holds. Otherwise it builds
    /// managed objects that answer the same interface calls with HRESULT-style return codes.
    /// </summary>
    static class AssemblyCache
    {
        const int S_OK = 0;
        const int S_FALSE = 1;
        /// <summary>
        /// Returned by every interface member that the managed objects leave unimplemented.
        /// </summary>
        const int E_NOTIMPL = unchecked((int)0x80004001);
        /// <summary>
        /// Returned by GetDisplayName when the caller's buffer is null or too short; the needed
        /// length is still written back.
        /// </summary>
        const int ERROR_INSUFFICIENT_BUFFER = unchecked((int)0x8007007a);

        /// <summary>
        /// Maps each full name listed by CreateAssemblyEnum to its file, for OnAssemblyResolve. It
        /// is static and keyed case-insensitively; later enumerations add or overwrite entries, and
        /// none are removed.
        /// </summary>
        static readonly Dictionary<String, String> mPathsByFullName = new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase);

        static bool HasFusion
        {
            // Only Win32NT counts as having Fusion; every other platform value uses the folder
            // lookup.
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static int CreateAssemblyNameObject(out IAssemblyName ppAssemblyNameObj, String szAssemblyName, UInt32 dwFlags, IntPtr pvReserved)
        {
            if (HasFusion)
                return FusionComApiInterop.CreateAssemblyNameObject(out ppAssemblyNameObj, szAssemblyName, dwFlags, pvReserved);
            // Only the display name is used, parsed by AssemblyName; dwFlags and pvReserved are
            // ignored on this path.
            ppAssemblyNameObj = new CachedAssemblyName(new AssemblyName(szAssemblyName));
            return S_OK;
        }

        public static int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IntPtr pUnkReserved, IAssemblyName pName, UInt32 dwFlags, IntPtr pvReserved)
        {
            if (HasFusion)
                return FusionComApiInterop.CreateAssemblyEnum(out ppEnum, pUnkReserved, pName, dwFlags, pvReserved);
            // pName must be an object made by CreateAssemblyNameObject on the same path. Only its
            // simple name is used, so the version, culture or key of the request does not narrow
            // the results.
            String simpleName = ((CachedAssemblyName)pName).Name.Name;
            String root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gac");
            var names = new List<IAssemblyName>();
            if (Directory.Exists(root))
            {
                foreach (String extension in new[] { ".exe", ".dll" })
                {
                    // For example, a simple name Foo finds gac/Foo.exe and gac/sub/Foo.dll at any
                    // depth; the .exe matches are listed before the .dll matches.
                    foreach (String file in Directory.GetFiles(root, simpleName + extension, SearchOption.AllDirectories))
                    {
                        // GetAssemblyName reads the file's identity without loading the assembly
                        // into the domain.
                        AssemblyName name = AssemblyName.GetAssemblyName(file);
                        mPathsByFullName[name.FullName] = file;
                        names.Add(new CachedAssemblyName(name));
                    }
                }
            }
            // Like the loader does with the real cache, the listed assemblies load by full name.
            AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
            // Removing the handler before adding it keeps exactly one subscription, however often
            // enumerations are created.
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            ppEnum = new CachedAssemblyEnum(names);
            return S_OK;
        }

        static Assembly OnAssemblyResolve(Object sender, ResolveEventArgs args)
        {
            String path;
            // The requested name is normalized through AssemblyName so it compares with the stored
            // full names. An unlisted name returns null, which leaves resolution to the runtime's
            // other handlers.
            return mPathsByFullName.TryGetValue(new AssemblyName(args.Name).FullName, out path) ? Assembly.LoadFrom(path) : null;
        }

        class CachedAssemblyName : IAssemblyName
        {
            public readonly AssemblyName Name;

            public CachedAssemblyName(AssemblyName name)
            {
                Name = name;
            }

            public int GetDisplayName(IntPtr szDisplayName, ref Int32 pccDisplayName, UInt32 dwDisplayFlags)
            {
                // The length counts the terminating null, so a 40-character full name needs a
                // buffer of 41 characters.
                String displayName = Name.FullName + "\0";
                bool fits = szDisplayName != IntPtr.Zero && pccDisplayName >= displayName.Length;
                if (fits)
                    Marshal.Copy(displayName.ToCharArray(), 0, szDisplayName, displayName.Length);
                // The required length is written back in every case, so a caller can retry with a
                // buffer of that size.
                pccDisplayName = displayName.Length;
                return fits ? S_OK : ERROR_INSUFFICIENT_BUFFER;
            }

            public int SetProperty(UInt32 PropertyId, IntPtr pvProperty, UInt32 cbProperty) { return E_NOTIMPL; }
            public int GetProperty(UInt32 PropertyId, IntPtr pvProperty, ref UInt32 pcbProperty) { return E_NOTIMPL; }
            int IAssemblyName.Finalize() { return E_NOTIMPL; }
            public int BindToObject(Guid refIID, IntPtr pUnkSink, IntPtr pUnkContext, String szCodeBase, Int64 llFlags, IntPtr pvReserved, Int32 cbReserved, out IntPtr ppv) { ppv = IntPtr.Zero; return E_NOTIMPL; }
            public int GetName(ref Int32 lpcwBuffer, IntPtr pwzName) { return E_NOTIMPL; }
            public int GetVersion(out Int32 pdwVersionHi, out Int32 pdwVersionLow) { pdwVersionHi = pdwVersionLow = 0; return E_NOTIMPL; }
            public int IsEqual(IAssemblyName pName, Int32 dwCmpFlags) { return E_NOTIMPL; }
            public int Clone(out IAssemblyName pName) { pName = null; return E_NOTIMPL; }
        }

        class CachedAssemblyEnum : IAssemblyEnum
        {
            readonly List<IAssemblyName> mNames;
            int mNext;

            public CachedAssemblyEnum(List<IAssemblyName> names)
            {
                mNames = names;
            }

            public int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, UInt32 dwFlags)
            {
                // Each call hands out the next name and advances mNext. At the end, every call
                // returns null with S_FALSE.
                ppName = mNext < mNames.Count ? mNames[mNext++] : null;
                return ppName != null ? S_OK : S_FALSE;
            }

            /// <summary>
            /// Without Reset, each enumerator can be walked only once.
            /// </summary>
            public int Reset() { return E_NOTIMPL; }
            public int Clone(out IAssemblyEnum ppEnum) { ppEnum = null; return E_NOTIMPL; }
        }
    }
}
