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
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Button
    {
        /// <summary>
        ///Initializes a new instance of the <see cref="Button"/> class.
        /// </summary>
        public Button()
        {
            typeField = ButtonType.Button;
            styleField = ButtonStyle.Large;
        }

        private string idField;

        private string eventField;

        private string sourceField;

        private string defaultField;

        private int imageWidthField;

        private bool imageWidthFieldSpecified;

        private string actionField;

        private int coreControlIdField;

        private bool coreControlIdFieldSpecified;

        private ButtonType typeField;

        private ButtonStyle styleField;

        private System.Collections.Generic.List<string> textField = new System.Collections.Generic.List<string>();

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Event
        {
            get
            {
                return this.eventField;
            }
            set
            {
                this.eventField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Source
        {
            get
            {
                return this.sourceField;
            }
            set
            {
                this.sourceField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Default
        {
            get
            {
                return this.defaultField;
            }
            set
            {
                this.defaultField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ImageWidth
        {
            get
            {
                return this.imageWidthField;
            }
            set
            {
                this.imageWidthField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ImageWidthSpecified
        {
            get
            {
                return this.imageWidthFieldSpecified;
            }
            set
            {
                this.imageWidthFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Action
        {
            get
            {
                return this.actionField;
            }
            set
            {
                this.actionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int CoreControlId
        {
            get
            {
                return this.coreControlIdField;
            }
            set
            {
                this.coreControlIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CoreControlIdSpecified
        {
            get
            {
                return this.coreControlIdFieldSpecified;
            }
            set
            {
                this.coreControlIdFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [DefaultValue(ButtonType.Button)]
        public ButtonType Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [DefaultValue(ButtonStyle.Large)]
        public ButtonStyle Style
        {
            get
            {
                return this.styleField;
            }
            set
            {
                this.styleField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text
        {
            get
            {
                return this.textField == null ? null : this.textField.ToArray();
            }
            set
            {
                this.textField = value == null ? null : new System.Collections.Generic.List<string>(value);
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
    }
}
