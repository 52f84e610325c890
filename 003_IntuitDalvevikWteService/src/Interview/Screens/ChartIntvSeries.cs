namespace Intuit.Dalvevik.Wte.Service.Interview.Screens {
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ChartIntvSeries {
        
        private System.Collections.Generic.List<SeriesData> seriesDataField = new System.Collections.Generic.List<SeriesData>();
        
        private string descriptionField;
        
        private int numSeriesField;
        
        private bool numSeriesFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SeriesData")]
        public SeriesData[] SeriesData {
            get {
                return this.seriesDataField == null ? null : this.seriesDataField.ToArray();
            }
            set {
                this.seriesDataField = value == null ? null : new System.Collections.Generic.List<SeriesData>( value );
            }
        }
        
        /// <remarks/>
        [XmlIgnore]
        public System.Collections.Generic.List<SeriesData> SeriesDataList {
            get {
                return this.seriesDataField;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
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
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumSeriesSpecified {
            get {
                return this.numSeriesFieldSpecified;
            }
            set {
                this.numSeriesFieldSpecified = value;
            }
        }
    }
}
