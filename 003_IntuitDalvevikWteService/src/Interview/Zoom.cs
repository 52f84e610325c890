using System;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
   /// <summary>
   /// Holds only the zoom request name; the protected constructor stops direct instantiation.
   /// </summary>
   public abstract class Zoom
   {
      protected Zoom()
      {         
      }
      /// <summary>
      /// Use this property to indicate you want to request a zoom by sending a ZoomEventArgs object. This is an application-scoped request.
      /// </summary>
      public static readonly string ZoomRequest = "Intuit.Dalvevik.Wte.Service.ZoomRequest";      
   }
   /// <summary>
   /// Carries a zoom request: the direction, or a specific amount when the type is Specific.
   /// </summary>
   public class ZoomEventArgs : EventArgs
   {
      private string myAmount;
      /// <summary>
      /// Use this object if you wish to request a specific amount.  Only used when type is ZoomType.Specific
      /// </summary>
      public string SpecificAmount
      {
         get { return myAmount; }
         set { myAmount = value; }
      }
      private ZoomType myType;
      /// <summary>
      /// Use this object to specify which type of zoom change you want to perform.  Zoom In or Out, Reset to Default, or get to a specific amount.
      /// </summary>
      public ZoomType ZoomIndicator
      {
         get { return myType; }
         set { myType = value; }
      }

      /// <summary>
      /// Constructor for the zoom event args.
      /// </summary>
      /// <param name="type">A valid ZoomType.  Note: ZoomType should always be specified because it is assumed zoom will be applied. 
      /// If this value is null, no modifications are made.</param>
      public ZoomEventArgs(ZoomType type)
      {
         this.ZoomIndicator = type;
      }
      /// <summary>
      /// Shortcuts so callers can write ZoomEventArgs.In instead of naming the enum.
      /// </summary>
      public static readonly ZoomType In = ZoomType.In;
      public static readonly ZoomType Out = ZoomType.Out;
      public static readonly ZoomType Reset = ZoomType.Reset;
      public static readonly ZoomType Specific = ZoomType.Specific;
   }
   /// <summary>
   /// This class is all of the images for the Side bar for the new Interview style
   /// </summary>
   public class InterviewAssets
   {
      /// <summary>
      /// Main Background for Side bar
      /// </summary>
      public System.Drawing.Image MainBackground { get; set; }

      /// <summary>
      /// This is the image for the off button off the side bar when clicked
      /// </summary>
      public System.Drawing.Image MainOffClicked { get; set; }
      /// <summary>
      /// This is the image for the off button override the side bar when and hovered
      /// </summary>
      public System.Drawing.Image MainOffHover { get; set; }
      /// <summary>
      /// This is the image for the off button str button off the side bar when clicked and off hover
      /// </summary>
      public System.Drawing.Image MainOff { get; set; }
      /// <summary>
      /// This is the image for the on button off the side bar when clicked
      /// </summary>
      public System.Drawing.Image MainOnClicked { get; set; }
      /// <summary>
      /// This is the image for the on button off the side bar when hovered
      /// </summary>
      public System.Drawing.Image MainOnHover { get; set; }
      /// <summary>
      /// This is the image for the main on button off the side bar when clicked and off hover
      /// </summary>
      public System.Drawing.Image MainOn { get; set; }

      /// <summary>
      /// Sub Background for Side bar
      /// </summary>
      public System.Drawing.Image SubBackground { get; set; }

      /// <summary>
      /// This is the image for the sub off button off the side bar when clicked
      /// </summary>
      public System.Drawing.Image SubOffClicked { get; set; }
      /// <summary>
      /// This is the image for the sub off button override the side bar when and hovered
      /// </summary>
      public System.Drawing.Image SubOffHover { get; set; }
      /// <summary>
      /// This is the image for the off button str sub button off the side bar when clicked and off hover
      /// </summary>
      public System.Drawing.Image SubOff { get; set; }
      /// <summary>
      /// This is the image for the sub on button off the side bar when clicked
      /// </summary>
      public System.Drawing.Image SubOnClicked { get; set; }
      /// <summary>
      /// This is the image for the sub on button Off the side bar when hovered
      /// </summary>
      public System.Drawing.Image SubOnHover { get; set; }
      /// <summary>
      /// This is the image for the sub on button off the side bar when clicked and off hover
      /// </summary>
      public System.Drawing.Image SubOn { get; set; }

      /// <summary>
      /// Background image for the bottom panel of the side bar.
      /// </summary>
      public System.Drawing.Image BottomPanelBackground { get; set; }

   }
}
