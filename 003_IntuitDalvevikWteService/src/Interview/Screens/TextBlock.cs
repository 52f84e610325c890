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
    public class TextBlock {
        
        private System.Collections.Generic.List<object> itemsField = new System.Collections.Generic.List<object>();
        
        private string styleField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Hyperlink", typeof(Hyperlink))]
        [System.Xml.Serialization.XmlElementAttribute("Run", typeof(Run))]
        [System.Xml.Serialization.XmlElementAttribute("LineBreak", typeof(LineBreak))]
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
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Style {
            get {
                return this.styleField;
            }
            set {
                this.styleField = value;
            }
        }
    }
}
