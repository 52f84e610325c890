namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
   /// <summary>
   /// Represents a System activity that has occurred.
   /// </summary>
   public class SystemActivity : ActivityBase
   {
      /// <summary>
      /// Constructor.
      /// </summary>
      public SystemActivity()
      {
      }
   }
}
