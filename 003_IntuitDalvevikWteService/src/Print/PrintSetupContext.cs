#region Global Namespace
using System;
#endregion

namespace Intuit.Dalvevik.Wte.Service.Print
{
  /// <summary>
  /// Context used while interacting with printer setup service
  /// </summary>
  public class PrintSetupContext
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PrintSetupContext()
    {
      // Placeholder name used until a real printer is chosen; callers comparing against it must
      // use this exact string.
      PrinterName = "No Printer";
      // One copy by default, so a context passed without changes still prints once rather than
      // zero times.
      CopyCount = 1;
    }

    /// <summary>
    /// Printer Name
    /// </summary>
    public string PrinterName { get; set; }

    /// <summary>
    /// Print Copy Count
    /// </summary>
    public int CopyCount { get; set; }

    /// <summary>
    /// Pointer for the Printer Setup dialog
    /// </summary>
    public IntPtr ParentDialog { get; set; }
  }
}
