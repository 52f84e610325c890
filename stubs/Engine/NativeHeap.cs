// Stand-in for the native tax engine's heap: blocks that 012's Module1 allocates and frees through
// the engine (new/delete/FreeBlock), and the engine objects (strings, vectors, documents) that
// live at such an address.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TaxEngine
{
    public static class NativeHeap
    {
        private static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
        private static readonly HashSet<IntPtr> blocks = new HashSet<IntPtr>();

        /// <summary>A zeroed block of at least one byte.</summary>
        public static IntPtr Alloc(ulong size)
        {
            int n = (int)Math.Max(size, 1uL);
            IntPtr p = Marshal.AllocHGlobal(n);
            for (int i = 0; i < n; i++) Marshal.WriteByte(p, i, 0);
            lock (objects) blocks.Add(p);
            return p;
        }

        /// <summary>A block of the given size that holds value.</summary>
        public static IntPtr New(object value, ulong size)
        {
            IntPtr p = Alloc(size);
            Set(p, value);
            return p;
        }

        /// <summary>Frees a block of this heap; other addresses (the caller's own memory) only lose their object.</summary>
        public static void Free(IntPtr p)
        {
            lock (objects)
            {
                objects.Remove(p);
                if (!blocks.Remove(p)) return;
            }
            Marshal.FreeHGlobal(p);
        }

        public static void Set(IntPtr p, object value)
        {
            lock (objects)
            {
                if (value == null) objects.Remove(p);
                else objects[p] = value;
            }
        }

        public static T Get<T>(IntPtr p) where T : class
        {
            object value;
            lock (objects) return objects.TryGetValue(p, out value) ? value as T : null;
        }
    }
}
