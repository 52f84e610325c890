using System;
using System.Windows;
using System.Security.Permissions;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// Does event management to re-calculate the container such as TaxReturnProject or group copy
  /// </summary>
  public class CalcsCompleteOnContainerEventManager : WeakEventManager
  {
    /// <summary>
    /// Gets the calcs complete on container event manager
    /// </summary>
    /// <param name="source">tax data model service</param>
    /// <param name="listener">A event listener</param>
    public static void AddListener(ITaxDataModelService source, IWeakEventListener listener)
    {
      // Registration goes through the single shared manager so that the source holds only a weak
      // reference to the listener and does not keep it alive.
      CurrentManager.ProtectedAddListener(source, listener);

    }

    /// <summary>
    /// Static, so it holds only the last source passed to StartListening.
    /// </summary>
    static ITaxDataModelService myService;
    /// <summary>
    /// Starts listening on calcs complete on container event in the tax data model
    /// </summary>
    /// <param name="source">tax data model service</param>
    protected override void StartListening(object source)
    {
      ITaxDataModelService service = (ITaxDataModelService)source;

      // Records the most recent source.
      myService = service;

      // WeakEventManager calls this once per source when its first listener is added.
      service.CalcsCompleteOnContainer += new EventHandler<ContainerCopyEventArgs>(service_CalcsCompleteOnContainer);
    }

    private void service_CalcsCompleteOnContainer(object sender, ContainerCopyEventArgs e)
    {
      // Delivers with the service that raised the event as sender, so listeners registered
      // against that service are found.
      DeliverEvent(sender, e);
    }

    /// <summary>
    /// Removes a listener for the calcs complete on container event
    /// </summary>
    /// <param name="source">tax data model service</param>
    /// <param name="listener">The listener to remove</param>
    public static void RemoveListener(ITaxDataModelService source, IWeakEventListener listener)
    {
      CurrentManager.ProtectedRemoveListener(source, listener);
    }

    /// <summary>
    /// Stops listening on calcs complete on container event in the tax data model
    /// </summary>
    /// <param name="source">tax data model service</param>
    protected override void StopListening(object source)
    {
      ITaxDataModelService service = (ITaxDataModelService)source;


      // A new delegate over the same instance method compares equal, so this removes the handler
      // added in StartListening.
      service.CalcsCompleteOnContainer -= new EventHandler<ContainerCopyEventArgs>(service_CalcsCompleteOnContainer);
    }

    /// <summary>
    /// Gets the manager registered for this type, creating and registering one on first use so
    /// every caller shares the same instance.
    /// </summary>
    private static CalcsCompleteOnContainerEventManager CurrentManager
    {
      get
      {
        Type managerType = typeof(CalcsCompleteOnContainerEventManager);
        CalcsCompleteOnContainerEventManager manager = (CalcsCompleteOnContainerEventManager)WeakEventManager.GetCurrentManager(managerType);


        // Null only on first use; after SetCurrentManager later calls return the same registered
        // manager.
        if (manager == null)
        {
          manager = new CalcsCompleteOnContainerEventManager();
          WeakEventManager.SetCurrentManager(managerType, manager);
        }

        return manager;
      }
    }
  }
}
