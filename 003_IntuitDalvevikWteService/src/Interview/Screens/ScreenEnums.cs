using System;

namespace Intuit.Dalvevik.Wte.Service.Interview.Screens
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum BListMarkerStyle
    {
        Disc = 0,
        Dash = 1,
        OrangeDisc = 2
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum ButtonStyle
    {
        Large = 0,
        LargeLink = 1,
        LargeBoldLink = 2,
        SmallLink = 3,
        SmallBoldLink = 4,
        Small = 5,
        BackOnly = 6,
        ExplainOnly = 7,
        HelpOnly = 8,
        PrintOnly = 9,
        QuickZoom = 10,
        Spell = 11,
        Whatif = 12,
        HomePageOnly = 13,
        RelatedLinksOnly = 14,
        Default = 15
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum ButtonType
    {
        Button = 0,
        Generic = 1,
        Graphic = 2
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum CellHAlign
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    [Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    public enum CellVAlign
    {
        Top = 0,
        Bottom = 1,
        Middle = 2
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    public enum ChartType
    {
        Bar = 0,
        Column = 1,
        Pie = 2
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum EngineButtonHAlign
    {
        Left = 0,
        Right = 1
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum EngineButtonType
    {
        Back = 0,
        Done = 1,
        Print = 2,
        Next = 3,
        ProductDownload = 4,
        Generic = 5,
        EnginePlaced = 6,
        EasyStep = 7
    }

    [Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    public enum HyperlinkType
    {
        HyperToUrl = 0,
        HyperTo = 1,
        AppHelp = 2,
        Button = 3
    }

    [Serializable]
    [System.Xml.Serialization.XmlType(IncludeInSchema = false)]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    public enum ItemsChoiceType
    {
        Button = 0,
        Cell = 1,
        EngineButtons = 2,
        Grid = 3,
        If = 4,
        Subtitle = 5,
        TextBlock = 6,
        Title = 7
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType1
    {
        Button = 0,
        Cell = 1,
        Else = 2,
        EngineButtons = 3,
        Grid = 4,
        Subtitle = 5,
        TextBlock = 6,
        Title = 7
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum LandingTableExpandable
    {
        False = 0,
        True = 1,
        Default = 2
    }

    [Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    public enum LandingTableStyle
    {
        Classic = 0,
        Summary = 1,
        ClassicIndent = 2,
        SummaryIndent = 3,
        FastTrack = 4,
        Other = 5
    }

    [Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    public enum LandingTableVisitAll
    {
        False = 0,
        True = 1,
        Default = 2
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum MultiColumnUIHeaderType
    {
        Currency = 0,
        Text = 1
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum MultiColumnUIRowGraphicType
    {
        None = 0,
        Complete = 1,
        Error = 2
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum RadioGroupOrientation
    {
        Vertical = 0,
        Horizontal = 1
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum ScreenFormDisplayState
    {
        Unspecified = 0,
        Required = 1,
        AllPagesRequired = 2,
        Prohibited = 3
    }

    [Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    public enum ScreenPageSize
    {
        None = 0,
        ExtraSmall = 1,
        Small = 2,
        Medium = 3,
        Large = 4,
        Scrolling = 5
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum ScreenUIType
    {
        Interview = 0,
        EasyStep = 1,
        WPFUserControl = 2
    }

    [Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.3038")]
    public enum TextBoxType
    {
        Default = 0,
        CreditCard = 1
    }
}
