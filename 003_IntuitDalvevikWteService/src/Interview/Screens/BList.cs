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
    public class BList
    {
        /// <remarks/>
        [XmlElement("ListItem")]
        public ListItem[] ListItem
        {
            get
            {
                return _listItem == null ? null : _listItem.ToArray();
            }
            set
            {
                _listItem = value == null ? null : new System.Collections.Generic.List<ListItem>(value);
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public System.Collections.Generic.List<ListItem> ListItemList
        {
            get { return _listItem; }
        }
        private System.Collections.Generic.List<ListItem> _listItem = new System.Collections.Generic.List<ListItem>();

        /// <remarks/>
        [XmlAttribute("LineHeight")]
        public int LineHeight
        {
            get { return _lineHeight; }
            set { _lineHeight = value; }
        }
        private int _lineHeight;
        private bool _lineHeightSpecified;
        /// <remarks/>
        [XmlIgnore]
        public bool LineHeightSpecified
        {
            get { return _lineHeightSpecified; }
            set { _lineHeightSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MarkerOffset
        {
            get { return _markerOffset; }
            set { _markerOffset = value; }
        }
        private int _markerOffset;
        private bool _markerOffsetSpecified;
        /// <remarks/>
        [XmlIgnore]
        public bool MarkerOffsetSpecified
        {
            get { return _markerOffsetSpecified; }
            set { _markerOffsetSpecified = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public BListMarkerStyle MarkerStyle
        {
            get { return _markerStyle; }
            set { _markerStyle = value; }
        }
        private BListMarkerStyle _markerStyle;
        private bool _markerStyleSpecified;
        /// <remarks/>
        [XmlIgnore]
        public bool MarkerStyleSpecified
        {
            get { return _markerStyleSpecified; }
            set { _markerStyleSpecified = value; }
        }
    }
}
