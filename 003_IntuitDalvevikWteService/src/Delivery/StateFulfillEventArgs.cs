using System;
using System.Collections.Generic;
namespace Intuit.Dalvevik.Wte.Service.Delivery
{

/// <summary>
/// Event Arguments for the state updation events.
/// </summary>
public class StateFulfillEventArgs : EventArgs
{
    /// Variable to hold the missing state list
    private IList<string> myStateList;

    /// <summary>
    /// Intialisation of Event Model
    /// </summary>
    public StateFulfillEventArgs()
    {
        // Starts as an empty list, so handlers can add states without a null check unless the
        // setter later assigns null.
        myStateList = new List<string>();
    }

    /// <summary>
    /// Public Accessor of State list
    /// </summary>
    public IList<string> StateList
    {
        get
        {
            return myStateList;
        }

        set
        {
            myStateList = value;
        }
    }
}
}
