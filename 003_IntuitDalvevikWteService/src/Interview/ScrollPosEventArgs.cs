/*
 * Event data that carries three settable integers: X, Y and Bar.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
   public class ScrollPosEventArgs : EventArgs
   {
      public int X { get; set; }
      public int Y { get; set; }
      
  
      public int Bar { get; set; }
   }
}
