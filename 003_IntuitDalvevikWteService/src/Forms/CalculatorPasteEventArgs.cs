using System;

using System.Windows;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Forms.RenderModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
  /// <summary>
  /// Event Args for pasting a value from the calculator
  /// </summary>
  public class CalculatorPasteEventArgs : EventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="executeCommand">True if paste has happened via the new framework. False if via old framework</param>
    public CalculatorPasteEventArgs(bool executeCommand)
    {
      // Fixed at construction and read only afterwards, so handlers cannot change which paste path
      // was used.
      myIsExecuteCommand = executeCommand;
    }

    private bool myIsExecuteCommand;
    /// <summary>
    /// Is paste from calculator via the new framework = true, via old framework = false
    /// </summary>
    public bool IsCommandExecute
    {
      get
      {
        return myIsExecuteCommand;
      }
    }

    /// <summary>
    /// Null until set; it carries the pasted text exactly as supplied.
    /// </summary>
    string myPasteValue;
    /// <summary>
    /// Pasted field value
    /// </summary>
    public string PasteValue
    {
      get
      {
        return myPasteValue;
      }
      set
      {
        myPasteValue = value;
      }
    }
  }
}
