using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Decides which group templates a template list offers.
    /// </summary>
    public interface IGroupTemplateFilter
    {
        bool Accepts(GroupTemplate template);
    }

    /// <summary>
    /// Templates of the given agencies.
    /// </summary>
    public class AgencyScopeGroupTemplateFilter : IGroupTemplateFilter
    {
        private readonly GroupTemplate.AgencyScopeType myScope;

        public AgencyScopeGroupTemplateFilter(GroupTemplate.AgencyScopeType scope)
        {
            myScope = scope;
        }

        public bool Accepts(GroupTemplate template)
        {
            return (template.AgencyScope & myScope) != 0;
        }
    }

    /// <summary>
    /// The template with the given id; an empty id accepts every template.
    /// </summary>
    public class SpecificGroupTemplateFilter : IGroupTemplateFilter
    {
        private readonly string myTemplateId;

        public SpecificGroupTemplateFilter(string templateId)
        {
            myTemplateId = templateId;
        }

        public bool Accepts(GroupTemplate template)
        {
            return string.IsNullOrEmpty(myTemplateId) || string.Equals(template.Id, myTemplateId, StringComparison.OrdinalIgnoreCase);
        }
    }
}
