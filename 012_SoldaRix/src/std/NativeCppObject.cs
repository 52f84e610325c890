/*
 * Declares an interop struct for a native C++ object, with a static, pointer-based Assign method.
 */
using System.Runtime.CompilerServices;
using SoldaRix;

namespace std
{
    [NativeCppClass]
    internal unsafe struct NativeCppObject
    {
        [SpecialName]
        public static unsafe void Assign(NativeCppObject * pMe, NativeCppObject * pOther)
        {
        }
    }
}
