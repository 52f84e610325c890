namespace Intuit.Dalvevik.Wte.Service.Interview
{
   /// <summary>
   /// Holds only the side bar event name; the protected constructor stops direct instantiation.
   /// </summary>
   public abstract class SideBarEvents
   {
      /// <summary>
      /// Event name that signals a visibility change of the live community client
      /// </summary>
      public const string LiveCommunityVisibilityChange = "Intuit.Dalvevik.Wte.Service.Interview.SideBarEvents.LiveCommunityVisibilityChange";

      protected SideBarEvents()
      {

      }
   }
}
