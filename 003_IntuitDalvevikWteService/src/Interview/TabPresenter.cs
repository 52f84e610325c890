using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// The interview's topics (the tabs and the step-by-step menu) over the outline.
    /// </summary>
    public class TabPresenter
    {
        /// <summary>The topics; none while no outline is registered.</summary>
        public ICollection<OutlineItem> Categories
        {
            get
            {
                IOutline outline = Ioc.TryResolve<IOutline>();
                return outline == null ? new List<OutlineItem>() : outline.Categories;
            }
        }

        public void ActivateTopic(string name, bool main)
        {
            IOutline outline = Ioc.TryResolve<IOutline>();
            if (outline != null)
            {
                outline.ActivateTopic(name, main);
            }
        }
    }
}
