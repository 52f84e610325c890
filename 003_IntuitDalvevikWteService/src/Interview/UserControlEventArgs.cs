using System;
using System.Reflection;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Wte.Service.Forms;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
  /// <summary>
  /// Provides the size of the user control to the host 
  /// </summary>
  public class SizeChangedEventArgs : EventArgs
  {
    #region " Private Objects "


    /// <summary>
    /// Defaults to zero until the host or service sets it, so a zero width means not yet measured
    /// rather than an empty control.
    /// </summary>
    private int myWidth;
    private int myHeight;
    /// <summary>
    /// False by default, so the control is shown without a DHTML dialog unless a sender sets this
    /// explicitly.
    /// </summary>
    private bool myIsDhtmlDialog;


    #endregion

    #region " Properties "


    /// <summary>
    /// get set the width for the user control
    /// </summary>
    public int Width
    {
      get
      {
        return myWidth;
      }
      set
      {
        myWidth = value;
      }
    }

    /// <summary>
    /// get set the height for the user control
    /// </summary>
    public int Height
    {
      get
      {
        return myHeight;
      }
      set
      {
        myHeight = value;
      }
    }

    /// <summary>
    /// Is User Control required a DHTML Dialog to show?
    /// </summary>
    public bool IsDhtmlDialog
    {
      get
      {
        return myIsDhtmlDialog;
      }
      set
      {
        myIsDhtmlDialog = value;
      }
    }
    #endregion

  }

  /// <summary>
  /// Provides the assembly and control names of a user control to the host
  /// </summary>
  public class UserControlEventArgs : EventArgs
  {
    /// <summary>
    /// get set the name of the assembly holding the user control
    /// </summary>
    public string AssemblyName { get; set; }

    /// <summary>
    /// get set the name of the user control
    /// </summary>
    public string ControlName { get; set; }
  }
}
