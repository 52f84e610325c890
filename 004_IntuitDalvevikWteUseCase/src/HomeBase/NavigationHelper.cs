/*
 * Publishes NavigationLocationChanged through the use-case event mediator, with the control as
 * sender and its LiveCommunityTag in ExplicitNavigationEventArgs. A null control throws when the
 * tag is read.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Interview; // For ExplicitNavigationEventArgs

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase
{
    public abstract class NavigationHelper
    {
        /// <param name="control"></param>
        public static void Notify(IUserControlNavigation control)
        {
            UseCaseMeditor.EventMediator.Publish(UseCaseEvents.NavigationLocationChanged, control, new ExplicitNavigationEventArgs(control.LiveCommunityTag));
        }
    }
}
