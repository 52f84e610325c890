using System.Runtime.InteropServices;
using Intuit.Dalvevik.Wte.Service.DeductionValuation;

namespace ManagedFacade
{
	public partial class DeductionsValuationImpl : IDeductionsValuationInterface
	{
		/// <summary>
		/// Holds the dialog launcher given by the host; null until a handler is registered.
		/// </summary>
		internal RetreiveValuationsHandler myValuationsDialog;
		private static DeductionsValuationImpl myInstance = null;

		public static IDeductionsValuationInterface Instance()
		{
			if (myInstance == null)
			{
				myInstance = new DeductionsValuationImpl();
			}

			return myInstance;
		}

		/// <summary>
		/// Called to start the DeductionsValuation dialog through the native side. This is
		/// a static so that it can be called from the native code directly.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool ValuationRetrievalDelegate()
		{
			// Returns false instead of throwing when nothing has been set up yet, because the
			// native caller only reads the boolean result.
			if (myInstance == null)
			{
				return false;
			}

			if (myInstance.myValuationsDialog == null)
				return false;

			DeductionsValuationContext context = new DeductionsValuationContext(); 
			
			// Tags the request so the dialog can tell it was started from the interview path.
			context.Context = "Invoked from TPS Interview";

			// invoke the deduction launcher
			return myInstance.myValuationsDialog(context);
		}

		/// <summary>
		/// Registers the delegate function that can be invoked to start the Deductions Valuation dialog
		/// </summary>
		public virtual void RegisterValuationRetrievalHandler(RetreiveValuationsHandler callback)
		{
			// A later registration replaces the earlier handler; passing null turns off the
			// launcher.
			myValuationsDialog = callback;
		}
	}
}
