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
    public class ListItem {
        private TextBlock textBlockField;
        
        /// <remarks/>
        public TextBlock TextBlock {
            get {
                return this.textBlockField;
            }
            set {
                this.textBlockField = value;
            }
        }
    }
}
