/*
 * Partial form interaction model that keeps one static cache of the last form address, field index
 * and element index, plus pointers to the last native edit, check box and link controls, shared by
 * every instance. Convenience overloads forward to fuller overloads with fixed trailing arguments.
 * Next and previous field navigation differ only in the direction code passed to one shared
 * lookup. Field value changes reach managed listeners through FieldValueChanged.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Intuit.Dalvevik.Wte.Service.Forms.RenderModel;
using Intuit.Dalvevik.Wte.Service.Forms;

namespace BrataNix
{
	public partial class TpsFormInteractionModel : IFormInteractionModel
	{
		private static unsafe FieldEditWrapper* myLastEditControl = null;
		private static unsafe zfvFieldCheckBox* myLastCheckBoxControl = null;
		private static unsafe zfvDynamicLinkField* myLastLinkField = null;
		private static string myLastFormAddress = "";
		/// <summary>
		/// Starts at -1 with an empty address; SetCachedObjects overwrites all three together.
		/// </summary>
		private static int myLastFieldIndex = -1;
		private static int myLastElementIndex = -1;
		/// <summary>
		/// Records the createOnTable flag stored with the cached entry; the four-argument
		/// SetCachedObjects overload always stores false.
		/// </summary>
		private static bool myCacheCreatedOnTable = false;

		public virtual event EventHandler<FormFieldValueEventArgs> FieldValueChanged;

		public TpsFormInteractionModel()
		{
		}

		private static void ClearCachedObjectsOnMiss(string formAddress, int fieldIndex, int elementIndex)
		{
			// Forwards with the trailing flag fixed to false.
			ClearCachedObjectsOnMiss(formAddress, fieldIndex, elementIndex, false);
		}
		private static void SetCachedObjects(string formAddress, int fieldIndex, int elementIndex)
		{
			SetCachedObjects(formAddress, fieldIndex, elementIndex, false);
		}

		/// <summary>
		/// Writes only the address, indices and flag; the three pointer fields are left unchanged.
		/// </summary>
		private static void SetCachedObjects(string formAddress, int fieldIndex, int elementIndex, [MarshalAs(UnmanagedType.U1)] bool createOnTable)
		{
			myLastFormAddress = formAddress;
			myLastFieldIndex = fieldIndex;
			myLastElementIndex = elementIndex;
			myCacheCreatedOnTable = createOnTable;
		}

		protected virtual void raise_FieldValueChanged(object sender, FormFieldValueEventArgs e)
		{
			// Copying the delegate to a local means a listener unsubscribing between the null
			// check and the call cannot cause a null invocation.
			EventHandler<FormFieldValueEventArgs> handler = FieldValueChanged;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		public static unsafe zfvFieldCheckBox* CreateCheckBoxControl(string formAddress, int fieldIndex, int elementIndex, FormEditor* formEditor, short* initialValue)
		{
			return CreateCheckBoxControl(formAddress, fieldIndex, elementIndex, formEditor, initialValue, false);
		}

		public static unsafe zfvDynamicLinkField* CreateDynamicLinkControl(string formAddress, int fieldIndex, int elementIndex, FormEditor* formEditor, zpString* initialValue)
		{
			return CreateDynamicLinkControl(formAddress, fieldIndex, elementIndex, formEditor, initialValue, false);
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool InsertTableRow(string formAddress, int tableIndex)
		{
			// Passes -1 as the third argument of the three-argument overload.
			return InsertTableRow(formAddress, tableIndex, -1);
		}
		public virtual FieldDescriptor GetNextField(string formAddress, FieldDescriptor startingPoint)
		{
			// Direction code 0 here and 1 in GetPreviousField; both pass false and true for the
			// last two flags.
			return GetFieldInDirection(formAddress, startingPoint, 0, false, true);
		}
		public virtual FieldDescriptor GetPreviousField(string formAddress, FieldDescriptor startingPoint)
		{
			return GetFieldInDirection(formAddress, startingPoint, 1, false, true);
		}
	}
}
