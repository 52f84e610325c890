/*
 * Parameterless callback type whose bool result marshals as a one-byte value.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace SoldaRix
{
	[return: MarshalAs(UnmanagedType.U1)]
	public delegate bool CheckedForUpdatesThisSessionHandler();
}
