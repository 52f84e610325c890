// Stand-in for the native tax engine's functions that 012's Module1 calls: the bodies of its
// extern declarations, the runtime/STL helpers (blocks and strings live on TaxEngine.NativeHeap),
// the engine globals, and the font table and refund monitor reads. Compiled into 012's assembly.
using System;
using System.Runtime.InteropServices;
using TaxEngine;

internal partial class Module1
{
    private static unsafe sbyte* lowCoreVersion;
    private static unsafe void* formsEvents;

    /// <summary>The engine's core version as a C string.</summary>
    internal static unsafe sbyte* LowCoreVersion
    {
        get
        {
            if (lowCoreVersion == null)
            {
                lowCoreVersion = (sbyte*)Marshal.StringToHGlobalAnsi(EngineApp.Current.Data.CoreVersion);
            }
            return lowCoreVersion;
        }
    }

    /// <summary>The print system's verbose-logging switch.</summary>
    internal static bool asc;

    private static unsafe IntPtr P(void* p) { return (IntPtr)p; }

    internal static unsafe string GetString(void* p) { return NativeHeap.Get<string>(P(p)); }

    internal static unsafe void SetString(void* p, string value) { NativeHeap.Set(P(p), value); }

    internal static unsafe TaxReturn GetReturn(void* document) { return NativeHeap.Get<TaxReturn>(P(document)); }

    #region extern declarations of Module1.cs
    internal static unsafe partial void delete(void* p0) { NativeHeap.Free(P(p0)); }
    internal static unsafe partial void FreeBlock(void* p0) { NativeHeap.Free(P(p0)); }
    internal static unsafe partial void FreeBlockSized(void* p0, ulong p1) { NativeHeap.Free(P(p0)); }
    internal static unsafe partial void delete(void* p0, ulong p1) { NativeHeap.Free(P(p0)); }
    internal static unsafe partial void ReleaseString(zpString* p0) { NativeHeap.Set(P(p0), null); }
    internal static unsafe partial void ReleaseArrayList(zpArrayList* p0) { NativeHeap.Set(P(p0), null); }
    internal static unsafe partial void ReleaseFormSetInfo(zefFormSetInfo* p0) { NativeHeap.Set(P(p0), null); }
    internal static unsafe partial void ReleaseArrayListItems(zpArrayList* p0) { NativeHeap.Set(P(p0), null); }
    internal static unsafe partial void ReleaseCommandTarget(CCmdTarget* p0) { NativeHeap.Set(P(p0), null); }
    internal static unsafe partial void ReleaseTreeParser(xml.tree_parser* p0) { NativeHeap.Set(P(p0), null); }
    internal static unsafe partial void ReleaseStylesheet(xslt.stylesheet* p0) { NativeHeap.Set(P(p0), null); }
    internal static unsafe partial void ReleaseXmlNode(XmlNode* p0) { NativeHeap.Set(P(p0), null); }
    internal static unsafe partial void ReleaseXmlDocument(xml.document* p0) { NativeHeap.Set(P(p0), null); }

    /// <summary>After a load or save: puts the document's file on the recent-file list when asked.</summary>
    internal static unsafe partial void UpdateDocumentView(ztfDocument* p0, short p1, short p2)
    {
        TaxReturn r = GetReturn(p0);
        if (r != null && p2 != 0 && r.FilePath != null)
        {
            EngineApp.Current.AddToRecentFiles(r.FilePath);
        }
    }

    internal static unsafe partial void RefreshDocumentView(zafDocument* p0, short p1, short p2) { }

    internal static unsafe partial short GetDocumentState(ztfDocument* p0)
    {
        TaxReturn r = GetReturn(p0);
        return r == null ? (short)0 : r.State;
    }

    internal static partial void AfxThrowMemoryException() { throw new OutOfMemoryException(); }

    internal static partial void AfxThrowOleException(int p0) { throw new COMException("OLE exception", p0); }

    /// <summary>Sets a field named "form/field" (or a field name of any form); p4 adds a missing form.</summary>
    internal static unsafe partial void SetNamedFieldValue(zccFormSet* p0, zctFormSet.NamedFieldAddressType p1, zpString* p2, zpString* p3, bool p4, ushort p5, ushort p6)
    {
        TaxReturn r = GetReturn(p0);
        string name = GetString(p2);
        string address = null, field = name;
        if (p1 == zctFormSet.NamedFieldAddressType.FormFieldName)
        {
            int slash = name.LastIndexOf('/');
            address = name.Substring(0, slash);
            field = name.Substring(slash + 1);
        }
        foreach (FormTemplate form in r.Template.Forms)
        {
            int index = form.FieldIndex(field);
            if (index < 0 || (address != null && form.Address != address)) continue;
            if (r.GetForm(form.Address) == null)
            {
                if (!p4) continue;
                r.AddForm(form.Address);
            }
            r.SetValue(form.Address, index, p5, GetString(p3));
            return;
        }
    }

    /// <summary>The outline view is not part of the stand-in: every iterator is at its end.</summary>
    internal static unsafe partial zouOutlineItem* GetOutlineItem(zouVisibleOutlineIterator* p0) { return null; }
    #endregion

