namespace Intuit.Dalvevik.Wte.Service.Interview.Screens {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Cell {
        
        private System.Collections.Generic.List<object> itemsField = new System.Collections.Generic.List<object>();
        
        private System.Collections.Generic.List<string> textField = new System.Collections.Generic.List<string>();
        
        private int rowField;
        
        private int colField;
        
        private int spanField;
        
        private string widthField;
        
        private CellHAlign hAlignField;
        
        private CellVAlign vAlignField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExternalContent", typeof(ExternalContent))]
        [System.Xml.Serialization.XmlElementAttribute("TogglePanel", typeof(TogglePanel))]
        [System.Xml.Serialization.XmlElementAttribute("TextBox", typeof(TextBox))]
        [System.Xml.Serialization.XmlElementAttribute("Image", typeof(Image))]
        [System.Xml.Serialization.XmlElementAttribute("BList", typeof(BList))]
        [System.Xml.Serialization.XmlElementAttribute("Button", typeof(Button))]
        [System.Xml.Serialization.XmlElementAttribute("Chart", typeof(Chart))]
        [System.Xml.Serialization.XmlElementAttribute("CheckBox", typeof(CheckBox))]
        [System.Xml.Serialization.XmlElementAttribute("DynamicLookupTable", typeof(DynamicLookupTable))]
        [System.Xml.Serialization.XmlElementAttribute("FIListControl", typeof(FIListControl))]
        [System.Xml.Serialization.XmlElementAttribute("Grid", typeof(Grid))]
        [System.Xml.Serialization.XmlElementAttribute("If", typeof(If))]
        [System.Xml.Serialization.XmlElementAttribute("MultiColumnUI", typeof(MultiColumnUI))]
        [System.Xml.Serialization.XmlElementAttribute("TextBlock", typeof(TextBlock))]
        [System.Xml.Serialization.XmlElementAttribute("Legend", typeof(Legend))]
        [System.Xml.Serialization.XmlElementAttribute("ListBox", typeof(ListBox))]
        [System.Xml.Serialization.XmlElementAttribute("MoreInfo", typeof(MoreInfo))]
        [System.Xml.Serialization.XmlElementAttribute("LandingTable", typeof(LandingTable))]
        [System.Xml.Serialization.XmlElementAttribute("Popup", typeof(Popup))]
        [System.Xml.Serialization.XmlElementAttribute("RadioButton", typeof(RadioButton))]
        [System.Xml.Serialization.XmlElementAttribute("RadioGroup", typeof(RadioGroup))]
        [System.Xml.Serialization.XmlElementAttribute("Spacer", typeof(Spacer))]
        public object[] Items {
            get {
                return this.itemsField == null ? null : this.itemsField.ToArray();
            }
            set {
                this.itemsField = value == null ? null : new System.Collections.Generic.List<object>( value );
            }
        }
        
        /// <remarks/>
        [XmlIgnore]
        public System.Collections.Generic.List<object> ItemsList {
            get {
                return this.itemsField;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get {
                return this.textField == null ? null : this.textField.ToArray();
            }
            set {
                this.textField = value == null ? null : new System.Collections.Generic.List<string>( value );
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public System.Collections.Generic.List<string> TextList
        {
            get
            {
                return this.textField;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Row {
            get {
                return this.rowField;
            }
            set {
                this.rowField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Col {
            get {
                return this.colField;
            }
            set {
                this.colField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Span {
            get {
                return this.spanField;
            }
            set {
                this.spanField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public CellHAlign HAlign {
            get {
                return this.hAlignField;
            }
            set {
                this.hAlignField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public CellVAlign VAlign {
            get {
                return this.vAlignField;
            }
            set {
                this.vAlignField = value;
            }
        }
    }
}
