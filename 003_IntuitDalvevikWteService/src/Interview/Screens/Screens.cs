using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Interview.Screens
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Screen {
        
        private FormContext formContextField;
        
        private If ifField;
        
        private string titleField;
        
        private If if1Field;
        
        private string subtitleField;
        
        private Grid gridField;
        
        private If if2Field;
        
        private EngineButtons engineButtonsField;
        
        private ScreenFormDisplayState formDisplayStateField;
        
        private bool suppressHistoryField;
        
        private ScreenUIType uITypeField;
        
        private string idField;
        
        private ScreenPageSize pageSizeField;
        
        private bool hasGenericButtonField;
        
        private string assemblyField;
        
        private string controlHostField;
        
        private string controlPropertiesField;
        
        private bool hasTitleGraphicField;
        
        private bool hasTitleGraphicFieldSpecified;
        
        private string titleGraphicField;
        
        public Screen() {
            this.formDisplayStateField = ScreenFormDisplayState.Unspecified;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public FormContext FormContext {
            get {
                return this.formContextField;
            }
            set {
                this.formContextField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public If If {
            get {
                return this.ifField;
            }
            set {
                this.ifField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("If", Order=3)]
        public If If1 {
            get {
                return this.if1Field;
            }
            set {
                this.if1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Subtitle {
            get {
                return this.subtitleField;
            }
            set {
                this.subtitleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public Grid Grid {
            get {
                return this.gridField;
            }
            set {
                this.gridField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("If", Order=6)]
        public If If2 {
            get {
                return this.if2Field;
            }
            set {
                this.if2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public EngineButtons EngineButtons {
            get {
                return this.engineButtonsField;
            }
            set {
                this.engineButtonsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ScreenFormDisplayState.Unspecified)]
        public ScreenFormDisplayState FormDisplayState {
            get {
                return this.formDisplayStateField;
            }
            set {
                this.formDisplayStateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SuppressHistory {
            get {
                return this.suppressHistoryField;
            }
            set {
                this.suppressHistoryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ScreenUIType UIType {
            get {
                return this.uITypeField;
            }
            set {
                this.uITypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ScreenPageSize PageSize {
            get {
                return this.pageSizeField;
            }
            set {
                this.pageSizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool HasGenericButton {
            get {
                return this.hasGenericButtonField;
            }
            set {
                this.hasGenericButtonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Assembly {
            get {
                return this.assemblyField;
            }
            set {
                this.assemblyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ControlHost {
            get {
                return this.controlHostField;
            }
            set {
                this.controlHostField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ControlProperties {
            get {
                return this.controlPropertiesField;
            }
            set {
                this.controlPropertiesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool HasTitleGraphic {
            get {
                return this.hasTitleGraphicField;
            }
            set {
                this.hasTitleGraphicField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasTitleGraphicSpecified {
            get {
                return this.hasTitleGraphicFieldSpecified;
            }
            set {
                this.hasTitleGraphicFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TitleGraphic {
            get {
                return this.titleGraphicField;
            }
            set {
                this.titleGraphicField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Screens {
        
        private List<Screen> screenField = new List<Screen>();
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Screen")]
        public Screen[] Screen {
            get {
                return ((this.screenField != null) ? this.screenField.ToArray() : null);
            }
            set {
                this.screenField = ((value == null) ? null : new List<Screen>(value));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public List<Screen> ScreenList {
            get {
                return this.screenField;
            }
        }
    }
}
