/*
 * Holds an estimated page count, which the constructor explicitly starts at zero.
 */
namespace Intuit.Dalvevik.Wte.Service.Print
{
    public class PrintPreviewContext
    {
        public PrintPreviewContext()
        {
            this.EstimatedPageCount = 0;
        }

        public int EstimatedPageCount { get; set; }
    }
}
