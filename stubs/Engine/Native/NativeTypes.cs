// Stand-in for the native tax engine's types that folder 012 points to (as Stubs.cs does for the
// others): opaque blocks the engine allocates; only the types that public members of 012 expose
// are public, and zinControlBase carries the layout fields the interview grid reads.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct FieldEditWrapper { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct GenericButtonActions { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct StateYOYTransfer { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct TaxDocumentTransferResults { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct XmlNode { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct fl { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zafCommandTarget { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zafDocument { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zafPath { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zafPreCondition { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zafProgressBox { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zafString { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zapDoc { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zapPersonalFileIO { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zccFormSet { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zccLoadError { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zctAttPickListEntryPart { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zctAttVarListPartBase { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zefFormSetInfo { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zefMiscFieldValues { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zimDeductionLookup { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zinDialogInfo { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zosPath { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zouOutlineItem { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zouVisibleOutlineIterator { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zpArrayList { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zpError { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ztfCalculationsDone { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ztfDocument { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ztfTaxFormImage { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zwPainter { private long value; }

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct bc { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct bd { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct bi { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct bj { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct bn { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ch { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ci { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct db { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct fn { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct gk { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct gl { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct gn { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct go { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct gp { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ha { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct hy { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct hz { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ia { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ib { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ig { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ip { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct iv { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ke { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kf { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kg { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kh { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ki { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kj { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kk { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct km { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kn { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ko { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kp { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct kt { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct lh { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct li { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct lj { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct lk { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct oo { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct op { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct oq { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ox { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct pb { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct pe { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct pj { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct pk { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct pq { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct pr { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ps { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct qh { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct qi { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ql { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 32)] internal struct ae { private long value; }
    internal struct be { [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _Bxty { private long value; } }
}

namespace Dot
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ih { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ik { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct je { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jg { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ji { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jj { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jl { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct mf { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct mj { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct mr { private long value; }
}

namespace Dot.Traits
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ii { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct mg { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct mk { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct pv { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct qm { private long value; }
}

namespace Intuit.Dalvevik.Pta
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ExceptionProperty { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IData { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct InvalidOperationException { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct NotImplementedException { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct bm { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ComponentFrameworkException { private long value; [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct keyed_const_iterator { private long value; } }
}

namespace Intuit.Dalvevik.Pta.ExportMapping
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IncrementalLoadingMappingContent { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct MappingContentBase { private long value; }
}

namespace Intuit.Dalvevik.Pta.XML
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IXMLDocument { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IXMLNode { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IXSLT { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IXSLTDocument { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct libXSLTDocument { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct libXSLTDocument_Factory { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct libXSLTLibrary { private long value; }
}

namespace Intuit.Dalvevik.Pta.Print
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct PdfPrintOptions { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct PdfPrintListOptions { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct PrintOptions { private long value; }
}

namespace Intuit.Dalvevik.Pta.TaxData
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ITaxData { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IDocumentContainer { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct DocumentContainerToken { private long value; }
}

namespace SoldaRix
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ManagedDataVector { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SkipPersistentObjectFilter { private long value; }
}

namespace tke
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ConcreteMappingBase { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ITpsContext { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Mapping { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct MappingBase { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct MappingCommonBase { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ValueTransform { private long value; }
    internal struct MappingConstraint
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Exists { private long value; }
        [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct MatchValues { private long value; }
    }
}

namespace tps
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ErrorListFormatter { private long value; }
}

namespace pugi
{
    /// <summary>
    /// This stub declares xml_document as an 8-byte opaque block. The real pugixml xml_document is
    /// much larger, because besides its root node it holds a buffer pointer and an inline block for
    /// its first memory page.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct xml_document { private long value; }
}

namespace xml
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct document { private long value; }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct tree_parser { private long value; }
}

namespace xslt
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct stylesheet { private long value; }
}

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct fc { private long value; }
}

namespace msclr.interop.details
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct af { private long value; }
}

namespace Dot.Threading
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ij { private long value; [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct LockThread { private long value; } }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct il { private long value; [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct LockThread { private long value; } }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jd { private long value; [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct LockThread { private long value; } }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jf { private long value; [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct LockThread { private long value; } }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jh { private long value; [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct LockThread { private long value; } }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jk { private long value; [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct LockThread { private long value; } }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jm { private long value; [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct LockThread { private long value; } }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jo { private long value; [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct LockThread { private long value; } }
}
[StructLayout(LayoutKind.Sequential, Size = 8)] public struct zpString { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] public struct FormEditor { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] public struct zfvFieldCheckBox { private long value; }
[StructLayout(LayoutKind.Sequential, Size = 8)] public struct zfvDynamicLinkField { private long value; }

/// <summary>The font of a text style is its first member, an index into the engine's font table.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct zTextStyleIndex { internal short fontIndex; }

internal struct zctFormSet
{
    /// <summary>How SetNamedFieldValue reads the name: "form/field", or a field name looked up on the forms.</summary>
    internal enum NamedFieldAddressType { FormFieldName = 0, FieldName = 1 }
}

public struct zinInterviewItemManager
{
    public enum InterviewType_t
    {
        INTERVIEWTYPE_UNSET, INTERVIEWTYPE_PRIMARY_FED, INTERVIEWTYPE_AMENDED_FED, INTERVIEWTYPE_PRIMARY_STATE,
        INTERVIEWTYPE_AMENDED_STATE, INTERVIEWTYPE_PRIMARY_LOCAL, INTERVIEWTYPE_AMENDED_LOCAL, INTERVIEWTYPE_BUSINESS,
        INTERVIEWTYPE_AMENDED_BUSINESS, INTERVIEWTYPE_STATE_AMEND2, INTERVIEWTYPE_PRIMARY_AMENDED_STATE, INTERVIEWTYPE_STATE_AMEND1
    }
}

/// <summary>How an interview control flows in the screen grid.</summary>
internal enum LAYOUT : byte
{
    LAYOUT_LINE_START, LAYOUT_LINE_END, LAYOUT_LIST_SOURCE_START, LAYOUT_LIST_STACKED, LAYOUT_LIST_ROW, LAYOUT_RSUB, LAYOUT_LSUB
}

/// <summary>An interview control: its id, its LAYOUT and the number of grid columns it spans.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct zinControlBase
{
    public int id;
    public byte layout;
    public byte span;
}

internal struct zinAttDialogControlBase
{
    internal enum ControlPosition_t
    {
        ControlPosition_FirstCol, ControlPosition_NewRow, ControlPosition_NewColumn, ControlPosition_NewRowLabel,
        ControlPosition_FollowControl, ControlPosition_SameColumn
    }

    internal static unsafe ControlPosition_t getPositionInLayout(zinControlBase* pControl)
    {
        switch ((LAYOUT)pControl->layout)
        {
            case LAYOUT.LAYOUT_LINE_START: return ControlPosition_t.ControlPosition_FirstCol;
            case LAYOUT.LAYOUT_LINE_END: return ControlPosition_t.ControlPosition_NewRow;
            case LAYOUT.LAYOUT_LIST_SOURCE_START: return ControlPosition_t.ControlPosition_NewColumn;
            case LAYOUT.LAYOUT_LIST_STACKED: return ControlPosition_t.ControlPosition_NewRowLabel;
            case LAYOUT.LAYOUT_LIST_ROW: return ControlPosition_t.ControlPosition_FollowControl;
            default: return ControlPosition_t.ControlPosition_SameColumn;
        }
    }

    internal static unsafe int getControlColumnSpan(zinControlBase* pControl)
    {
        return pControl->span;
    }
}
