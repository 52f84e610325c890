/*
 * Declares opaque, fixed-size value types whose only job is to reserve a set number of bytes, so
 * managed code can hold, copy and point at blocks of unmanaged data without seeing any inner
 * fields. Each struct carries one private placeholder field, and its StructLayout Size pads it out
 * to the full byte count, so sizeof and Marshal.SizeOf report that Size rather than the width of
 * the field. The types share no state and have no methods, so no call order matters. Their whole
 * contract is their size, their alignment and the marker attributes they carry.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Sixteen bytes with an int placeholder, so the struct is 4-byte aligned rather than 8. The int
/// fills the first 4 bytes and the other 12 are padding. UnsafeValueType flags the type as holding
/// a buffer that might overflow, and NativeCppClass marks it as an unmanaged type.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct _GUID
{
    /// <summary>
    /// The field's type fixes the struct's alignment, here 4 bytes. Because the field is private
    /// and the struct declares no other members, C# code can reach these bytes only through
    /// pointers or marshaling.
    /// </summary>
    private int value;
}
/// <summary>
/// A long field gives 8-byte alignment, and 48 is a multiple of 8, so array elements sit exactly 48
/// bytes apart. The long covers the first 8 bytes and 40 bytes of padding follow.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 48)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct FormMLPolicy
{
    /// <summary>
    /// A long placeholder like this one sets 8-byte alignment for every stub that uses it, whatever
    /// that stub's Size is.
    /// </summary>
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct TopicListFilter
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct WebResponseService
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct FormsEvents
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct OutlineEvents
{
    private long value;
}

/// <summary>
/// Size equals the width of the long, so the placeholder covers every byte and nothing is padding.
/// This is the smallest layout a long-based stub here can have.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct PageLink
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct PdfPrint
{
    private long value;
}
/// <summary>
/// 376 bytes with one long gives 376 − 8 = 368 bytes of padding. default(CWinApp) zero-fills all
/// 376 bytes, and every assignment or by-value argument copies all of them. For stubs this large,
/// passing by ref or by pointer avoids those copies.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 376)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct CWinApp
{
    private long value;
}

/// <summary>
/// 64 bytes and long-aligned. The struct is not partial, so the single field here is its complete
/// member list and nothing elsewhere can add to it.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 64)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct CCmdTarget
{
    private long value;
}

[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ManagedApp
{
    private long value;
}
/// <summary>
/// Carries both marker attributes. Its 80 bytes are 8 of field and 72 of padding, and the order in
/// which the attributes are listed has no effect on layout.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 80)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct MessageFunctor
{
    private long value;
}

[StructLayout( LayoutKind.Sequential, Size = 24)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zLookupTable
{
    private long value;
}

/// <summary>
/// 104 bytes is a multiple of 8, so the long-aligned layout leaves no tail gap between elements of
/// an array.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 104)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zStateListener
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 24)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zLookupTableRecord
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 184)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct ttdLogging
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 480)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct CustomerInfo_t
{
    private long value;
}
/// <summary>
/// This has the same shape as _GUID: 16 bytes, int-aligned and the same attributes. It is still a
/// distinct type, so moving between the two needs an explicit pointer cast or a reinterpretation.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct __s_GUID
{
    private int value;
}
[StructLayout( LayoutKind.Sequential, Size = 80)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zCalcCompError
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 64)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zFormImage
{
    private long value;
}
/// <summary>
/// Its 112 bytes hold only its own field and padding. The nested ConfigFilesInit below is a
/// separate type and takes no room inside pDigSign values.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 112)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct pDigSign
{
    private long value;

    /// <summary>
    /// Named from outside as pDigSign.ConfigFilesInit. Being internal inside an internal type, it
    /// is visible only within this assembly. It is 48 bytes and long-aligned.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 48)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct ConfigFilesInit
    {
        private long value;
    }
}
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct Tracer
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 24)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct type_info
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ConcreteRenderEvents
{
    private long value;
}
/// <summary>
/// Declares 696 bytes, of which 688 are padding after the long. A local of this type reserves the
/// full 696 bytes wherever it lives.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 696)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct EntitlementResponse_t
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zTemporaryFormType
{
    private long value;
}
/// <summary>
/// The 384-byte size belongs to CDocument alone. The nested adapter type does not extend it.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 384)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct CDocument
{
    private long value;

    /// <summary>
    /// Declared public, but a nested type can be no more accessible than its container, so it is
    /// reachable only inside this assembly, like CDocument. CLSCompliant(false) marks it as outside
    /// the Common Language Specification.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 24)]
    [System.CLSCompliant(false)] 
    [System.Runtime.CompilerServices.NativeCppClass]
    public struct CDocumentAdapter
    {
        private long value;
    }
}
/// <summary>
/// 232 bytes: 8 for the long and 224 of padding. 232 divides by 8, so alignment holds across
/// arrays.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 232)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct CWnd
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 128)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ezContext_t
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 64)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct K1Packet
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 176)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct TLImport
{
    private long value;
}
/// <summary>
/// 504 bytes, flagged by UnsafeValueType as holding a buffer that might overflow. Everything past
/// the first 8 bytes is padding that C# code cannot reach by name.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 504)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct EasyStepFlow
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 32)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct CDC
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct CException
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 48)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct K1PacketManager
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct __std_type_info_data
{
    private long value;
}
/// <summary>
/// Eight bytes, one long and no padding, so this stub is exactly as wide as its placeholder.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ICorRuntimeHost
{
    private long value;
}
/// <summary>
/// A short placeholder makes this type only 2-byte aligned, so inside another sequential struct it
/// can start at any even offset. Its 64 bytes are 2 of field and 62 of padding.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 64)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct _IMAGE_DOS_HEADER
{
    private short value;
}
[StructLayout( LayoutKind.Sequential, Size = 136)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct TaxLink
{
    private long value;
}
/// <summary>
/// Size 4 and an int field match exactly, so there is no padding. The struct is as large as an int
/// and copies like one.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 4)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct HKEY__
{
    private int value;
}
[StructLayout( LayoutKind.Sequential, Size = 4)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct HWND__
{
    private int value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct __std_exception_data
{
    private long value;
}
/// <summary>
/// 36 bytes on an int field. 36 is a multiple of 4, so consecutive array elements stay 4-byte
/// aligned at 36-byte steps.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 36)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct _s__CatchableType
{
    private int value;
}
[StructLayout( LayoutKind.Sequential, Size = 36)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct _s__RTTIBaseClassDescriptor2
{
    private int value;
}
/// <summary>
/// 40 bytes, long-aligned. Zero-initialisation through default fills all 40 bytes, not just the 8
/// covered by the field.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 40)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct _RTL_CRITICAL_SECTION
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 464)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct CErrorAlertDlg
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 4)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zImageManager
{
    private int value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ManagedHistory
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ManagedStatus
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 24)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zIntersectionImage
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 48)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zFieldImageData
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 96)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zFormWindowImage
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 36)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
    private int value;
}
/// <summary>
/// 392 bytes with UnsafeValueType. At 392 = 49 × 8, elements of an array stay long-aligned.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 392)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct HybridFormPainter
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 168)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zPainterBase
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 96)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ImportableTarget
{
    private long value;
}
/// <summary>
/// The largest stub here: 984 bytes, of which 976 are padding after the long. Each by-value copy
/// moves all 984 bytes.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 984)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct zCalcQueue
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 376)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ImportParametersContext
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 24)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct FIDetailData
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 184)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct FIDocAvailableData
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 160)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zIFrmNav
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 72)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct TpsEvents
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 64)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct CCmdUI
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct CObject
{
    private long value;
}
/// <summary>
/// 144 bytes and flagged as possibly overflowing. This is one of the larger stubs, with 136 bytes
/// of padding.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 144)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct tagCompErrorExtended_t
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 4)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct HBITMAP__
{
    private int value;
}
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ExportLink
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct IStream
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct IUnknown
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 88)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zCreditCardToken
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 96)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zIFrmNAtt
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct IDocumentFilter
{
    private long value;
}
/// <summary>
/// An int placeholder with Size 36 gives 4-byte alignment. The 4-byte int plus 32 bytes of padding
/// reach the declared size.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 36)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct tm
{
    private int value;
}
[StructLayout( LayoutKind.Sequential, Size = 80)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct tagCompError_t
{
    private long value;
}
/// <summary>
/// 192 bytes for the outer type. The nested FormSetAndError adds nothing to that.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 192)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zCalcErrorList
{
    private long value;

    /// <summary>
    /// Public in name but capped at internal by zCalcErrorList. It is 16 bytes: one long and 8
    /// bytes of padding.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 16)]
    [System.CLSCompliant(false)] 
    [System.Runtime.CompilerServices.NativeCppClass]
    public struct FormSetAndError
    {
        private long value;
    }
}
[StructLayout( LayoutKind.Sequential, Size = 88)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zAttQBIntegrationFieldInfo
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 80)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zCmdGateway
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 40)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zFontTable
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private long value;
}
/// <summary>
/// A short field in an 8-byte struct gives 2-byte alignment, with 2 bytes of field and 6 of
/// padding.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct DisplayUnitRect_t
{
    private short value;
}
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ICLRRuntimeHost
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 168)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zIFieldWidth
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 48)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zFieldArrayImageData
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 72)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zFieldArrayImageDataList
{
    private long value;
}
/// <summary>
/// 208 bytes, flagged as possibly overflowing. The nested IRenderEvents below is a separate type
/// and does not count toward this size.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 208)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct FormPainter
{
    private long value;

    /// <summary>
    /// 8 bytes with a long, so the field fills the whole struct. It is visible only inside this
    /// assembly because FormPainter is internal.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Size = 8)]
    [System.CLSCompliant(false)] 
    [System.Runtime.CompilerServices.NativeCppClass]
    public struct IRenderEvents
    {
        private long value;
    }
}
[StructLayout( LayoutKind.Sequential, Size = 48)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zLineImage
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ImportStatusCallback
{
    private long value;
}
/// <summary>
/// Unlike most stubs here, this one is public, so code outside this assembly can name it, declare
/// fields of it and take its size. Its 40 bytes stay opaque because the only field is private.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 40)]
[System.Runtime.CompilerServices.NativeCppClass]
public struct CStringArray
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 248)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zItsDeductibleDataAccess
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zAttNamedFields
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct InterviewEvents
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 88)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zK1Recipient
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ImportCollisionCallback
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 248)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct DeductibleDetail
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 32)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct TLTree
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct CMenu
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 80)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct CFIDetail
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 192)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct QBAccountsFormatParser
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 72)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct InterviewControlList
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 240)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
internal struct zItsDeductibleItem
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 296)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct TLTaxLink
{
    private long value;
}
/// <summary>
/// 28 bytes on an int field: 4 of field and 24 of padding. 28 is a multiple of 4 but not of 8,
/// which fits the 4-byte alignment the int sets.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 28)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct _s__ThrowInfo
{
    private int value;
}
[StructLayout( LayoutKind.Sequential, Size = 4)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct HINSTANCE__
{
    private int value;
}
/// <summary>
/// Size 2 with a short field is an exact fit, making this the narrowest stub in the set, with no
/// padding.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 2)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zColorTableList
{
    private short value;
}
/// <summary>
/// 264 bytes, long-aligned and flagged as possibly overflowing, with 256 bytes beyond the
/// placeholder.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 264)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct AFX_MODULE_STATE
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct AFX_MSGMAP
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct AFX_MAINTAIN_STATE2
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zImagePrimitiveBase
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 88)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zAttK1RecipientPackageData
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 48)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct tagMSG
{
    private long value;
}
/// <summary>
/// 60 bytes with an int placeholder. 60 divides by 4, so the layout needs no extra tail padding
/// between elements.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 60)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct tagLOGFONTA
{
    private int value;
}
/// <summary>
/// 20 bytes: an int plus 16 bytes of padding, with 4-byte alignment.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 20)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct _s__RTTIClassHierarchyDescriptor
{
    private int value;
}
[StructLayout( LayoutKind.Sequential, Size = 8)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zCreditCardTokenizer
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 4)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct HMENU__
{
    private int value;
}
[StructLayout( LayoutKind.Sequential, Size = 32)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct ImportableInstanceExtended
{
    private long value;
}
/// <summary>
/// Public, like CStringArray, so other assemblies can declare and size it. Its 16 bytes are still
/// opaque because the field is private.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
public struct PrintProxyPerformanceMetric
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 56)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct zPaymentReportingPersisData
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 192)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct TaxLinkModule
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 192)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct TLQuickenInterface
{
    private long value;
}
[StructLayout( LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct PostDllMain
{
    /// <summary>
    /// 16 bytes and long-aligned, with the same shape as the other 16-byte long stubs. The shape
    /// alone does not make them interchangeable, because each is its own type.
    /// </summary>
    private long value;
}
