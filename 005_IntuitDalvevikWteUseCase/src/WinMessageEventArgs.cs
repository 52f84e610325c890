using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
	/// <summary>
	/// Class that contains the window message event args.
	/// </summary>
	public class WinMessageEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the WinMessageEventArgs class.
		/// </summary>
		public WinMessageEventArgs(IntPtr lParam, IntPtr wParam)
		{
			// The constructor takes lParam first and wParam second. Callers must pass the
			// arguments in that order, or the two values end up in the wrong properties.
			this.LParam = lParam;
			this.WParam = wParam;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the LParam parameter.
		/// </summary>
		/// <value>Contains the LParam parameter.</value>
		public IntPtr LParam
		{
			get { return myLParam; }
			set { myLParam = value; }
		}

		/// <summary>
		/// Gets or sets the WParam parameter.
		/// </summary>
		/// <value>Contains the WParam parameter.</value>
		public IntPtr WParam
		{
			get { return myWParam; }
			set { myWParam = value; }
		}
		#endregion

		#region Private Variables

        /// <summary>
        /// This is the LParam from the win32 message.
        /// </summary>
		private IntPtr myLParam;

        /// <summary>
        /// This is the WParam from the win32 message.
        /// </summary>
        private IntPtr myWParam;
		#endregion
	}
}
