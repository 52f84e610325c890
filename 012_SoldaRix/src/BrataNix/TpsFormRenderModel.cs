/*
 * Partial render model that holds the managed UI elements built for a form, along with native
 * pointers to a hybrid painter, a form image and a render-event notifier. Table orientation
 * queries go straight to the native painter. Listeners learn of updates through
 * RenderModelUpdated. Native resources are released only on the disposing path.
 */
using System.Runtime.CompilerServices;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.Mime;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Resources;
using System.Windows.Shapes;
using System.Windows;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Forms.RenderModel;
using Intuit.Dalvevik.Wte.Service.Forms;
using Path = System.IO.Path;
using Intuit.Dalvevik.Wte.Service.Forms;
using System.Runtime.InteropServices;

namespace BrataNix
{
	public partial class TpsFormRenderModel : IFormRenderModel, IDisposable
	{
		private List<UIElement> myPrimitives;
		private unsafe HybridFormPainter* myFormPainter;
		private unsafe ztfTaxFormImage* myFormImage;
		private unsafe ConcreteRenderEvents* myEventNotify;

		public virtual event EventHandler<UpdateRenderModelEventArgs> RenderModelUpdated;

		protected virtual void raise_RenderModelUpdated(object sender, UpdateRenderModelEventArgs e)
		{
			EventHandler<UpdateRenderModelEventArgs> handler = RenderModelUpdated;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		/// <summary>
		/// Returns the stored list itself, so changes made by callers affect this model.
		/// </summary>
		public virtual List<UIElement> Primitives  {get {return myPrimitives;}}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool IsTableHorizontal(int tableIndex)
		{
			return HybridFormPainter_IsTableHorizontal((myFormPainter), tableIndex);
		}

		/// <summary>
		/// With disposing false nothing is released here.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseNativeResources();
			}
		}

		/// <summary>
		/// Releases native resources, then stops the finalizer from running for this object.
		/// </summary>
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
	}
}
