using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// The group copies (state and city returns) of a return that can be removed from it: every
    /// group copy but the return's first one.
    /// </summary>
    public class GroupCopyPresenter
    {
        private readonly TaxReturnProject myTaxReturn;

        public GroupCopyPresenter(TaxReturnProject taxReturn)
        {
            myTaxReturn = taxReturn;
        }

        public IList<GroupCopy> RemovableCopies
        {
            get { return TaxDataModelService.Instance.EnumerateGroupCopies(new EnumerateGroupCopiesContext(myTaxReturn)).Skip(1).ToList(); }
        }

        /// <summary>
        /// The agencies of the removable copies together; None when there is none.
        /// </summary>
        public GroupTemplate.AgencyScopeType CopyAgencyScope
        {
            get
            {
                GroupTemplate.AgencyScopeType scope = GroupTemplate.AgencyScopeType.None;
                foreach (GroupCopy copy in RemovableCopies)
                {
                    scope |= copy.Template.AgencyScope;
                }
                return scope;
            }
        }

        public void Remove(GroupCopy copy)
        {
            RemoveGroupCopyContext context = new RemoveGroupCopyContext(myTaxReturn);
            context.GroupCopyAddress = copy.Address;
            TaxDataModelService.Instance.RemoveGroupCopy(context);
        }
    }
}
