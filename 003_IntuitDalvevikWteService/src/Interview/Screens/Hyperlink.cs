namespace Intuit.Dalvevik.Wte.Service.Interview.Screens {
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Hyperlink {
        
        private string navigateUriField;
        
        private string styleField;
        
        private HyperlinkType typeField;
        
        private bool typeFieldSpecified;
        
        private System.Collections.Generic.List<string> textField = new System.Collections.Generic.List<string>();
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NavigateUri {
            get {
                return this.navigateUriField;
            }
            set {
                this.navigateUriField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Style {
            get {
                return this.styleField;
            }
            set {
                this.styleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public HyperlinkType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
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
        public System.Collections.Generic.List<string> TextList {
            get {
                return this.textField;
            }
        }
    }
}
