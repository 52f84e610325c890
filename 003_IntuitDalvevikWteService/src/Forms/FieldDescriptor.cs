using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
  /// <summary>
  /// Descriptor for describing a field in terms of its parent form and its index 
  /// and also for describing the string representation of the sub elements in the field
  /// </summary>
  public class FieldDescriptor
  {
    /// <summary>
    /// The form address that contains the field
    /// </summary>
    public string FormAddress { get; set; }

    /// <summary>
    /// The index of the field in the render model
    /// </summary>
    public int FieldIndex { get; set; }

    /// <summary>
    /// element index
    /// </summary>
    public int ElementIndex { get; set; }

    /// <summary>
    /// Name of the field
    /// </summary>
    public string FieldName { get; set; }
  }
}
