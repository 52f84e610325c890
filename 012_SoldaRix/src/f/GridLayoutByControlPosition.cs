/*
 * Builds a row-based grid of dialog controls, choosing each control's placement from the control
 * position that Module1.fwy returns for it. A terminal entry opens a new last row, and a short
 * question set returns to row 0. A long question set moves down one row in the current column, and
 * any other position stays on the current row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Wte.Service.Interface.ScreenTypeDefinitions;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;


namespace f
{
	public class GridLayout
	{
		public GridLayout()
		{
this.myGridRows = new List<GridRow>(); this.myCurrentRow = ((GridRow)(null)); this.myCurrentRowNum = 0;
		}

		/// <summary>
		/// return a pointer to the nth row, or null if there is no nth row
		/// </summary>
		/// <param name="nth"></param>
		/// <returns></returns>
		public GridRow GetNthRow(int nth)
{
if (nth < this.myGridRows.Count) { return this.myGridRows[nth];
}
 return null;
		}

		/// <summary>
		/// given a control, insert into the grid layout
		/// </summary>
		/// <param name="pControl"></param>
		public unsafe void Append(zinControlBase* pControl)
{
// The first control starts row 0 at column 0 without its position being checked. After that, a
// terminal entry passes Count, one past the last index, so a new row is appended at the end.
if (null == this.myCurrentRow) { this.SetCurrentRow(0); this.myCurrentRow.Append(pControl, 0);
 }
 else { switch (Module1.fwy(pControl)) { case (zinAttDialogControlBase.ControlPosition_t.ctTerminalEntry): this.SetCurrentRow(this.myGridRows.Count); this.myCurrentRow.Append(pControl); break;
 case (zinAttDialogControlBase.ControlPosition_t.ctShortQSet): 
							this.SetCurrentRow(0);
							this.myCurrentRow.Append(pControl);
							break;
						
 // If the current row has no cell yet, column 0 is used for the row below.
 case (zinAttDialogControlBase.ControlPosition_t.ctLongQSet): Cell currentCell = this.myCurrentRow.GetCurrentCell();
							int col = (null != currentCell) ? currentCell.Col : 0;
							this.SetCurrentRow(this.myCurrentRowNum + 1);
							this.myCurrentRow.Append(pControl, col);
							break;
						
 default: this.myCurrentRow.Append(pControl); break;
 }
 };
		}

		/// <summary>
		/// return the current cell
		/// </summary>
		/// <returns></returns>
		public Cell GetCurrentCell()
{
Cell cell;
 GridRow row = this.myCurrentRow; if (null == row) { return null;
 }
 cell = row.GetCurrentCell(); if (null == cell) { return null;
 }
 // The row index is written onto the cell on each read, so it names the row the cell was fetched
 // from.
 cell.Row = this.myCurrentRowNum;
 return cell;
		}

		public GridRow NewRow()
{
GridRow newrow = new GridRow(); this.myGridRows.Add(newrow);
 return newrow;
		}

		public void SetCurrentRow(int row)
{
// Rows are created inline here rather than through NewRow. When the index is past the end, rows
// are added until Count exceeds it, which leaves the requested row current.
if (row == this.myCurrentRowNum) { if (null == this.myCurrentRow) { GridRow row2 = new GridRow(); this.myGridRows.Add(row2); this.myCurrentRow = row2;
 }
 }
 else { if (this.myGridRows.Count <= row) { while(this.myGridRows.Count <= row) { GridRow row3 = new GridRow(); this.myGridRows.Add(row3); this.myCurrentRow = row3;
 }
 }
 else { this.myCurrentRow = this.myGridRows[row];
 } }
 // Recorded in every branch, including the unchanged-index case.
 this.myCurrentRowNum = row;
		}

		private List<GridRow> myGridRows;
		private GridRow myCurrentRow;
		private int myCurrentRowNum;
	}
}
