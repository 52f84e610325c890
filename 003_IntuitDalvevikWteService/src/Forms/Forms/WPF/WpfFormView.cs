/*
 * Shows one form of the return and routes commands to it. The constructor builds a bottom bar
 * whose button clicks become Request events. It then shows either a canvas of the render model's
 * primitives, refreshed on each RenderModelUpdated, or the hosted WinForms field view. Edit and
 * Forms menu commands arrive by key through CanExecute and Execute. These look up the focused
 * field in the field view and then act on its text box, call the interaction model, or raise a
 * Request event for the owner to handle. Dispose unhooks the render model and releases it and the
 * field view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Service.Forms.RenderModel;
using Intuit.Dalvevik.Wte.Service.Help;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    /// <summary>
    /// A form of the return in forms mode: the engine's picture of the form when a render model is
    /// given, else the form's fields (the WinForms field view, hosted) edited through the
    /// interaction model; below it the form's commands. The edit menu's commands reach it as a
    /// command target.
    /// </summary>
    public class WpfFormView : UserControl, ICommandTarget, IDisposable
    {
        /// <summary>
        /// Full command keys carry this prefix, and it is stripped before matching, so
        /// "Intuit.Dalvevik.Map.Mediator.Commands.EditCopy" and "EditCopy" select the same case.
        /// </summary>
        private const string Commands = "Intuit.Dalvevik.Map.Mediator.Commands.";
        private readonly string myFormAddress;
        private readonly IFormRenderModel myRenderModel;
        private readonly IFormInteractionModel myInteractionModel;
        private readonly FormFieldsView myFields;
        /// <summary>
        /// Holds the render model's primitives; it is shown only when a render model is given.
        /// </summary>
        private readonly Canvas myPicture = new Canvas();
        private readonly StackPanel myBottomBar = new StackPanel { Orientation = Orientation.Horizontal };

        public event EventHandler<FormsDisplayEventArgs> RequestDisplayForm;
        public event EventHandler<ItemizationDisplayEventArgs> RequestDisplayItemization;
        public event EventHandler<FormsDisplayEventArgs> RequestNextFormError;
        public event EventHandler<DisplayHelpEventArgs> RequestDisplayHelp;
        public event EventHandler<FormsDisplayEventArgs> RequestCloseForm;
        public event EventHandler<FormsDisplayEventArgs> RequestRemoveForm;
        public event EventHandler<EventArgs> RequestPrintForm;
        public event EventHandler<FormsDisplayEventArgs> RequestLinkForm;

        /// <summary>A null interaction model means the one the engine side registers.</summary>
        public WpfFormView(string formAddress, int fieldIndex, int elementIndex, IFormRenderModel renderModel, IFormInteractionModel interactionModel, string displayName)
        {
            myFormAddress = formAddress;
            myRenderModel = renderModel;
            // The field view is built on this model even when the render model supplies the
            // picture, because CanExecute, Execute and Place always read the active field from it.
            myInteractionModel = interactionModel ?? Ioc.TryResolve<IFormInteractionModel>();
            DisplayName = displayName;
            myFields = new FormFieldsView(myInteractionModel);

            // Each button's action builds its event arguments at click time, so Place reports the
            // field that has the focus then, not the one at construction.
            myBottomBar.Children.Add(Command("Next error", () => Raise(RequestNextFormError, Place())));
            myBottomBar.Children.Add(Command("Print", () => Raise(RequestPrintForm, EventArgs.Empty)));
            myBottomBar.Children.Add(Command("Help", () => Raise(RequestDisplayHelp, new DisplayHelpEventArgs { Type = HelpType.TaxHelpType, ScreenId = myFormAddress })));
            myBottomBar.Children.Add(Command("Remove form", () => Raise(RequestRemoveForm, Place())));
            myBottomBar.Children.Add(Command("Close", () => Raise(RequestCloseForm, Place())));
            DockPanel.SetDock(myBottomBar, Dock.Bottom);
            DockPanel panel = new DockPanel();
            panel.Children.Add(myBottomBar);
            if (myRenderModel != null)
            {
                // Subscribing before UpdateRenderModel means that an update raised by that call
                // already reaches OnRenderModelUpdated and fills the canvas.
                myRenderModel.RenderModelUpdated += OnRenderModelUpdated;
                panel.Children.Add(new ScrollViewer { Content = myPicture, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto });
                myRenderModel.UpdateRenderModel();
            }
            else
            {
                panel.Children.Add(new WindowsFormsHost { Child = myFields });
            }
            Content = panel;
            // This runs in both modes, because the field view exists even when the canvas is the
            // one shown.
            SetActiveFieldElementFocus(fieldIndex, elementIndex);
        }

        public string DisplayName { get; private set; }

        public string FormAddress
        {
            get { return myFormAddress; }
        }

        public bool ShowAddressToolTips
        {
            get { return myFields.ShowAddressToolTips; }
            set { myFields.ShowAddressToolTips = value; }
        }

        public bool ShowBottomBar
        {
            get { return myBottomBar.Visibility == Visibility.Visible; }
            // Collapsed, unlike Hidden, gives the bar's height back to the form area of the
            // DockPanel.
            set { myBottomBar.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public void SetActiveFieldElementFocus(int fieldIndex, int elementIndex)
        {
            myFields.ShowForm(myFormAddress, fieldIndex, elementIndex);
        }

        public bool CanExecute(string messageKey)
        {
            return CanExecute(messageKey, EventArgs.Empty);
        }

        public bool Execute(string messageKey)
        {
            return Execute(messageKey, EventArgs.Empty);
        }

        /// <summary>
        /// The edit commands act on the field that has the focus: clipboard and undo on its box,
        /// table rows on its row of the form's table, supporting details, override and estimate
        /// on the field. So do the Forms menu's: the next error after it, its quick zoom, its link
        /// and Guide Me to its interview step.
        /// </summary>
        public bool CanExecute(string messageKey, EventArgs args)
        {
            // With no focused field or no interaction model, every key is refused, and Execute
            // then does nothing and returns false.
            FieldDescriptor field = myFields.ActiveField;
            if (field == null || myInteractionModel == null)
            {
                return false;
            }
            FieldCopyContextAttributes attributes = myInteractionModel.GetEditFieldAttributes(myFormAddress, field.FieldIndex, field.ElementIndex);
            FormsDisplayFieldContext context = myInteractionModel.GetFieldContext(myFormAddress, field.FieldIndex, field.ElementIndex);
            // The args parameter is not consulted; only the key decides the answer.
            switch (messageKey.Replace(Commands, string.Empty))
            {
                case "EditCopy":
                case "EditCut":
                case "EditPaste":
                case "EditUndo":
                case "CalculatorPaste":
                case "EditItemize":
                case "EditOverride":
                case "EditEstimate":
                case "FormsNextError":
                    return true;
                case "FormsQuickZoom": return context.QuickZoomLink != null;
                case "FormsLink": return !string.IsNullOrEmpty(context.DynamicLinkFormTemplateAddress);
                case "EasyStepGuideMe":
                    // CanExecute has a side effect here. It makes the focused field the model's
                    // active context, and both CanExecuteGuideMe and the later ExecuteGuideMe in
                    // Execute rely on that, since Execute runs this check first.
                    myInteractionModel.SetActiveContext(myFormAddress, field.FieldIndex, field.ElementIndex);
                    return myInteractionModel.CanExecuteGuideMe();
                case "EditInsertTableRow": return myInteractionModel.CanInsertTableRow(myFormAddress, 0, field.ElementIndex);
                case "EditDeleteTableRow": return myInteractionModel.CanDeleteTableRow(myFormAddress, 0, field.ElementIndex);
                case "EditSortTable": return myInteractionModel.CanSortTable(myFormAddress, 0);
                // These two keys only report the field's override and estimate flags; Execute has
                // no case for them and just returns true.
                case "EditIsCancelOverride": return attributes.IsOverriden;
                case "EditIsUnmarkEstimated": return attributes.IsApproximated;
                // Unknown keys, including keys with any other prefix, are refused.
                default: return false;
            }
        }

        public bool Execute(string messageKey, EventArgs args)
        {
            // Passing this check guarantees a focused field and an interaction model for
            // everything below.
            if (!CanExecute(messageKey, args))
            {
                return false;
            }
            FieldDescriptor field = myFields.ActiveField;
            // The box is looked up for every key, though only the clipboard and undo cases use it.
            System.Windows.Forms.TextBox box = myFields.FieldBox(field.FieldIndex, field.ElementIndex);
            FieldCopyContextAttributes attributes = myInteractionModel.GetEditFieldAttributes(myFormAddress, field.FieldIndex, field.ElementIndex);
            FormsDisplayFieldContext context = myInteractionModel.GetFieldContext(myFormAddress, field.FieldIndex, field.ElementIndex);
            switch (messageKey.Replace(Commands, string.Empty))
            {
                case "FormsNextError": Raise(RequestNextFormError, Place()); break;
                case "FormsQuickZoom": Raise(RequestDisplayForm, context.QuickZoomLink); break;
                case "FormsLink":
                    FormsDisplayEventArgs link = Place();
                    link.DynamicLinkFormTemplateAddress = context.DynamicLinkFormTemplateAddress;
                    Raise(RequestLinkForm, link);
                    break;
                case "EasyStepGuideMe": myInteractionModel.ExecuteGuideMe(); break;
                case "EditCopy": box.Copy(); break;
                case "EditCut": box.Cut(); break;
                case "EditUndo": box.Undo(); break;
                case "EditPaste":
                case "CalculatorPaste":
                    box.Paste();
                    // Paste changes only the WinForms box, so its whole text is then pushed to the
                    // model as the field's final value. Copy, Cut and Undo push nothing.
                    myInteractionModel.PushFinalValue(myFormAddress, field.FieldIndex, field.ElementIndex, box.Text);
                    break;
                case "EditItemize":
                    Raise(RequestDisplayItemization, new ItemizationDisplayEventArgs { FormAddress = myFormAddress, FieldIndex = field.FieldIndex, ElementIndex = field.ElementIndex });
                    break;
                // After a table change, the field view reloads at the same field and element so
                // that the rows shown match the model.
                case "EditInsertTableRow": myInteractionModel.InsertTableRow(myFormAddress, 0, field.ElementIndex); Reload(field); break;
                case "EditDeleteTableRow": myInteractionModel.DeleteTableRow(myFormAddress, 0, field.ElementIndex); Reload(field); break;
                case "EditSortTable": myInteractionModel.SortTable(myFormAddress, 0); Reload(field); break;
                case "EditOverride":
                    // Override and estimate act as toggles: the attributes read above are flipped
                    // and written back. For example, IsOverriden false becomes true, then false
                    // again on the next call.
                    attributes.IsOverriden = !attributes.IsOverriden;
                    myInteractionModel.SetEditFieldAttributes(attributes, myFormAddress, field.FieldIndex, field.ElementIndex);
                    break;
                case "EditEstimate":
                    attributes.IsApproximated = !attributes.IsApproximated;
                    myInteractionModel.SetEditFieldAttributes(attributes, myFormAddress, field.FieldIndex, field.ElementIndex);
                    break;
            }
            // Returns true for every key that passes CanExecute; keys with no case here do nothing
            // more.
            return true;
        }

        public void Dispose()
        {
            if (myRenderModel != null)
            {
                // Unhooking first keeps an update from reaching myPicture while or after the
                // resources are released.
                myRenderModel.RenderModelUpdated -= OnRenderModelUpdated;
                myRenderModel.DisposeResources();
            }
            myFields.Dispose();
        }

        private void Reload(FieldDescriptor field)
        {
            myFields.Reload(field.FieldIndex, field.ElementIndex);
        }

        private void OnRenderModelUpdated(object sender, UpdateRenderModelEventArgs e)
        {
            // The canvas is rebuilt from scratch on every update, so any primitive the model no
            // longer lists disappears.
            myPicture.Children.Clear();
            foreach (UIElement primitive in myRenderModel.Primitives)
            {
                myPicture.Children.Add(primitive);
            }
            // A Canvas does not size itself to its children, so the form size from the event is
            // what lets the ScrollViewer scroll across the whole form.
            myPicture.Width = e.FormWidth;
            myPicture.Height = e.FormHeight;
        }

        private FormsDisplayEventArgs Place()
        {
            // Without a focused field, the place falls back to field 0, element 0.
            FieldDescriptor field = myFields.ActiveField;
            return new FormsDisplayEventArgs
            {
                FormCopyAddress = myFormAddress,
                FieldIndex = field == null ? 0 : field.FieldIndex,
                ElementIndex = field == null ? 0 : field.ElementIndex,
                DisplayName = DisplayName
            };
        }

        private static Button Command(string text, Action action)
        {
            Button button = new Button { Content = text, Margin = new Thickness(4) };
            // The action runs on each click; building the button raises nothing.
            button.Click += delegate { action(); };
            return button;
        }

        private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            // The handler is the event's delegate as the caller read it, so null means no
            // subscribers and nothing happens.
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
