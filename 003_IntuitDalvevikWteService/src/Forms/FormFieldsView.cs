using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// A form of the return as the list of its fields, each with its value; a table column gives
    /// one box per row. A changed box pushes its value to the form interaction model when it is
    /// left. It follows the View menu's zoom requests.
    /// </summary>
    public class FormFieldsView : UserControl
    {
        private readonly IFormInteractionModel myModel;
        private readonly TableLayoutPanel myFields = new TableLayoutPanel();
        private readonly Dictionary<FieldKey, TextBox> myBoxes = new Dictionary<FieldKey, TextBox>();
        private readonly Dictionary<TextBox, string> myValues = new Dictionary<TextBox, string>();
        private readonly ToolTip myTips = new ToolTip();
        private readonly float myFontSize;

        private struct FieldKey
        {
            public int Field;
            public int Element;
        }

        public FormFieldsView(IFormInteractionModel model)
        {
            myModel = model;
            myFields.ColumnCount = 2;
            myFields.AutoSize = true;
            AutoScroll = true;
            Controls.Add(myFields);
            myFontSize = Font.Size;
            ZoomLevel = 1;
            ServiceMediator.EventMediator.Subscribe(Zoom.ZoomRequest, OnZoomRequest);
            if (myModel != null)
            {
                myModel.FieldValueChanged += OnFieldValueChanged;
            }
        }

        public string FormAddress { get; private set; }

        /// <summary>The size of the fields and their text (1 is 100 %).</summary>
        public double ZoomLevel { get; private set; }

        /// <summary>Each box's tool tip shows the field's address (form, field, element).</summary>
        public bool ShowAddressToolTips { get; set; }

        /// <summary>The field whose box has the focus, or null.</summary>
        public FieldDescriptor ActiveField
        {
            get { return ActiveControl is TextBox ? (FieldDescriptor)ActiveControl.Tag : null; }
        }

        /// <summary>
        /// Shows the form (its fields are read again when it is another form) and puts the focus
        /// on the field's box.
        /// </summary>
        public void ShowForm(string formAddress, int fieldIndex, int elementIndex)
        {
            if (myModel != null && formAddress != FormAddress)
            {
                FormAddress = formAddress;
                myFields.Controls.Clear();
                myBoxes.Clear();
                myValues.Clear();
                foreach (FieldDescriptor field in myModel.GetFormFields(formAddress))
                {
                    Label name = new Label();
                    name.AutoSize = true;
                    name.Text = field.ElementIndex == 0 ? field.FieldName : field.FieldName + " (" + (field.ElementIndex + 1) + ")";
                    TextBox box = new TextBox();
                    box.Width = (int)(200 * ZoomLevel);
                    box.Tag = field;
                    box.Validated += OnBoxValidated;
                    if (ShowAddressToolTips)
                    {
                        myTips.SetToolTip(box, formAddress + " / " + field.FieldIndex + " / " + field.ElementIndex);
                    }
                    myBoxes[new FieldKey { Field = field.FieldIndex, Element = field.ElementIndex }] = box;
                    myFields.Controls.Add(name);
                    myFields.Controls.Add(box);
                    FormFieldValueEventArgs value = new FormFieldValueEventArgs();
                    value.FormAddress = formAddress;
                    value.FieldIndex = field.FieldIndex;
                    value.ElementIndex = field.ElementIndex;
                    myModel.RequestValueUpdate(value);
                }
            }
            TextBox focus;
            if (myBoxes.TryGetValue(new FieldKey { Field = fieldIndex, Element = elementIndex }, out focus))
            {
                focus.Select();
                if (myModel != null)
                {
                    myModel.SetActiveContext(formAddress, fieldIndex, elementIndex);
                }
            }
        }

        /// <summary>Reads the form's fields again (after rows were added or removed).</summary>
        public void Reload(int fieldIndex, int elementIndex)
        {
            string formAddress = FormAddress;
            FormAddress = null;
            ShowForm(formAddress, fieldIndex, elementIndex);
        }

        /// <summary>The box of a field, or null when the form shown has no such field.</summary>
        public TextBox FieldBox(int fieldIndex, int elementIndex)
        {
            TextBox box;
            return myBoxes.TryGetValue(new FieldKey { Field = fieldIndex, Element = elementIndex }, out box) ? box : null;
        }

        private void OnFieldValueChanged(object sender, FormFieldValueEventArgs e)
        {
            TextBox box;
            if (e.FormAddress == FormAddress && myBoxes.TryGetValue(new FieldKey { Field = e.FieldIndex, Element = e.ElementIndex }, out box))
            {
                box.Text = myValues[box] = e.FieldValue == null ? string.Empty : e.FieldValue.ToString();
                box.ReadOnly = !e.FieldCanBeEdited;
            }
        }

        /// <summary>In and Out go by a tenth (not below a half), Reset back to 100 %, a specific amount is a percentage.</summary>
        private void OnZoomRequest(object sender, EventArgs e)
        {
            ZoomEventArgs zoom = (ZoomEventArgs)e;
            double level = 1;
            switch (zoom.ZoomIndicator)
            {
                case ZoomType.In: level = ZoomLevel + 0.1; break;
                case ZoomType.Out: level = Math.Max(0.5, ZoomLevel - 0.1); break;
                case ZoomType.Specific: level = double.Parse(zoom.SpecificAmount.TrimEnd('%'), CultureInfo.InvariantCulture) / 100; break;
            }
            ZoomLevel = level;
            Font = new Font(Font.FontFamily, (float)(myFontSize * level));
            foreach (TextBox box in myBoxes.Values)
            {
                box.Width = (int)(200 * level);
            }
        }

        private void OnBoxValidated(object sender, System.EventArgs e)
        {
            TextBox box = (TextBox)sender;
            string known;
            if (!myValues.TryGetValue(box, out known) || known != box.Text)
            {
                FieldDescriptor field = (FieldDescriptor)box.Tag;
                myModel.PushFinalValue(FormAddress, field.FieldIndex, field.ElementIndex, box.Text);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                myTips.Dispose();
                ServiceMediator.EventMediator.Unsubscribe(Zoom.ZoomRequest, OnZoomRequest);
                if (myModel != null)
                {
                    myModel.FieldValueChanged -= OnFieldValueChanged;
                }
            }
            base.Dispose(disposing);
        }
    }
}
