using System.Collections.Generic;
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  ///<summary>
  /// Holder class for predicted states. Please refer to the Dynamic State Display Brief for more information
  ///on predicted state monitoring.
  /// </summary>
  public class PredictedStateEventArgs : System.EventArgs
  {
    private IList<string> myPredictedStatesList;
    /// <summary>
    /// Intialisation of Event Model
    /// </summary>
    public PredictedStateEventArgs()
    {
      // Starts empty so handlers can add predicted states directly; an empty list means no states
      // were predicted.
      myPredictedStatesList = new List<string>();
    }

    /// <summary>
    /// Public Accessor of Predicted State list
    /// </summary>
    public IList<string> PredictedStatesList
    {
      get
      {
        return myPredictedStatesList;
      }

      set
      {
        myPredictedStatesList = value;
      }
    }
  }
}
