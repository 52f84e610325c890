/*
 * Event arguments that carry one container template, held in TemplateToCreate, which stays null
 * until it is assigned.
 */
using System;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    public class AddFormToTaxReturnEventArgs : EventArgs
    {
        private ContainerTemplate myTemplatetoCreate;
        public ContainerTemplate TemplateToCreate
        {
            get { return myTemplatetoCreate; }
            set { myTemplatetoCreate = value; }
        }
    }
}
