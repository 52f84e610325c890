using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
  /// <summary>
  /// Carries the metrics event details from the service to the host 
  /// </summary>
  public class MetricsEventContext
  {
    /// <summary>
    /// Collection of key value pair of extra event details.
    /// </summary>
    public IDictionary<string, string> EventDetails;

    /// <summary>
    /// EventDetails is always created here, and the string constructor chains to this one, so a new
    /// context never has a null dictionary unless a caller later assigns one.
    /// </summary>
    public MetricsEventContext()
    {
      EventDetails = new Dictionary<string, string>();
    }

    /// <summary>
    /// sets the name of the event context
    /// </summary>
    /// <param name="eventName">string values holds the event name</param>
    public MetricsEventContext(string eventName)
      : this()
    {
      // Runs after this(), so the details dictionary already exists when the name is set.
      EventName = eventName;
    }

    /// <summary>
    /// Event name 
    /// </summary>
    public string EventName { get; set; }
  }
  /// <summary>
  /// event args for metrics event to report the wte action. To record the metrics
  /// </summary>
  public class MetricsEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MetricsEventArgs"/> class.
    /// </summary>
    /// <param name="context">event context.</param>
    public MetricsEventArgs(MetricsEventContext context)
    {
      // The context is stored as given; a null context is accepted and handlers must allow for it.
      Context = context;

    }

    /// <summary>
    /// Holds the wte events to publish the metrics data.
    /// </summary>
    public MetricsEventContext Context { get; set; }

  }

}
