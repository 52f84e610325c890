using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
  /// <summary>
  /// Class IdentityPhone contains information about all the identity
  /// phone involved in the installation.
  /// </summary>  
  public class PhoneInfo
  {
    #region Fields

    /// <summary>
    /// All fields start as empty strings, so getters return empty rather than null unless a caller
    /// sets null.
    /// </summary>
    private string myPhoneNumber = string.Empty;
    // In the CD it is the Upgrade Help phone.
    private string myProductDesc = string.Empty;
    /// <summary>
    /// Serial number is held as plain text, so leading zeros or separators are kept as received.
    /// </summary>
    private string mySerialNumber = string.Empty;
    /// <summary>
    /// Price is kept as a display string; no numeric parsing or currency check is done here.
    /// </summary>
    private string myPrice = string.Empty;
    /// <summary>
    /// Hours is free text and is not checked for format.
    /// </summary>
    private string myHours = string.Empty;

    #endregion Fields

    #region Properties

    /// <summary>
    /// The public accessor for the phone string.
    /// </summary>
    /// <value> The phone number.</value>
    /// <returns>The phone number held in the identity phone object.</returns>
    public string PhoneNumber
    {
      get
      {
        return myPhoneNumber;
      }
      set
      {
        myPhoneNumber = value;
      }
    }

    /// <summary>
    /// Getter for product description.
    /// </summary>
    /// <value>The product description.</value>
    /// <returns>The product description.</returns>
    public string ProductDescription
    {
      get
      {
        return myProductDesc;
      }
      set
      {
        myProductDesc = value;
      }
    }

    /// <summary>
    /// Getter for serial number.
    /// </summary>
    /// <value>The serial number.</value>
    /// <returns>The serial number.</returns>
    public string SerialNumber
    {
      get
      {
        return mySerialNumber;
      }
      set
      {
        mySerialNumber = value;
      }
    }

    /// <summary>
    /// the public accessor for the price string.
    /// </summary>
    /// <value>The price.</value>
    /// <returns>The price held in the identity phone object.</returns>
    public string Price
    {
      get
      {
        return myPrice;
      }
      set
      {
        myPrice = value;
      }
    }

    /// <summary>
    /// the public accessor for the hours string.
    /// </summary>
    /// <value>The hours.</value>
    /// <returns>The hours.</returns>
    public string Hours
    {
      get
      {
        return myHours;
      }
      set
      {
        myHours = value;
      }
    }

    #endregion Properties
  }
}
