using System;
using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Wte.Service.Interview.Screens
{
    public partial class GridRow
    {
        public GridRow()
        {
            // Starts with no current cell, so the first SetCurrentColumn call makes one at the
            // requested column.
            myCells = new List<Cell>();
            myCurrentCell = null;
        }

        public Cell GetCurrentCell()
        {
            return myCurrentCell;
        }

        public int GetCurrentColumnNumber()
        {
            return (myCurrentCell != null) ? myCurrentCell.Col : 0;
        }

        public int GetCurrentColumnSpan()
        {
            return (myCurrentCell != null) ? myCurrentCell.Span : 0;
        }

        public int GetNumColumns()
        {
            if (myCells.Count == 0)
                return 0;

            // Treats the last cell as the rightmost one; the width is where it ends. For example,
            // a last cell at Col 2 with Span 3 gives 5 columns.
            var lastCell = myCells[myCells.Count - 1];
        
            return lastCell.Col + lastCell.Span;
        }

        public Cell GetNthColumn(int col)
        {
            // A col equal to the column count is not rejected here. It falls through and returns
            // the last cell. A negative col finds no match and returns null.
            if (col > GetNumColumns())
                return null;

            // Fast path for the common case where the last cell starts exactly at col.
            if (col < myCells.Count && myCells[myCells.Count - 1].Col == col)
                return myCells[myCells.Count - 1];

            Cell ret = null;
            // Scans from the right for the first cell starting at or before col, i.e. the cell
            // covering it. With cells at Col 0, 2 and 4, col 3 returns the cell at 2.
            for (int i = myCells.Count - 1; i >= 0; --i)
            {
                if (myCells[i].Col <= col)
                {
                    ret = myCells[i];
                    break;
                }
            }

            return ret;
        }
        public unsafe void Append(zinControlBase* pControl, int col)
        {
            // Selects or creates the cell first. The stamping below then overwrites its Col and
            // sets Span from the control's column-span attribute.
            SetCurrentColumn(pControl, col);

            if (myCurrentCell != null)
            {
                myCurrentCell.Col = col;
                myCurrentCell.Span = (int)zinAttDialogControlBase.getControlColumnSpan(pControl);
            }
        }

        /**
        * Lays out each control bases on its flow attribute starting at the first
        * column.
        */
        public unsafe void Append(zinControlBase* pControl)
        {
            // Columns not changed by the position below keep the current cell's column.
            int col = (myCurrentCell != null) ? myCurrentCell.Col : 0;
            var pos = zinAttDialogControlBase.getPositionInLayout(pControl);
            switch (pos)
            {
                case zinAttDialogControlBase.ControlPosition_t.ControlPosition_FirstCol:
                    col = 0;
                    break;

                case zinAttDialogControlBase.ControlPosition_t.ControlPosition_NewRow:
                    col = 0;
                    break;

                case zinAttDialogControlBase.ControlPosition_t.ControlPosition_NewColumn:
                    col = GetNumColumns();
                    break;

                case zinAttDialogControlBase.ControlPosition_t.ControlPosition_NewRowLabel:
                    // nothing to do here as it's already handled in setCurrentRow
                    break;

                case zinAttDialogControlBase.ControlPosition_t.ControlPosition_FollowControl:
                    // Places the control just right of the current cell. For example, Col 1 with
                    // Span 2 gives column 3.
                    col = ((myCurrentCell != null) ? myCurrentCell.Span : 0) + col;
                    break;

                default:
                    break;
            }
            Append(pControl, col);
        }
        public unsafe void SetCurrentColumn(zinControlBase* pControl, int col)
        {
            // Lazily creates a first cell so col0 below always has a cell to read.
            if (myCurrentCell == null)
            {
                myCurrentCell = NewCell(pControl, col);
            }

            int col0, num_cols;

            col0 = (myCurrentCell != null) ? myCurrentCell.Col : 0;

            if (col != col0)
            {
                num_cols = GetNumColumns();

                // A column inside the current width reuses the cell covering it rather than
                // creating one.
                if (col < num_cols)
                {
                    // found a cell that starts at col
                    myCurrentCell = GetNthColumn(col);
                }
                else
                {
                    // Pads the row with one cell per missing column, each becoming current in
                    // turn, so the last one sits at col. For example, 2 columns and col 4 create
                    // cells at 2, 3 and 4.
                    for (; num_cols < col + 1; num_cols++)
                    {
                        myCurrentCell = NewCell(pControl, num_cols);
                    }
                }
            }

        }

        /// <summary>
        /// Cells in the order they were added; GetNumColumns relies on the last one being
        /// rightmost.
        /// </summary>
        private List<Cell> myCells;
        /// <summary>
        /// Cell that the next Append positions relative to; null until the first placement.
        /// </summary>
        private Cell myCurrentCell;
    }

    public class GridLayout
    {
        public GridLayout()
        {
            myGridRows = new List<GridRow>();
            myCurrentRow = null;
            myCurrentRowNum = 0;
        }
        public GridRow GetNthRow(int nth)
        {
            // Rows past the end yield null rather than throwing.
            if (nth < myGridRows.Count)
                return myGridRows[nth];
            return null;
        }

        public unsafe void Append(zinControlBase* pControl)
        {
            // The very first control always goes to row 0, column 0, whatever its position
            // attribute says.
            if (myCurrentRow == null)
            {
                SetCurrentRow(0);
                myCurrentRow.Append(pControl, 0);
            }
            else
            {
                int col;
                var pos = zinAttDialogControlBase.getPositionInLayout(pControl);
                switch (pos)
                {
                    case zinAttDialogControlBase.ControlPosition_t.ControlPosition_NewRow:
                        // Passing the row count makes SetCurrentRow add exactly one row at the
                        // end.
                        SetCurrentRow(myGridRows.Count);
                        myCurrentRow.Append(pControl);
                        break;

                    case zinAttDialogControlBase.ControlPosition_t.ControlPosition_NewColumn:
                        // Returns to row 0; the row's own Append then puts the control right of
                        // its last column.
                        SetCurrentRow(0);
                        myCurrentRow.Append(pControl);
                        break;

                    case zinAttDialogControlBase.ControlPosition_t.ControlPosition_NewRowLabel:
                        Cell cell = myCurrentRow.GetCurrentCell();
                        // Keeps the label's column so it lines up under the current cell on the
                        // next row.
                        col = (cell != null) ? cell.Col : 0;
                        SetCurrentRow(myCurrentRowNum + 1);
                        myCurrentRow.Append(pControl, col);
                        break;

                    default:
                        myCurrentRow.Append(pControl);
                        break;

                }
            }
        }
        public Cell GetCurrentCell()
        {
            if (myCurrentRow == null)
                return null;
            Cell cell = myCurrentRow.GetCurrentCell();
            // Rows do not know their own index, so the layout stamps the row number onto the cell
            // on each request.
            if (cell != null)
                cell.Row = myCurrentRowNum;
            return cell;
        }
        public GridRow NewRow()
        {
            var row = new GridRow();
            // Adds at the end without changing the current row; SetCurrentRow decides which row is
            // current.
            myGridRows.Add(row);
            return row;
        }
        public void SetCurrentRow(int row)
        {
            // Initially myCurrentRowNum is 0 and myCurrentRow is null, so SetCurrentRow(0) creates
            // row 0 here.
            if (row == myCurrentRowNum)
            {
                if (myCurrentRow == null)
                {
                    myCurrentRow = NewRow();
                }
            }
            else
            {
                int num_rows = myGridRows.Count;

                if (row < num_rows)
                {
                    // found a row at row
                    myCurrentRow = GetNthRow(row);
                }
                else
                {
                    // Grows the list to row + 1 rows, leaving the last new one current. For
                    // example, 2 rows and a request for row 4 add rows 2, 3 and 4.
                    for (; num_rows < row + 1; num_rows++)
                    {
                        myCurrentRow = NewRow();
                    }
                }
            }

            myCurrentRowNum = row;
        }

        private List<GridRow> myGridRows;
        private GridRow myCurrentRow;
        /// <summary>
        /// Index of myCurrentRow in myGridRows, kept in step by SetCurrentRow.
        /// </summary>
        private int myCurrentRowNum;
    }

}
