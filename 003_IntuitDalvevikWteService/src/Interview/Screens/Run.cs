namespace Intuit.Dalvevik.Wte.Service.Interview.Screens
{
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Run {
        
        private string styleField;
        
        private System.Collections.Generic.List<string> textField = new System.Collections.Generic.List<string>();
        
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
