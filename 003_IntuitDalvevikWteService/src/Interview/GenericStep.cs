namespace Intuit.Dalvevik.Wte.Service.Interview
{
  using System;
  using System.Collections.Generic;
  /// <summary>
  /// Const Values for the Step.
  /// </summary>
  public abstract class GenericStepConst
  {
    /// <summary>
    /// Protected so the class cannot be created directly; it only holds static strings.
    /// </summary>
    protected GenericStepConst()
    {
    }

    /// <summary>
    /// Request from Step to Action.
    /// </summary>
    public static readonly string GenericStepNotification = "Intuit.Dalvevik.Wte.Service.Interview.GenericStepNotification";

    /// <summary>
    /// Action for the Step.
    /// </summary>
    public static readonly string GenericStepNewDebitCard = "RequestNewDebitCard";
  }

  /// <summary>
  /// Event Args For Change In Step.
  /// </summary>
  public class GenericStepEventArgs : EventArgs
  {
    /// <summary>
    /// Should match a known action string such as GenericStepNewDebitCard; no check is made here.
    /// </summary>
    private string myAction;
    /// <summary>
    /// Gets and Sets the Action.
    /// </summary>
    public string Action
    {
      get
      {
        return this.myAction;
      }

      set
      {
        this.myAction = value;
      }
    }

    /// <summary>
    /// Not created by default, so it is null until a caller assigns a list.
    /// </summary>
    private IList<string> myKeyValueList;
    /// <summary>
    /// Gets and Sets the key value list.
    /// </summary>
    public IList<string> KeyValueList
    {
      get
      {
        return this.myKeyValueList;
      }
      set
      {
        this.myKeyValueList = value;
      }
    }
  }
}