    #region runtime and STL helpers
    internal static unsafe void* @new(ulong size) { return (void*)NativeHeap.Alloc(size); }
    internal static unsafe void eqj(long block, ulong count, ulong size) { NativeHeap.Free((IntPtr)block); }

    /// <summary>std::string assign(right, pos, count).</summary>
    internal static unsafe void epz(std.ae* b, std.ae* right, ulong pos, ulong count)
    {
        string s = GetString(right) ?? string.Empty;
        int start = (int)Math.Min(pos, (ulong)s.Length);
        SetString(b, s.Substring(start, (int)Math.Min(count, (ulong)(s.Length - start))));
    }

    /// <summary>std::string tidy: frees the text and leaves the string empty.</summary>
    internal static unsafe void eql(std.ae* b, bool built, ulong newSize) { SetString(b, string.Empty); }

    internal static unsafe void eqb(std.ae* b, std.ae* right) { SetString(b, GetString(right) ?? string.Empty); }

    /// <summary>The data vector behind an IData (the same object).</summary>
    internal static unsafe SoldaRix.ManagedDataVector* eqy(Intuit.Dalvevik.Pta.IData* b) { return (SoldaRix.ManagedDataVector*)b; }

    // Destructors of engine containers and objects: they drop what the engine keeps at the address.
    internal static unsafe void esd(std.bn* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void etf(std.ch* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void eym(std.gn* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void eyp(std.ha* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void eyu(std.go* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void eyy(std.ig* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void ezc(std.gp* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void fss(std.op* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void fst(std.oq* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void fwm(std.pk* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void fwv(std.ps* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void gbg(std.qh* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void gbi(std.qi* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void gfa(std.ql* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void exr(std.gl* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void exs(std.gk* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void ete(Intuit.Dalvevik.Pta.ExceptionProperty* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void etk(Intuit.Dalvevik.Pta.ComponentFrameworkException* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void fcs(zosPath* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void fdz(Intuit.Dalvevik.Pta.ExportMapping.MappingContentBase* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void ghz(tke.MappingConstraint.Exists* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void ghx(tke.MappingCommonBase* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void gie(tke.MappingBase* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void ifo(pugi.xml_document* b) { NativeHeap.Set(P(b), null); }
    internal static unsafe void hyj(zIFrmNAtt* b) { }
    internal static unsafe void hnn(zctAttVarListPartBase* b) { NativeHeap.Set(P(b), null); }
    // The document's title and state updates of the native view.
    internal static unsafe void heg(ztfDocument* b) { }
    internal static unsafe void heh(ztfDocument* b) { }

    // Constructors: the object is built in place and returned.
    internal static unsafe InterviewEvents* gfe(InterviewEvents* b) { return b; }
    internal static unsafe FormsEvents* fxb(FormsEvents* b) { return b; }
    internal static unsafe Intuit.Dalvevik.Pta.XML.libXSLTDocument* fdf(Intuit.Dalvevik.Pta.XML.libXSLTDocument* b) { return b; }

    /// <summary>The engine's forms-event sink, made once.</summary>
    internal static unsafe FormsEvents* fpr()
    {
        if (formsEvents == null)
        {
            formsEvents = (void*)NativeHeap.Alloc(16);
        }
        return (FormsEvents*)formsEvents;
    }

    /// <summary>A painter keeps its device context in its first field.</summary>
    internal static unsafe CDC* hzm(zwPainter* b) { return *(CDC**)b; }
    internal static unsafe void hzl(zwPainter* b, CDC* dc) { *(CDC**)b = dc; }

    /// <summary>The font-table index of a text style; an index past the table gives the first font.</summary>
    internal static unsafe int hxm(zTextStyleIndex* style)
    {
        int index = style == null ? 0 : style->fontIndex;
        return index >= 0 && index < EngineApp.Current.Data.Fonts.Count ? index : 0;
    }

    internal static unsafe int _atexit_m(delegate*<void> fn)
    {
        IntPtr f = (IntPtr)fn;
        AppDomain.CurrentDomain.ProcessExit += (s, e) => ((delegate*<void>)f)();
        return 0;
    }

    /// <summary>The exit routine: frees the engine globals.</summary>
    internal static unsafe void fry()
    {
        if (lowCoreVersion != null)
        {
            Marshal.FreeHGlobal((IntPtr)lowCoreVersion);
            lowCoreVersion = null;
        }
    }
    #endregion

    #region fonts and refund monitor
    internal static System.Windows.Media.FontFamily FontIndexToFontFamily(int index)
    {
        return new System.Windows.Media.FontFamily(EngineApp.Current.Data.Fonts[index].Family);
    }

    internal static double FontIndexToFontSize(int index) { return EngineApp.Current.Data.Fonts[index].Size; }

    internal static bool FontIndexToFontItalic(int index) { return EngineApp.Current.Data.Fonts[index].Italic; }

    internal static int FontIndexToFontWeight(int index) { return EngineApp.Current.Data.Fonts[index].Weight; }

    /// <summary>Sends the active return's refund (or zero on a reset) to the refund monitor.</summary>
    internal static void GatherAndSendToRefundMonitor(short bReset)
    {
        TaxReturn r = EngineApp.Current.ActiveReturn;
        EngineApp.Current.SendToRefundMonitor(bReset != 0 || r == null ? 0m : r.Refund);
    }
    #endregion
}
