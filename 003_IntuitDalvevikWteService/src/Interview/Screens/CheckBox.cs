namespace Intuit.Dalvevik.Wte.Service.Interview.Screens
{
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class CheckBox {
        
        private TextBlock textBlockField;
        
        private bool isTiedToFieldField;
        
        private bool isTiedToFieldFieldSpecified;
        
        private bool hasControlIdField;
        
        private bool hasControlIdFieldSpecified;
        
        private string controlIdField;
        
        private string fieldField;
        
        private int coreControlIdField;
        
        private bool coreControlIdFieldSpecified;
        
        /// <remarks/>
        public TextBlock TextBlock {
            get {
                return this.textBlockField;
            }
            set {
                this.textBlockField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsTiedToField {
            get {
                return this.isTiedToFieldField;
            }
            set {
                this.isTiedToFieldField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsTiedToFieldSpecified {
            get {
                return this.isTiedToFieldFieldSpecified;
            }
            set {
                this.isTiedToFieldFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool HasControlId {
            get {
                return this.hasControlIdField;
            }
            set {
                this.hasControlIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasControlIdSpecified {
            get {
                return this.hasControlIdFieldSpecified;
            }
            set {
                this.hasControlIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ControlId {
            get {
                return this.controlIdField;
            }
            set {
                this.controlIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Field {
            get {
                return this.fieldField;
            }
            set {
                this.fieldField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int CoreControlId {
            get {
                return this.coreControlIdField;
            }
            set {
                this.coreControlIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CoreControlIdSpecified {
            get {
                return this.coreControlIdFieldSpecified;
            }
            set {
                this.coreControlIdFieldSpecified = value;
            }
        }
    }
}
