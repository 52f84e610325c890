namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    ///  The RemoveGroupCopyContext is used to remove a group copy in the context of a tax return project.
    /// </summary>
    public class RemoveGroupCopyContext : TaxReturnProjectContext
    {
        #region constructors
        public RemoveGroupCopyContext(TaxReturnProject taxReturn) : base(taxReturn)
        {
        }
        #endregion

        #region public properties
        private string myGroupCopyAddress = string.Empty;
        public string GroupCopyAddress
        {
            get { return myGroupCopyAddress; }
            set { myGroupCopyAddress = value; }
        }
        #endregion
    }

    /// <summary>
    ///  The RemoveContainerCopyContext is used to remove a container copy in the context of a tax return project.
    /// </summary>
    public class RemoveContainerCopyContext : TaxReturnProjectContext
    {
        #region constructors
        public RemoveContainerCopyContext(TaxReturnProject taxReturn) : base(taxReturn)
        {
        }
        #endregion

        #region public properties
        private string myContainerFormAddress = string.Empty;
        public string ContainerFormAddress
        {
            get { return myContainerFormAddress; }
            set { myContainerFormAddress = value; }
        }
        #endregion
    }
}
