using System.Windows.Forms;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Gives the forms views the back end's forms.
    /// </summary>
    public interface IFormsAccessor
    {
        IForms Forms { get; }
    }

    /// <summary>
    /// The back end's forms: the IForms the engine side registers.
    /// </summary>
    public class CoreFormsAccessor : IFormsAccessor
    {
        public IForms Forms
        {
            get { return Ioc.TryResolve<IForms>(); }
        }
    }

    /// <summary>
    /// A WinForms control that shows one form of the return, placed at a field.
    /// </summary>
    public interface IFormsViewControlAccessor
    {
        string FormAddress { get; set; }
        int FieldIndex { get; set; }
        int ElementIndex { get; set; }
        Control Control { get; }
    }

    /// <summary>
    /// The back end's form view: the form's fields with their values, edited through the
    /// engine side's form interaction model.
    /// </summary>
    public class CoreFormsViewControlAccessor : IFormsViewControlAccessor
    {
        private FormFieldsView myView;

        public string FormAddress { get; set; }
        public int FieldIndex { get; set; }
        public int ElementIndex { get; set; }

        /// <summary>
        /// Made on first use; afterwards it follows the address and field set here.
        /// </summary>
        public Control Control
        {
            get
            {
                if (myView == null || myView.IsDisposed)
                {
                    myView = new FormFieldsView(Ioc.TryResolve<IFormInteractionModel>());
                }
                myView.ShowForm(FormAddress, FieldIndex, ElementIndex);
                return myView;
            }
        }
    }
}
