namespace Intuit.Dalvevik.Wte.Service.Interview.Screens {
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Serialization;

    // The schema classes of the interview screen xsd that Screen and Cell name. Shapes follow the
    // enums of the same xsd output (ScreenEnums.cs): If/Else choices, Grid of Cells, EngineButtons,
    // LandingTable, MultiColumnUI, RadioGroup and TextBox attributes. The engine's control id
    // (CoreControlId, as on Button and CheckBox) is on every control the interview reads or sets;
    // an institution list holds its institutions, external content names its control.

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class FormContext {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class If {
        private List<object> itemsField = new List<object>();

        private List<ItemsChoiceType1> itemsElementNameField = new List<ItemsChoiceType1>();

        /// <remarks/>
        [XmlElement("Button", typeof(Button))]
        [XmlElement("Cell", typeof(Cell))]
        [XmlElement("Else", typeof(Else))]
        [XmlElement("EngineButtons", typeof(EngineButtons))]
        [XmlElement("Grid", typeof(Grid))]
        [XmlElement("Subtitle", typeof(string))]
        [XmlElement("TextBlock", typeof(TextBlock))]
        [XmlElement("Title", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items {
            get { return this.itemsField == null ? null : this.itemsField.ToArray(); }
            set { this.itemsField = value == null ? null : new List<object>(value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public List<object> ItemsList {
            get { return this.itemsField; }
        }

        /// <remarks/>
        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType1[] ItemsElementName {
            get { return this.itemsElementNameField == null ? null : this.itemsElementNameField.ToArray(); }
            set { this.itemsElementNameField = value == null ? null : new List<ItemsChoiceType1>(value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public List<ItemsChoiceType1> ItemsElementNameList {
            get { return this.itemsElementNameField; }
        }

        /// <remarks/>
        [XmlAttribute()]
        public string Condition { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class Else {
        private List<object> itemsField = new List<object>();

        private List<ItemsChoiceType> itemsElementNameField = new List<ItemsChoiceType>();

        /// <remarks/>
        [XmlElement("Button", typeof(Button))]
        [XmlElement("Cell", typeof(Cell))]
        [XmlElement("EngineButtons", typeof(EngineButtons))]
        [XmlElement("Grid", typeof(Grid))]
        [XmlElement("If", typeof(If))]
        [XmlElement("Subtitle", typeof(string))]
        [XmlElement("TextBlock", typeof(TextBlock))]
        [XmlElement("Title", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items {
            get { return this.itemsField == null ? null : this.itemsField.ToArray(); }
            set { this.itemsField = value == null ? null : new List<object>(value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public List<object> ItemsList {
            get { return this.itemsField; }
        }

        /// <remarks/>
        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType[] ItemsElementName {
            get { return this.itemsElementNameField == null ? null : this.itemsElementNameField.ToArray(); }
            set { this.itemsElementNameField = value == null ? null : new List<ItemsChoiceType>(value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public List<ItemsChoiceType> ItemsElementNameList {
            get { return this.itemsElementNameField; }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class Grid {
        private List<Cell> cellField = new List<Cell>();

        /// <remarks/>
        [XmlElement("Cell")]
        public Cell[] Cell {
            get { return this.cellField == null ? null : this.cellField.ToArray(); }
            set { this.cellField = value == null ? null : new List<Cell>(value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public List<Cell> CellList {
            get { return this.cellField; }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class EngineButtons {
        private List<EngineButton> engineButtonField = new List<EngineButton>();

        /// <remarks/>
        [XmlElement("EngineButton")]
        public EngineButton[] EngineButton {
            get { return this.engineButtonField == null ? null : this.engineButtonField.ToArray(); }
            set { this.engineButtonField = value == null ? null : new List<EngineButton>(value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public List<EngineButton> EngineButtonList {
            get { return this.engineButtonField; }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class EngineButton {
        /// <remarks/>
        [XmlAttribute()]
        public EngineButtonType Type { get; set; }

        /// <remarks/>
        [XmlAttribute()]
        public EngineButtonHAlign HAlign { get; set; }

        /// <remarks/>
        [XmlText()]
        public string[] Text { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class TextBox {
        /// <remarks/>
        [XmlAttribute()]
        public TextBoxType Type { get; set; }

        /// <remarks/>
        [XmlIgnore]
        public bool TypeSpecified { get; set; }

        /// <remarks/>
        [XmlAttribute()]
        public int CoreControlId { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class LandingTable {
        /// <remarks/>
        [XmlAttribute()]
        public LandingTableStyle Style { get; set; }

        /// <remarks/>
        [XmlAttribute()]
        [DefaultValue(LandingTableExpandable.Default)]
        public LandingTableExpandable Expandable { get; set; } = LandingTableExpandable.Default;

        /// <remarks/>
        [XmlAttribute()]
        [DefaultValue(LandingTableVisitAll.Default)]
        public LandingTableVisitAll VisitAll { get; set; } = LandingTableVisitAll.Default;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class MultiColumnUI {
        /// <remarks/>
        [XmlAttribute()]
        public MultiColumnUIHeaderType HeaderType { get; set; }

        /// <remarks/>
        [XmlAttribute()]
        public MultiColumnUIRowGraphicType RowGraphicType { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class RadioGroup {
        private List<RadioButton> radioButtonField = new List<RadioButton>();

        /// <remarks/>
        [XmlElement("RadioButton")]
        public RadioButton[] RadioButton {
            get { return this.radioButtonField == null ? null : this.radioButtonField.ToArray(); }
            set { this.radioButtonField = value == null ? null : new List<RadioButton>(value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public List<RadioButton> RadioButtonList {
            get { return this.radioButtonField; }
        }

        /// <remarks/>
        [XmlAttribute()]
        public RadioGroupOrientation Orientation { get; set; }

        /// <remarks/>
        [XmlAttribute()]
        public int CoreControlId { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class RadioButton {
        /// <remarks/>
        public TextBlock TextBlock { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ListBox {
        /// <remarks/>
        [XmlElement("ListItem")]
        public ListItem[] ListItem { get; set; }

        /// <remarks/>
        [XmlAttribute()]
        public int CoreControlId { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ExternalContent {
        /// <remarks/>
        [XmlAttribute()]
        public string Assembly { get; set; }

        /// <remarks/>
        [XmlAttribute()]
        public string ControlName { get; set; }

        /// <remarks/>
        [XmlAttribute()]
        public string SystemName { get; set; }

        /// <remarks/>
        [XmlAttribute()]
        public string FileName { get; set; }

        /// <remarks/>
        [XmlText()]
        public string Content { get; set; }

        /// <remarks/>
        [XmlAttribute()]
        public int CoreControlId { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class TogglePanel {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class Image {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class DynamicLookupTable {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class FIListControl {
        /// <remarks/>
        [XmlElement("Institution")]
        public FIListControlInstitution[] Institution { get; set; }

        /// <remarks/>
        [XmlAttribute()]
        public int CoreControlId { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class FIListControlInstitution {
        /// <remarks/>
        [XmlAttribute()]
        public string Id { get; set; }

        /// <remarks/>
        [XmlText()]
        public string Value { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class Legend {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class MoreInfo {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class Popup {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class Spacer {
    }
}
