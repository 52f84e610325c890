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
    public class Chart
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("IntvSeries")]
        public ChartIntvSeries[] IntvSeries
        {
            get
            {
                return this.intvSeriesField == null ? null : this.intvSeriesField.ToArray();
            }
            set
            {
                this.intvSeriesField = value == null ? null : new System.Collections.Generic.List<ChartIntvSeries>(value);
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public System.Collections.Generic.List<ChartIntvSeries> IntvSeriesList
        {
            get
            {
                return this.intvSeriesField;
            }
        }

        /// <remarks/>
        public ChartType ChartType {
            get {
                return this.chartTypeField;
            }
            set {
                this.chartTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ColorScheme {
            get {
                return this.colorSchemeField;
            }
            set {
                this.colorSchemeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Aspect {
            get {
                return this.aspectField;
            }
            set {
                this.aspectField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int NumSeries {
            get {
                return this.numSeriesField;
            }
            set {
                this.numSeriesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool HasData {
            get {
                return this.hasDataField;
            }
            set {
                this.hasDataField = value;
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
        private System.Collections.Generic.List<ChartIntvSeries> intvSeriesField = new System.Collections.Generic.List<ChartIntvSeries>();

        private ChartType chartTypeField;

        private string colorSchemeField;

        private int widthField;

        private int aspectField;

        private int numSeriesField;

        private bool hasDataField;

        private int coreControlIdField;

        private bool coreControlIdFieldSpecified;
    }
}
