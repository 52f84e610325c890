namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// Group Copy Event args.
  /// </summary>
  public class GroupCopyEventArgs : TaxReturnProjectEventArgs
  {
    /// <summary>
    /// Group Copy Event Args.
    /// </summary>
    /// <param name="taxReturn">Tax return project</param>
    /// <param name="copy">Group copy.</param>
    public GroupCopyEventArgs(TaxReturnProject taxReturn, GroupCopy copy)
      : base(taxReturn)
    {
      // Set after the base constructor has stored the tax return, so both values are assigned
      // before the args object is used.
      this.Copy = copy;
    }


    /// <summary>
    /// Gets and Sets Group Copy.
    /// </summary>
    public GroupCopy Copy { get; set; }
  }
}
