/*
 * Builds the WPF text boxes for one form of the active return and lays them out top to bottom.
 * UpdateRenderModel walks the template's fields in order and makes one box per element: one for a
 * plain field, and one per row for a table field. Consecutive fields of one table become
 * side-by-side columns, and y advances only after a plain field or after the last field of a table
 * run. Table boxes are also grouped by table and row in myTables, which GetTableControls reads
 * back after an update. The constructor's NativeHeap blocks stay allocated until
 * ReleaseNativeResources frees them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Intuit.Dalvevik.Wte.Service.Forms.RenderModel;
using TaxEngine;

namespace BrataNix
{
    /// <summary>
    /// The controls of one form of the open return: a row per field, a table's columns side by side.
    /// The painter block holds the form's address.
    /// </summary>
    public partial class TpsFormRenderModel
    {
        /// <summary>
        /// Vertical pitch of one element row; each box is RowHeight - 4 tall, which leaves a
        /// 4-pixel gap between rows.
        /// </summary>
        private const int RowHeight = 24;
        private readonly string myFormAddress;
        /// <summary>
        /// Table index, then row index, then that row's boxes in field order; rebuilt on every
        /// UpdateRenderModel.
        /// </summary>
        private readonly Dictionary<int, List<List<UIElement>>> myTables = new Dictionary<int, List<List<UIElement>>>();

        public unsafe TpsFormRenderModel(string formAddress)
        {
            myFormAddress = formAddress;
            myPrimitives = new List<UIElement>();
            // HybridFormPainter_IsTableHorizontal reads the address back out of this block with
            // NativeHeap.Get<string>.
            myFormPainter = (HybridFormPainter*)NativeHeap.New(formAddress, 16);
            myFormImage = (ztfTaxFormImage*)NativeHeap.Alloc(8);
            myEventNotify = (ConcreteRenderEvents*)NativeHeap.Alloc(16);
        }

        public virtual unsafe void UpdateRenderModel()
        {
            // Fresh lists on every update, so boxes from an earlier pass are neither kept nor
            // mixed into the new table rows.
            myPrimitives = new List<UIElement>();
            myTables.Clear();
            FormCopy form = EngineApp.Current.ActiveReturn.GetForm(myFormAddress);
            int y = 0;
            int width = 0;
            zTextStyleIndex style = new zTextStyleIndex();
            // A form that is not found leaves the loop unrun, and the event then reports a size of
            // 0 by 0.
            for (int i = 0; form != null && i < form.Template.Fields.Count; i++)
            {
                FieldTemplate field = form.Template.Fields[i];
                int rows = field.Table < 0 ? 1 : form.RowCount(field.Table);
                // ColumnOf counts every earlier field with the same Table value, so plain fields
                // (Table < 0) are forced to column 0 instead.
                int column = field.Table < 0 ? 0 : ColumnOf(form, i);
                for (int e = 0; e < rows; e++)
                {
                    // The engine's value is copied to unmanaged ANSI memory for the native call
                    // and freed right after it.
                    IntPtr text = Marshal.StringToHGlobalAnsi(EngineApp.Current.ActiveReturn.GetValue(myFormAddress, i, e));
                    // Worked example: column 2, element 3, y 48 gives x = 200 + 320 = 520 and top
                    // = 48 + 72 = 120. The width of 150 on a pitch of 160 leaves a 10-pixel gap
                    // between columns.
                    UIElement box = Module1.CreateWpfTextbox(200 + 160 * column, y + RowHeight * e, 150, RowHeight - 4, (sbyte*)text, &style, field.Type, false);
                    Marshal.FreeHGlobal(text);
                    myPrimitives.Add(box);
                    // 350 + 160 * column is the box's right edge (x + 150), so width ends as the
                    // rightmost edge of any box.
                    width = Math.Max(width, 350 + 160 * column);
                    if (field.Table >= 0)
                    {
                        TableRow(field.Table, e).Add(box);
                    }
                }
                // For a table with fields at indexes 3 and 4 and 5 rows, y grows by 120 once,
                // after field 4, so both columns share the same rows.
                if (field.Table < 0 || NextIsOtherTable(form, i))
                {
                    y += RowHeight * rows;
                }
            }
            // Reports the laid-out size: rightmost box edge and total height.
            raise_RenderModelUpdated(this, new UpdateRenderModelEventArgs(width, y));
        }

        public virtual void DisposeResources()
        {
            ReleaseNativeResources();
        }

        public virtual List<List<UIElement>> GetTableControls(int tableIndex)
        {
            List<List<UIElement>> rows;
            // An unknown table yields a new empty list, which is not stored in myTables.
            return myTables.TryGetValue(tableIndex, out rows) ? rows : new List<List<UIElement>>();
        }

        public virtual List<UIElement> GetTableControls(int tableIndex, int iRow)
        {
            List<List<UIElement>> rows = GetTableControls(tableIndex);
            // A row past the end yields an empty list rather than an exception.
            return iRow < rows.Count ? rows[iRow] : new List<UIElement>();
        }

        /// <summary>
        /// Whether the engine lays the table's rows out across the form instead of down it.
        /// </summary>
        private static unsafe bool HybridFormPainter_IsTableHorizontal(HybridFormPainter* painter, int tableIndex)
        {
            FormTemplate form = EngineApp.Current.ActiveReturn.FindForm(NativeHeap.Get<string>((IntPtr)painter));
            // False when the address in the painter block names no form, or when the table is not
            // listed as horizontal.
            return form != null && form.HorizontalTables.Contains(tableIndex);
        }

        private unsafe void ReleaseNativeResources()
        {
            NativeHeap.Free((IntPtr)myFormPainter);
            NativeHeap.Free((IntPtr)myFormImage);
            NativeHeap.Free((IntPtr)myEventNotify);
            // The pointers are nulled after being freed so the object no longer refers to the
            // released blocks.
            myFormPainter = null;
            myFormImage = null;
            myEventNotify = null;
        }

        private List<UIElement> TableRow(int table, int row)
        {
            List<List<UIElement>> rows;
            if (!myTables.TryGetValue(table, out rows))
            {
                // The table's entry is created on first use.
                myTables[table] = rows = new List<List<UIElement>>();
            }
            // Pads with empty rows up to the requested index: asking for row 2 of a new table adds
            // three lists and returns the last.
            while (rows.Count <= row)
            {
                rows.Add(new List<UIElement>());
            }
            return rows[row];
        }

        private static int ColumnOf(FormCopy form, int field)
        {
            // Worked example: with field tables [-1, 0, 0, -1, 0], ColumnOf(4) is 2, because
            // fields 1 and 2 precede it in table 0.
            int column = 0;
            for (int i = 0; i < field; i++)
            {
                if (form.Template.Fields[i].Table == form.Template.Fields[field].Table) column++;
            }
            return column;
        }

        private static bool NextIsOtherTable(FormCopy form, int field)
        {
            // True for the template's last field or when the next field belongs to another table
            // (or none).
            return field + 1 >= form.Template.Fields.Count || form.Template.Fields[field + 1].Table != form.Template.Fields[field].Table;
        }
    }
}
