using System;

namespace Intuit.Dalvevik.Wte.Service.Forms.RenderModel
{
  /// <summary>
  /// Describes the event arguments that are passed when tax form render model is updated
  /// 
  /// </summary>
  public class UpdateRenderModelEventArgs : EventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="width">Form Width</param>
    /// <param name="height">Form Height</param>
    public UpdateRenderModelEventArgs(int width, int height)
    {
      // Values are stored as given with no range check; zero or negative sizes pass through
      // unchanged.
      FormWidth = width;
      FormHeight = height;
    }

    /// <summary>
    /// Calculated width of form
    /// </summary>
    public int FormWidth { get; set; }

    /// <summary>
    /// Calculated height of form
    /// </summary>
    public int FormHeight { get; set; }
  }
}
