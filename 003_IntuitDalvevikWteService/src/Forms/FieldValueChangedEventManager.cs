using System;
using System.Windows;
using System.Security.Permissions;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
  /// <summary>
  /// The Mangement object for the watching the FieldValueChanged event on the FormInteractionModel
  /// </summary>
  public class FieldValueChangedEventManager : WeakEventManager
  {
    /// <summary>
    /// Creates listener for the event and subsequently handles the delivery.
    /// </summary>
    /// <param name="source">The Interaction Model to Start Listening to</param>
    /// <param name="listener">The Listener to Add</param>
    public static void AddListener(IFormInteractionModel source, IWeakEventListener listener)
    {
      // Registration goes through the shared manager so the interaction model holds only a weak
      // reference to the listener.
      CurrentManager.ProtectedAddListener(source, listener);
    }

    /// <summary>
    /// Starts the listening process on the Interaction Model for the FieldValueChanged event. Event Pattern
    /// </summary>
    /// <param name="source">The Interaction Model to Start Listening to</param>
    protected override void StartListening(object source)
    {
      // The cast throws InvalidCastException if the source is not an IFormInteractionModel.
      IFormInteractionModel interaction = (IFormInteractionModel)source;

      // WeakEventManager calls this once per source when its first listener is added.
      interaction.FieldValueChanged += new EventHandler<global::Intuit.Dalvevik.Wte.Service.Forms.FormFieldValueEventArgs>(interaction_FieldValueChanged);
    }

    private void interaction_FieldValueChanged(object sender, FormFieldValueEventArgs e)
    {
      // Passes the raw sender so delivery reaches the listeners registered for that interaction
      // model.
      DeliverEvent(sender, e);
    }

    /// <summary>
    /// Removes listener for the event
    /// </summary>
    /// <param name="source">The Interaction Model to to Stop Listening to</param>
    /// <param name="listener">The Listener to Remove</param>
    public static void RemoveListener(IFormInteractionModel source, IWeakEventListener listener)
    {
      CurrentManager.ProtectedRemoveListener(source, listener);
    }

    /// <summary>
    /// Remove the delegate from the WeakEventManager
    /// </summary>
    /// <param name="source">The Interaction Model to Stop Listening to</param>
    protected override void StopListening(object source)
    {
      IFormInteractionModel interaction = (IFormInteractionModel)source;


      // Removes the handler added in StartListening, because a delegate over the same method and
      // instance compares equal.
      interaction.FieldValueChanged -= new EventHandler<global::Intuit.Dalvevik.Wte.Service.Forms.FormFieldValueEventArgs>(interaction_FieldValueChanged);
    }

    /// <summary>
    /// Read only property for providing an instance of the FieldValueChangedEventManager
    /// in case one does not already exist.
    /// </summary>
    private static FieldValueChangedEventManager CurrentManager
    {
      get
      {
        Type managerType = typeof(FieldValueChangedEventManager);
        // Null on first use; the branch below creates and registers the single manager for this
        // type.
        FieldValueChangedEventManager manager = (FieldValueChangedEventManager)WeakEventManager.GetCurrentManager(managerType);


        if (manager == null)
        {
          manager = new FieldValueChangedEventManager();
          WeakEventManager.SetCurrentManager(managerType, manager);
        }

        return manager;
      }
    }

  }
}
