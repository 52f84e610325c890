/*
 * Connects field editing in a form view to the engine's active return. Values are read from and
 * written to Return, and each change is reported through raise_FieldValueChanged with the value
 * and caret position. The native controls for a field come from NativeHeap and are cached for the
 * last field asked for; a request for any other field frees them first. Typing produces interim
 * values from the original text and a replacement range without changing the return, while
 * PushFinalValue stores the value. Table rows, field marks kept as return properties, error flags
 * from FormChecks, field order for navigation and the Guide Me jump all read the same active
 * return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Input;
using Intuit.Dalvevik.Wte.Service.Forms;
using TaxEngine;

namespace BrataNix
{
    /// <summary>
    /// Edits of a form's fields go into the open return of the engine.
    /// </summary>
    public partial class TpsFormInteractionModel
    {
        /// <summary>
        /// Set by SetActiveContext and read by GuideMeStep; it stays null until the first call.
        /// </summary>
        private FieldDescriptor myActiveContext;

        private static TaxReturn Return
        {
            // Read again on each access, so every call works on whichever return is active at that
            // moment.
            get { return EngineApp.Current.ActiveReturn; }
        }

        /// <summary>
        /// A cache for another field than the one asked for releases its controls.
        /// </summary>
        private static unsafe void ClearCachedObjectsOnMiss(string formAddress, int fieldIndex, int elementIndex, [MarshalAs(UnmanagedType.U1)] bool createOnTable)
        {
            // A hit requires all four values to match the cached field; the cached controls are
            // then kept.
            if (formAddress == myLastFormAddress && fieldIndex == myLastFieldIndex && elementIndex == myLastElementIndex && createOnTable == myCacheCreatedOnTable)
            {
                return;
            }
            // All three controls are freed together and then nulled, so each Create method
            // allocates a new one on its next call.
            NativeHeap.Free((IntPtr)myLastEditControl);
            NativeHeap.Free((IntPtr)myLastCheckBoxControl);
            NativeHeap.Free((IntPtr)myLastLinkField);
            myLastEditControl = null;
            myLastCheckBoxControl = null;
            myLastLinkField = null;
            // Clears the cached identity, so no later request matches until a Create method
            // records a new one.
            SetCachedObjects("", -1, -1, false);
        }

        /// <summary>
        /// The native check box of a field; initialValue gets 1 when the field is checked.
        /// </summary>
        public static unsafe zfvFieldCheckBox* CreateCheckBoxControl(string formAddress, int fieldIndex, int elementIndex, FormEditor* formEditor, short* initialValue, [MarshalAs(UnmanagedType.U1)] bool createOnTable)
        {
            // Runs first, so a control made for a different field is never returned.
            ClearCachedObjectsOnMiss(formAddress, fieldIndex, elementIndex, createOnTable);
            // The check box and the link field share one cached identity, so both can exist for
            // the same field at once.
            if (myLastCheckBoxControl == null)
            {
                myLastCheckBoxControl = (zfvFieldCheckBox*)NativeHeap.New(Descriptor(formAddress, fieldIndex, elementIndex), 8);
                SetCachedObjects(formAddress, fieldIndex, elementIndex, createOnTable);
            }
            // Any non-empty value, such as "X", gives 1; an empty value gives 0.
            if (initialValue != null)
            {
                *initialValue = (short)(Return.GetValue(formAddress, fieldIndex, elementIndex).Length > 0 ? 1 : 0);
            }
            return myLastCheckBoxControl;
        }

        /// <summary>
        /// The native link field of a field; initialValue gets the field's text.
        /// </summary>
        public static unsafe zfvDynamicLinkField* CreateDynamicLinkControl(string formAddress, int fieldIndex, int elementIndex, FormEditor* formEditor, zpString* initialValue, [MarshalAs(UnmanagedType.U1)] bool createOnTable)
        {
            ClearCachedObjectsOnMiss(formAddress, fieldIndex, elementIndex, createOnTable);
            if (myLastLinkField == null)
            {
                myLastLinkField = (zfvDynamicLinkField*)NativeHeap.New(Descriptor(formAddress, fieldIndex, elementIndex), 8);
                SetCachedObjects(formAddress, fieldIndex, elementIndex, createOnTable);
            }
            if (initialValue != null)
            {
                // initialValue receives the field's current text from the return.
                Module1.SetString(initialValue, Return.GetValue(formAddress, fieldIndex, elementIndex));
            }
            return myLastLinkField;
        }

        public virtual void PushFinalValue(string formAddress, int fieldIndex, int elementIndex, string finalValue)
        {
            // The return is written before the event is raised, so listeners that read the return
            // see the new value. The insertion point is the end of the text: "123" gives 3, and
            // null gives 0.
            Return.SetValue(formAddress, fieldIndex, elementIndex, finalValue);
            Raise(formAddress, fieldIndex, elementIndex, finalValue, finalValue == null ? 0 : finalValue.Length);
        }

        /// <summary>
        /// A checked box is stored as "X", an unchecked one as empty.
        /// </summary>
        public virtual void PushFinalValue(string formAddress, int fieldIndex, int elementIndex, [MarshalAs(UnmanagedType.U1)] bool finalValue)
        {
            // Checked becomes the one-character value "X".
            PushFinalValue(formAddress, fieldIndex, elementIndex, finalValue ? "X" : string.Empty);
        }

        /// <summary>
        /// The text while it is typed: the range is replaced, the return is not changed yet.
        /// </summary>
        public virtual void PushInterimValue(string formAddress, int fieldIndex, int elementIndex, string originalString, string replacementString, int replacementRangeStart, int replacementRangeEnd)
        {
            string text = originalString ?? string.Empty;
            // The range is clamped to the text. For example, "abcdef" with range 2 to 4 and
            // replacement "XY" gives "abXYef" with the caret at 4. A start of 10 clamps to 6, and
            // an end below the start becomes the start, so nothing is removed.
            int start = Math.Max(0, Math.Min(replacementRangeStart, text.Length));
            int end = Math.Max(start, Math.Min(replacementRangeEnd, text.Length));
            string value = text.Substring(0, start) + replacementString + text.Substring(end);
            // A null replacement concatenates as empty and adds nothing to the caret position.
            Raise(formAddress, fieldIndex, elementIndex, value, start + (replacementString ?? string.Empty).Length);
        }

        /// <summary>
        /// Back deletes the range or the character before it, Delete the range or the character after it.
        /// </summary>
        public virtual void ProcessSpecialKey(string formAddress, int fieldIndex, int elementIndex, string originalString, Key specialKey, int replacementRangeStart, int replacementRangeEnd)
        {
            int start = replacementRangeStart;
            int end = replacementRangeEnd;
            // Only an empty range grows by one character; a non-empty range is deleted as it
            // stands for either key. Any other key with an empty range leaves the value unchanged.
            if (start == end)
            {
                // For example, "abc" with the caret at 2: Back gives range 1 to 2, so the value
                // becomes "ac" with the caret at 1. Delete gives range 2 to 3, so the value
                // becomes "ab" with the caret at 2.
                if (specialKey == Key.Back && start > 0)
                {
                    start--;
                }
                else if (specialKey == Key.Delete && end < (originalString ?? string.Empty).Length)
                {
                    end++;
                }
            }
            // Deletion goes through PushInterimValue, so the return itself is not changed yet.
            PushInterimValue(formAddress, fieldIndex, elementIndex, originalString, string.Empty, start, end);
        }

        public virtual void RequestValueUpdate(FormFieldValueEventArgs valueArgs)
        {
            // Fills the caller's args with the stored value and marks the field editable.
            // InsertionPoint is left as the caller set it.
            valueArgs.FieldValue = Return.GetValue(valueArgs.FormAddress, valueArgs.FieldIndex, valueArgs.ElementIndex);
            valueArgs.FieldCanBeEdited = true;
            raise_FieldValueChanged(this, valueArgs);
        }

        public virtual void SetActiveContext(string formAddress, int fieldIndex, int elementIndex)
        {
            myActiveContext = Descriptor(formAddress, fieldIndex, elementIndex);
        }

        /// <summary>
        /// The stand-in engine keeps no link from a field to the interview step it came from.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CanExecuteDataSource()
        {
            return false;
        }

        public virtual void ExecuteDataSource()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CanInsertTableRow(string formAddress, int tableIndex, int rowIndex)
        {
            FormCopy form = Return.GetForm(formAddress);
            // rowIndex may equal the row count, which allows appending. With 3 rows, positions 0
            // to 3 are accepted, but only for a table that has fields.
            return form != null && form.TableFields(tableIndex).Any() && rowIndex <= form.RowCount(tableIndex);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool InsertTableRow(string formAddress, int tableIndex, int rowIndex)
        {
            return Return.InsertRow(formAddress, tableIndex, rowIndex);
        }

        public virtual int GetNumberTableRows(string formAddress, int tableIndex)
        {
            FormCopy form = Return.GetForm(formAddress);
            // A missing form counts as 0 rows, which makes CanDeleteTableRow and CanSortTable
            // false.
            return form == null ? 0 : form.RowCount(tableIndex);
        }

        public virtual void DeleteTableRow(string formAddress, int tableIndex, int rowIndex)
        {
            Return.DeleteRow(formAddress, tableIndex, rowIndex);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CanDeleteTableRow(string formAddress, int tableIndex, int rowIndex)
        {
            // Only existing rows, 0 through count minus 1, can be deleted.
            return rowIndex >= 0 && rowIndex < GetNumberTableRows(formAddress, tableIndex);
        }

        public virtual void SortTable(string formAddress, int tableIndex)
        {
            Return.SortTable(formAddress, tableIndex);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CanSortTable(string formAddress, int tableIndex)
        {
            // Sorting is offered only with two or more rows.
            return GetNumberTableRows(formAddress, tableIndex) > 1;
        }

        /// <summary>
        /// The field's marks (overridden, estimated) kept in the return, and whether the field
        /// shows an error.
        /// </summary>
        public virtual FieldCopyContextAttributes GetEditFieldAttributes(string formAddress, int fieldIndex, int elementIndex)
        {
            string marks = Marks(Return, formAddress, fieldIndex, elementIndex);
            FieldCopyContextAttributes attributes = new FieldCopyContextAttributes();
            attributes.IsOverriden = marks.Contains("O");
            attributes.IsApproximated = marks.Contains("A");
            // Runs FormChecks over the whole return on each call. The flag is set when any
            // reported error names this exact field and element.
            attributes.IsInError = FormChecks.Check(Return).Any(e => e.FormAddress == formAddress && e.FieldIndex == fieldIndex && e.Element == elementIndex);
            return attributes;
        }

        public virtual void SetEditFieldAttributes(FieldCopyContextAttributes copyAttributes, string formAddress, int fieldIndex, int elementIndex)
        {
            // Marks are written in the order O then A. With both flags false, the empty string
            // makes SetMarks remove the property.
            SetMarks(Return, formAddress, fieldIndex, elementIndex, (copyAttributes.IsOverriden ? "O" : "") + (copyAttributes.IsApproximated ? "A" : ""));
        }

        /// <summary>A field's marks in the return: O overridden, A estimated.</summary>
        internal static string Marks(TaxReturn r, string formAddress, int fieldIndex, int elementIndex)
        {
            string marks;
            // A missing property gives empty marks, which means no flags.
            return r.Properties.TryGetValue(MarksKey(formAddress, fieldIndex, elementIndex), out marks) ? marks : string.Empty;
        }

        internal static void SetMarks(TaxReturn r, string formAddress, int fieldIndex, int elementIndex, string marks)
        {
            if (marks.Length == 0)
            {
                r.Properties.Remove(MarksKey(formAddress, fieldIndex, elementIndex));
            }
            else
            {
                r.Properties[MarksKey(formAddress, fieldIndex, elementIndex)] = marks;
            }
            // Modified is set even when the marks are only removed.
            r.Modified = true;
        }

        private static string MarksKey(string formAddress, int fieldIndex, int elementIndex)
        {
            // For example, form "F1", field 3, element 0 gives the key "Marks.F1.3.0".
            return "Marks." + formAddress + "." + fieldIndex + "." + elementIndex;
        }

        /// <summary>
        /// Every field of the form in order; a table column gives one field per row.
        /// </summary>
        public virtual List<FieldDescriptor> GetFormFields(string formAddress)
        {
            List<FieldDescriptor> fields = new List<FieldDescriptor>();
            FormCopy form = Return.GetForm(formAddress);
            if (form == null)
            {
                return fields;
            }
            for (int i = 0; i < form.Template.Fields.Count; i++)
            {
                int table = form.Template.Fields[i].Table;
                // A negative table means the field is not in a table and yields one element, 0.
                // For example, field A outside a table and field B in a table with 2 rows give
                // A/0, B/0, B/1. A table with no rows contributes nothing.
                for (int e = 0; e < (table < 0 ? 1 : form.RowCount(table)); e++)
                {
                    FieldDescriptor field = Descriptor(formAddress, i, e);
                    field.FieldName = form.Template.Fields[i].Name;
                    fields.Add(field);
                }
            }
            return fields;
        }

        public virtual FieldDescriptor GetFirstField(string formAddress)
        {
            // Null when the form is missing or has no fields.
            return GetFormFields(formAddress).FirstOrDefault();
        }

        /// <summary>
        /// The field after (direction 0) or before (1) startingPoint; wrap goes round the form's ends.
        /// </summary>
        private FieldDescriptor GetFieldInDirection(string formAddress, FieldDescriptor startingPoint, int direction, [MarshalAs(UnmanagedType.U1)] bool skipReadOnly, [MarshalAs(UnmanagedType.U1)] bool wrap)
        {
            List<FieldDescriptor> fields = GetFormFields(formAddress);
            // The match uses the field and element indexes only, not startingPoint's form address.
            int at = fields.FindIndex(f => f.FieldIndex == startingPoint.FieldIndex && f.ElementIndex == startingPoint.ElementIndex);
            int next = at + (direction == 0 ? 1 : -1);
            // An empty form or a starting point not among the fields gives null.
            if (fields.Count == 0 || at < 0)
            {
                return null;
            }
            if (next < 0 || next >= fields.Count)
            {
                if (!wrap)
                {
                    return null;
                }
                // For example, with 5 fields, moving forward from 4 gives 5, which wraps to 0;
                // moving back from 0 gives -1, which becomes (-1 + 5) % 5 = 4.
                next = (next + fields.Count) % fields.Count;
            }
            return fields[next];
        }

        /// <summary>
        /// The field's place, the form its link adds and the first value a calculated field comes
        /// from (its quick zoom).
        /// </summary>
        public virtual FormsDisplayFieldContext GetFieldContext(string formAddress, int fieldIndex, int elementIndex)
        {
            // Until a template field is found, the display name is the form address and only the
            // place is filled.
            FormsDisplayFieldContext context = new FormsDisplayFieldContext { FormCopyAddress = formAddress, FieldIndex = fieldIndex, ElementIndex = elementIndex, DisplayName = formAddress };
            FormTemplate form = Return.FindForm(formAddress);
            // An unknown form or an out-of-range index leaves the field null.
            FieldTemplate field = form == null || fieldIndex < 0 || fieldIndex >= form.Fields.Count ? null : form.Fields[fieldIndex];
            // Sum takes precedence over Join, and only its first entry is used.
            string source = field == null ? null : (field.Sum ?? field.Join ?? new string[0]).FirstOrDefault();
            if (field != null)
            {
                context.FieldId = field.Name;
                context.DynamicLinkFormTemplateAddress = field.Link;
            }
            if (source != null)
            {
                // The entry is read as form.field: for example, "W2.Wages" zooms to the template
                // "W2" at the index of its field "Wages". That template must be findable.
                string[] at = source.Split('.');
                context.QuickZoomLink = new FormsDisplayEventArgs { FormTemplateAddress = at[0], FieldIndex = Return.FindForm(at[0]).FieldIndex(at[1]), DisplayName = at[0] };
            }
            return context;
        }

        /// <summary>Guide Me: the interview step that asks for the active field.</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CanExecuteGuideMe()
        {
            return GuideMeStep() != null;
        }

        public virtual void ExecuteGuideMe()
        {
            InterviewDialog step = GuideMeStep();
            if (step != null)
            {
                EngineApp.Current.Interview.JumpTo(step.MapId, step.Id);
            }
        }

        private InterviewDialog GuideMeStep()
        {
            FormCopy form = myActiveContext == null ? null : Return.GetForm(myActiveContext.FormAddress);
            // Null when there is no active context, no such form or no such field index. Otherwise
            // the interview is searched by the form address and the template field's name.
            return form == null || myActiveContext.FieldIndex >= form.Template.Fields.Count ? null : EngineApp.Current.Interview.FindField(form.Address, form.Template.Fields[myActiveContext.FieldIndex].Name);
        }

        private static FieldDescriptor Descriptor(string formAddress, int fieldIndex, int elementIndex)
        {
            // FieldName is left unset here; GetFormFields fills it in.
            FieldDescriptor field = new FieldDescriptor();
            field.FormAddress = formAddress;
            field.FieldIndex = fieldIndex;
            field.ElementIndex = elementIndex;
            return field;
        }

        private void Raise(string formAddress, int fieldIndex, int elementIndex, string value, int insertionPoint)
        {
            FormFieldValueEventArgs args = new FormFieldValueEventArgs();
            args.FormAddress = formAddress;
            args.FieldIndex = fieldIndex;
            args.ElementIndex = elementIndex;
            args.FieldValue = value;
            args.InsertionPoint = insertionPoint;
            // Every value raised through here is reported as editable.
            args.FieldCanBeEdited = true;
            raise_FieldValueChanged(this, args);
        }
    }
}
