/*
 * Places dialog controls into a grid of rows, one control at a time in the order they arrive.
 * Append reads each control's layout flag to choose where the control goes: the current row, a new
 * row at the end, back to row 0, or one row down in the same column. SetCurrentRow creates any
 * rows that are missing along the way. The current row and its index are shared state, so
 * GetCurrentCell reports wherever the last append left off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace f
{
    public class GridLayout
    {
        private List<GridRow> myGridRows;

        private GridRow myCurrentRow;

        /// <summary>
        /// Index of myCurrentRow in myGridRows. It starts at 0 even before any row exists, and
        /// SetCurrentRow relies on that to create row 0 lazily.
        /// </summary>
        private int myCurrentRowNum;



        public GridLayout()
        {
            myGridRows = new List<GridRow>();
            myCurrentRow = null;
            myCurrentRowNum = 0;
        }

        /// <summary>
        /// A negative nth reaches the list indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        public GridRow GetNthRow(int nth)
        {
            if (nth < myGridRows.Count)
            {
                return myGridRows[nth];
            }

            return null;
        }

        public unsafe void Append(zinControlBase* pControl)
        {
            // The very first control always lands in row 0, column 0, whatever its layout flag
            // says.
            if (myCurrentRow == null)
            {
                SetCurrentRow(0);
                myCurrentRow.Append(pControl, 0);
                return;
            }

            switch ((LAYOUT)pControl->layout)
            {
                case LAYOUT.LAYOUT_LINE_END:
                    // Count is one past the last index, so this opens a fresh row at the end.
                    SetCurrentRow(myGridRows.Count);
                    myCurrentRow.Append(pControl);
                    break;

                case LAYOUT.LAYOUT_LIST_SOURCE_START:
                    SetCurrentRow(0);
                    myCurrentRow.Append(pControl);
                    break;

                case LAYOUT.LAYOUT_LIST_STACKED:
                    // A stacked control goes directly below the current cell. For example, a
                    // current cell in column 2 of row 3 puts this control in row 4, column 2, and
                    // an empty row gives column 0.
                    int column = myCurrentRow.GetCurrentCell() == null ? 0 : myCurrentRow.GetCurrentCell().Col;
                    SetCurrentRow(myCurrentRowNum + 1);
                    myCurrentRow.Append(pControl, column);
                    break;

                default:
                    myCurrentRow.Append(pControl);
                    break;
            }
        }
        
        public Cell GetCurrentCell()
        {
            if (myCurrentRow == null)
            {
                return null;
            }

            Cell retcell = myCurrentRow.GetCurrentCell();
            if (null == retcell)
            {
                return null;
            }
            // The row index is stamped onto the cell at read time, from whichever row is current.
            retcell.Row = myCurrentRowNum;

            return retcell;
        }
        

        public GridRow NewRow()
        {
            GridRow row = new GridRow();
            myGridRows.Add(row);
            return row;
        }

        public void SetCurrentRow(int row)
        {
            // For the same index, a row is only created if none exists yet, which is the initial
            // state; otherwise nothing changes.
            if (row == myCurrentRowNum)
            {
                if (myCurrentRow == null)
                {
                    myCurrentRow = NewRow();
                }

                return;
            }

            int numRows = myGridRows.Count;
            if (row < numRows)
            {
                myCurrentRow = GetNthRow(row);
            }
            else
            {
                // Creates every missing row up to and including the requested one. With 2 rows and
                // row 4, rows 2, 3 and 4 are added, and the last one, index 4, becomes current.
                int max = row + 1;
                for (; numRows < max; numRows++)
                {
                    myCurrentRow = NewRow();
                }
            }

            myCurrentRowNum = row;
        }
    }
}
