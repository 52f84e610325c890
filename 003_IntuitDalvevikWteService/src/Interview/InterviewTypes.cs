using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(Namespace = "intuit:tax:bookmarks")]
    public enum BookmarkTypeElement
    {
        interview = 0,
        easystep = 1,
        unknown = 2
    }

    /// <summary>
    /// The modes in which EasyStep can be started.
    /// </summary>
    public enum EasyStepMode
    {
        Normal = 0,
        Amend = 1,
        Extend = 2,
        EasyStep = 3,
        FullReturn = 4
    }

    /// <summary>
    /// Result codes passed back to EasyStep.
    /// </summary>
    public enum EasyStepResultCodeType
    {
        None = 0,
        Unknown = 1001,
        True = 1002,
        False = 1003,
        Back = 1004,
        Done = 1005,
        Enter = 1006,
        Button1 = 1007,
        Button2 = 1008,
        Button3 = 1009,
        Button4 = 1010,
        Button8 = 1014,
        Button9 = 1015,
        Button10 = 1016,
        Button15 = 1021,
        McuiDeleteButton = 2001,
        HomePage = 2002
    }

    /// <summary>
    /// Provides the items of the debug menu.
    /// </summary>
    public interface IDebugMenu
    {
        ICollection<string> DebugMenuItemList { get; }
        void GotoDebugMenuItem(int index);
    }

    /// <summary>
    /// Passes results to EasyStep.
    /// </summary>
    public interface IEasyStepResults
    {
        void SetEasyStepResult(EasyStepResultCodeType resultCode);
    }

    /// <summary>
    /// Provides controls whose content comes from an external system.
    /// </summary>
    public interface IExternalContent
    {
        /// <summary>
        /// Returns a UserControl for the external system.
        /// </summary>
        /// <param name="systemName">Abbreviation for external system (i.e. Wizard)</param>
        /// <param name="fileName">XML file that holds the interface parameters for the control</param>
        /// <param name="content">XML content that can be used by the UserControl, when passed, the filename property is ignored</param>
        /// <returns></returns>
        System.Windows.Forms.UserControl GetContentControl(string systemName, string fileName, string content);
    }

    /// <summary>
    /// Implemented by user controls showing external content.
    /// </summary>
    public interface IExternalContentUserControl
    {
        string SystemName { get; set; }
        string FileName { get; set; }
        string Content { get; set; }
        void InitializeControl();
    }

    public enum UnreachableItemTypes
    {
        DiagnosticItem = 0,
        DiagnosticAction = 1,
        ReviewItem = 2,
        Category = 3,
        FormFieldAction = 4,
        efile = 5,
        other = 6
    }

    public enum ZoomType
    {
        In = 0,
        Out = 1,
        Reset = 2,
        Specific = 3
    }
}
