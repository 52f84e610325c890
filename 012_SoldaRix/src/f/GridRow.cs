/*
 * Keeps a row of layout cells, each with a start column and a span, plus a cursor on the current
 * cell. Append with only a control works out a target column from the control's layout value, then
 * Append with a column moves the cursor there through SetCurrentColumn. It then stamps the
 * control's column and span onto that cell. The width from GetNumColumns drives both the cursor
 * lookup and how far the row is extended.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using System.Windows;
using System.Windows.Controls;

namespace f
{
    public partial class GridRow
    {
        private List<Cell> myCells;

        /// <summary>
        /// Null until the first SetCurrentColumn call, so the column and span getters return 0
        /// before then.
        /// </summary>
        private Cell myCurrentCell;

        public GridRow()
        {
            myCells = new List<Cell>();
            myCurrentCell = null;
        }

        public Cell GetCurrentCell()
        {
            return myCurrentCell;
        }

        public int GetCurrentColumnNumber()
        {
            if (myCurrentCell == null)
            {
                return 0;
            }
            else
            {
                return myCurrentCell.Col;
            }
        }

        public int GetCurrentColumnSpan()
        {
            if (myCurrentCell == null)
            {
                return 0;
            }
            else
            {
                return myCurrentCell.Span;
            }
        }

        public int GetNumColumns()
        {
            // An empty row has width 0, so any column passed to SetCurrentColumn counts as past
            // the end.
            if (myCells.Count == 0)
            {
                return 0;
            }

            // Width is the end of the last cell in the list; a last cell at column 3 with span 2
            // gives 5.
            Cell lastCell = myCells[myCells.Count - 1];
            return lastCell.Col + lastCell.Span;
        }

        public Cell GetNthColumn(int col)
        {
            if (col > GetNumColumns())
            {
                return null;
            }
            else if (col < myCells.Count && myCells[myCells.Count - 1].Col == col)
            {
                return myCells[myCells.Count - 1];
            }
            else
            {
                // Scans backward for the first cell starting at or before col, so a column inside
                // a wide cell maps to that cell. With cells at 0 (span 2) and 2, column 1 returns
                // the cell at 0.
                for (int i = myCells.Count - 1; i >= 0; i--)
                {
                    if (myCells[i].Col <= col)
                    {
                        return myCells[i];
                    }
                }
            }

            return null;
        }
        public unsafe void Append(zinControlBase* pControl, int col)
        {
            SetCurrentColumn(pControl, col);
            if (myCurrentCell != null)
            {
                // The cursor may be a cell that starts before col, so its start and span are
                // overwritten with this control's values.
                myCurrentCell.Col = col;
                myCurrentCell.Span = (int)pControl->span;
            }
        }

        public unsafe void Append(zinControlBase* pControl)
        {
            int col;
            if (myCurrentCell == null)
            {
                col = 0;
            }
            else
            {
                col = myCurrentCell.Col;
            }

            // Layouts not listed here keep the current column.
            switch ((LAYOUT)pControl->layout)
            {
                case LAYOUT.LAYOUT_LINE_START:
                    col = 0;
                    break;

                case LAYOUT.LAYOUT_RSUB:
                case LAYOUT.LAYOUT_LSUB:
                    break;

                case LAYOUT.LAYOUT_LINE_END:
                    col = 0;
                    break;

                case LAYOUT.LAYOUT_LIST_SOURCE_START:
                    col = GetNumColumns();
                    break;

                case LAYOUT.LAYOUT_LIST_STACKED:
                    break;

                case LAYOUT.LAYOUT_LIST_ROW:
                    // Moves just past the current cell: a cell at column 2 with span 3 gives
                    // column 5.
                    col = (myCurrentCell == null ? 0 : myCurrentCell.Span) + col;
                    break;
            }

            Append(pControl, col);
        }

        public unsafe void SetCurrentColumn(zinControlBase* pControl, int col)
        {
            if (myCurrentCell == null)
            {
                myCurrentCell = NewCell(pControl, col);
            }

            if (col != (myCurrentCell == null ? 0 : myCurrentCell.Col) )
            {
                int numColumns = GetNumColumns();
                if (col < numColumns)
                {
                    myCurrentCell = GetNthColumn(col);
                }
                else
                {
                    // Past the row's end, a cell is made via NewCell for each column from the
                    // current width up to col inclusive. With width 3 and col 5, cells are made at
                    // 3, 4 and 5, and the cursor ends on the one at 5.
                    int max = col + 1;
                    for (;numColumns < max; numColumns++)
                    {
                        myCurrentCell = NewCell(pControl, numColumns);
                    }
                }
            }
        }
    }
}
