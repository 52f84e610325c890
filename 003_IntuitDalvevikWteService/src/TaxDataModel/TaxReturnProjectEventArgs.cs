using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// Tax Return Event Args.
  /// </summary>
  public class TaxReturnProjectEventArgs : System.EventArgs
  {
    /// <summary>
    /// Tax Return Event Args.
    /// </summary>
    /// <param name="taxReturn">Tax return project</param>
    public TaxReturnProjectEventArgs(TaxReturnProject taxReturn)
    {
      // The project is stored as given; null is not rejected.
      this.TaxReturn = taxReturn;
    }


    /// <summary>
    /// Gets and Sets Tax Return.
    /// </summary>
    public TaxReturnProject TaxReturn { get; set; }
  }
}
