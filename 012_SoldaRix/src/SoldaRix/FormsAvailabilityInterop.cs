/*
 * Lazily created singleton that implements the forms availability interop interface and holds an
 * availability reference that starts as null. Disposing in either mode clears the static instance,
 * so the next Instance call builds a fresh object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Intuit.Dalvevik.Wte.Service.Forms.Interact;
using Intuit.Dalvevik.Wte.Service.Forms;

namespace SoldaRix
{
	public class FormsAvailabilityInterop : IFormsAvailabilityInterop, IDisposable
	{
		private IFormsAvailability myFormsAvailability;
		private static FormsAvailabilityInterop myInstance = null;

		public static FormsAvailabilityInterop Instance()
		{
			if (null == myInstance)
			{
				myInstance = new FormsAvailabilityInterop();
			}
			return myInstance;
		}

		/// <summary>
		/// Private, so instances come only from Instance.
		/// </summary>
		private FormsAvailabilityInterop()
		{
			myFormsAvailability = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			if (disposing)
			{
				myInstance = null;
			}
			else
			{
				myInstance = null;
			}
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
	}
}
