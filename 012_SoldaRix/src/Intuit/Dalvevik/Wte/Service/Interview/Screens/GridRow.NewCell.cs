namespace Intuit.Dalvevik.Wte.Service.Interview.Screens
{
    public partial class GridRow
    {
        /// <summary>
        /// Adds a one-column cell at col to the end of the row; Append sets its span.
        /// </summary>
        public unsafe Cell NewCell(zinControlBase* pControl, int col)
        {
            Cell cell = new Cell();
            cell.Col = col;
            cell.Span = 1;
            myCells.Add(cell);
            return cell;
        }
    }
}
