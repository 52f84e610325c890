/*
 * Connects native document, printing, XML, persistence and entitlement code to managed services
 * through static helpers that take raw pointers. The body-less partial declarations at the top are
 * the native entry points; the wrappers below forward typed pointers to them, or to other helpers,
 * after a cast, and many wrappers do nothing at all. Copy helpers move a single 8-byte word
 * between structs. Factory helpers allocate a fixed-size block, run an initializer, and free the
 * block if that initializer throws. The remaining wrappers hand their work to shared managed
 * instances: PrintProxy, ManagedDataVectorManager, AppManager and EntitlementImpl.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Pta.Print;
using Intuit.Dalvevik.Pta.TaxData;
using TVM;

partial class Module1
{
    /// <summary>
    /// SuppressUnmanagedCodeSecurity on these declarations skips the per-call security stack walk
    /// for unmanaged code on runtimes that enforce it.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void delete(void* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void FreeBlock(void* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void FreeBlockSized(void* p0, ulong p1);

    /// <summary>
    /// This sized overload receives the same byte count that the factories and holder destroyers
    /// used or assume for the block being freed.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void delete(void* p0, ulong p1);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void ReleaseString(zpString* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void ReleaseArrayList(zpArrayList* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void ReleaseFormSetInfo(zefFormSetInfo* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void ReleaseArrayListItems(zpArrayList* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void ReleaseCommandTarget(CCmdTarget* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void ReleaseTreeParser(xml.tree_parser* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void ReleaseStylesheet(xslt.stylesheet* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void ReleaseXmlNode(XmlNode* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void ReleaseXmlDocument(xml.document* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void UpdateDocumentView(ztfDocument* p0, short p1, short p2);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void RefreshDocumentView(zafDocument* p0, short p1, short p2);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial short GetDocumentState(ztfDocument* p0);

    [SuppressUnmanagedCodeSecurity]
    internal static partial void AfxThrowMemoryException();

    [SuppressUnmanagedCodeSecurity]
    internal static partial void AfxThrowOleException(int p0);

    /// <summary>
    /// p4 is marshalled as a one-byte bool; SetFormFieldValue at the end of the class forwards to
    /// this entry point unchanged.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial void SetNamedFieldValue(zccFormSet* p0, zctFormSet.NamedFieldAddressType p1, zpString* p2, zpString* p3, [MarshalAs(UnmanagedType.U1)] bool p4, ushort p5, ushort p6);

    [SuppressUnmanagedCodeSecurity]
    internal static unsafe partial zouOutlineItem* GetOutlineItem(zouVisibleOutlineIterator* p0);

    /// <summary>
    /// Reads the first 8 bytes of the struct as an address and gives that address to FreeBlock; the
    /// struct itself is not freed and its word is not cleared.
    /// </summary>
    internal static unsafe void ReleaseAfHandle(msclr.interop.details.af* b)
    {
        FreeBlock((void*)(*(long*)b));
    }

    /// <summary>
    /// Returns 0 without doing any work.
    /// </summary>
    internal static int _AfxInitManaged()
    {
        return 0;
    }

    internal static unsafe void ReleaseBxtyBuffer(std.be._Bxty* b)
    {
    }

    internal static unsafe void DestroyBdObject(std.bd* b)
    {
    }

    internal static unsafe void ReleaseBcPointer(std.bc* b, sbyte** _Ptr)
    {
    }

    /// <summary>
    /// Casts to the shared ComponentFrameworkException base so that both exception kinds go through
    /// etk.
    /// </summary>
    internal static unsafe void DisposeInvalidOperation(Intuit.Dalvevik.Pta.InvalidOperationException* b)
    {
        etk((Intuit.Dalvevik.Pta.ComponentFrameworkException*)b);
    }

    internal static unsafe void DisposeNotImplemented(Intuit.Dalvevik.Pta.NotImplementedException* b)
    {
        etk((Intuit.Dalvevik.Pta.ComponentFrameworkException*)b);
    }

    /// <summary>
    /// The native address becomes a nuint and is passed to the shared manager as the identifier for
    /// this vector.
    /// </summary>
    internal static unsafe void AssignDataVector(SoldaRix.ManagedDataVector* b, byte[] data)
    {
        nuint c = new UIntPtr((void*)b);
        SoldaRix.ManagedDataVectorManager.Instance.Assign(c, data);
    }

    /// <summary>
    /// Uses the same address-to-nuint conversion as AssignDataVector, so both calls reach the
    /// manager with the same key for the same pointer.
    /// </summary>
    internal static unsafe byte[] GetDataVectorBytes(SoldaRix.ManagedDataVector* b)
    {
        nuint c = new UIntPtr((void*)b);
        return SoldaRix.ManagedDataVectorManager.Instance.ToByteArray(c);
    }

    /// <summary>
    /// Unlike GetDataVectorBytes, the key here comes from eqy's result rather than from b itself.
    /// The length is found by building the whole byte array and truncating its LongLength to uint,
    /// so a 5-byte vector returns 5.
    /// </summary>
    internal static unsafe uint GetDataVectorLength(SoldaRix.ManagedDataVector* b)
    {
        nuint c;
        SoldaRix.ManagedDataVector* e = eqy((Intuit.Dalvevik.Pta.IData*)b);
        c = new UIntPtr((void*)e);
        return (uint)SoldaRix.ManagedDataVectorManager.Instance.ToByteArray(c).LongLength;
    }

    /// <summary>
    /// Copies exactly one 8-byte word from b into c and leaves the rest of c alone; returning c
    /// lets the caller chain the result. The other Copy* helpers below follow this same pattern.
    /// </summary>
    internal static unsafe std.bj* CopyBnToBj(std.bn* b, std.bj* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    internal static unsafe std.bi* CopyBnToBi(std.bn* b, std.bi* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    internal static unsafe void DestroyBnObject(std.bn* b)
    {
        esd(b);
    }

    internal static unsafe void DestroyChObject(std.ch* b)
    {
        etf((std.ch*)b);
    }

    internal static unsafe void DestroyCiObject(std.ci* b)
    {
    }

    internal static unsafe void ReleaseAfString(zafString* b)
    {
        ReleaseString((zpString*)b);
    }

    /// <summary>
    /// Passes the address stored in the struct's first word, with the constants 1 and 160, to eqj.
    /// The word is left as it was, unlike DeleteLhObject and DeleteLiObject, which zero it
    /// afterwards.
    /// </summary>
    internal static unsafe void DeleteDbObject(std.db* b)
    {
        eqj(*(long*)b, 1uL, 160uL);
    }

    internal static unsafe void delete(void* A_0, void* A_1)
    {
    }

    /// <summary>
    /// The pointer comparison skips epz when an object is assigned to itself; in every case b is
    /// returned for chaining.
    /// </summary>
    internal static unsafe std.ae* AssignListCopy(std.ae* b, std.ae* _Right)
    {
        if ((nint)b != (nint)_Right)
        {
            epz(b, _Right, 0uL, ulong.MaxValue);
        }
        return b;
    }

    internal static unsafe void ReleaseFlArrayList(fl* b)
    {
        ReleaseArrayListItems((zpArrayList*)b);
    }

    /// <summary>
    /// Maps each _Mode bit to an output bit. If bit 1 is clear the result starts at 4; a clear bit
    /// 2 adds 2; bit 8 stays 8; bit 4 becomes 16. Traces: _Mode 0 gives 6, _Mode 3 gives 0, _Mode 9
    /// gives 10, and _Mode 4 gives 4|2|16 = 22.
    /// </summary>
    internal static unsafe int ComputeStreamMode(std.fn* b, int _Mode)
    {
        int c = 0;
        int e = (((_Mode & 1) != 0) ? c : 4);
        c = e;
        if ((_Mode & 2) == 0)
        {
            c |= 2;
        }
        if ((_Mode & 8) != 0)
        {
            c |= 8;
        }
        if ((_Mode & 4) != 0)
        {
            c |= 16;
        }
        return c;
    }

    internal static unsafe void ReleaseArrayListBuffer(zpArrayList* b)
    {
        ReleaseArrayList((zpArrayList*)b);
    }

    /// <summary>
    /// Initializes the static PrintProxy; the GetPdfPrint* wrappers below reach it through
    /// PrintProxy.Instance().
    /// </summary>
    internal static unsafe void InitializePrintProxy(PdfPrint* b)
    {
        PrintProxy.Initialize();
    }

    /// <summary>
    /// Forwards the four pointers to the shared proxy as they are; the five-argument GetPdfPrintJob
    /// overload below is the one chosen for the options-list variant.
    /// </summary>
    internal static unsafe void GetPdfPrintList2(PdfPrint* b, std.ae* printListML, std.ae* formML, std.ae* appPrintListML, PdfPrintListOptions* pdfPrintListOptions)
    {
        PrintProxy.Instance().GetPdfPrintList(printListML, formML, appPrintListML, pdfPrintListOptions);
    }

    internal static unsafe void GetPdfPrintJob2(PdfPrint* b, Intuit.Dalvevik.Pta.bm* pdf, std.ae* formML, std.ae* appPrintListML, PdfPrintOptions* pdfPrintOptions, PdfPrintListOptions* pdfPrintListOptions)
    {
        PrintProxy.Instance().GetPdfPrintJob(pdf, formML, appPrintListML, pdfPrintOptions, pdfPrintListOptions);
    }

    /// <summary>
    /// This variant calls the four-argument GetPdfPrintJob overload, which has no list-options
    /// pointer.
    /// </summary>
    internal static unsafe void GetPdfPrintJobSimple(PdfPrint* b, Intuit.Dalvevik.Pta.bm* pdf, std.ae* formML, std.ae* printList, PdfPrintOptions* pdfPrintOptions)
    {
        PrintProxy.Instance().GetPdfPrintJob(pdf, formML, printList, pdfPrintOptions);
    }

    /// <summary>
    /// Only the result handler goes on, to exs; both PDF report variants below send their handler
    /// to exr instead.
    /// </summary>
    internal static unsafe void ReportPrintListResult(PdfPrint* b, std.ae* formML, std.ae* appPrintListML, PdfPrintListOptions* pdfPrintListOptions, std.gk* printListMLResultHandler)
    {
        exs(printListMLResultHandler);
    }

    internal static unsafe void ReportPdfResult(PdfPrint* b, std.ae* formML, std.ae* appPrintListML, PdfPrintOptions* pdfPrintOptions, PdfPrintListOptions* pdfPrintListOptions, std.gl* pfdResultHandler)
    {
        exr(pfdResultHandler);
    }

    internal static unsafe void ReportPdfResultSimple(PdfPrint* b, std.ae* formML, std.ae* printListML, PdfPrintOptions* pdfPrintOptions, std.gl* pfdResultHandler)
    {
        exr(pfdResultHandler);
    }

    internal static unsafe void ReportPdfMessage(PdfPrint* b, std.ae* message, std.ae* tfml)
    {
    }

    /// <summary>
    /// The zafPath pointer is reinterpreted as zosPath* for fcs.
    /// </summary>
    internal static unsafe void ReleaseAfPath(zafPath* b)
    {
        fcs((zosPath*)b);
    }

    /// <summary>
    /// Calculation-done, precondition and command-target objects all go through the same CCmdTarget
    /// release.
    /// </summary>
    internal static unsafe void ReleaseCalculationsDone(ztfCalculationsDone* b)
    {
        ReleaseCommandTarget((CCmdTarget*)b);
    }

    internal static unsafe void ReleasePreCondition(zafPreCondition* b)
    {
        ReleaseCommandTarget((CCmdTarget*)b);
    }

    /// <summary>
    /// This method and DestroyGoObject both end in eyu with the same pointer cast to std.go*.
    /// </summary>
    internal static unsafe void DisposePrintOptions(PrintOptions* b)
    {
        eyu((std.go*)b);
    }

    internal static unsafe void DestroyGnObject(std.gn* b)
    {
        eym((std.gn*)b);
    }

    internal static unsafe void DestroyHaObject(std.ha* b)
    {
        eyp((std.ha*)b);
    }

    internal static unsafe void DestroyGoObject(std.go* b)
    {
        eyu((std.go*)b);
    }

    internal static unsafe void DestroyIgObject(std.ig* b)
    {
        eyy((std.ig*)b);
    }

    internal static unsafe void DestroyGpObject(std.gp* b)
    {
        ezc((std.gp*)b);
    }

    /// <summary>
    /// Only when the two pointers differ does it call eql on b, with true and 0, followed by eqb
    /// from _Right. Assigning a list to itself therefore runs neither call.
    /// </summary>
    internal static unsafe std.ae* AssignListWithClear(std.ae* b, std.ae* _Right)
    {
        if ((nint)b != (nint)_Right)
        {
            eql(b, true, 0uL);
            eqb(b, _Right);
        }
        return b;
    }

    internal static unsafe std.hy* CopyHaToHy(std.ha* b, std.hy* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    internal static unsafe void DeleteIpObject(std.ip* b)
    {
        eqj(*(long*)b, 1uL, 96uL);
    }

    internal static unsafe std.hz* CopyGpToHz(std.gp* b, std.hz* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    internal static unsafe std.iv* CopyIbToIv(std.ib* b, std.iv* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    internal static unsafe void ReleaseJdLock(Dot.Threading.jd.LockThread* b)
    {
    }

    internal static unsafe void ReleaseJfLock(Dot.Threading.jf.LockThread* b)
    {
    }

    internal static unsafe void ReleaseJhLock(Dot.Threading.jh.LockThread* b)
    {
    }

    internal static unsafe void ReleaseJkLock(Dot.Threading.jk.LockThread* b)
    {
    }

    /// <summary>
    /// Allocates 16 bytes and, if that succeeds, initializes them through gfe. flag is set only
    /// after gfe returns, so if gfe throws, the finally block frees the 16-byte block with the
    /// sized delete. A null allocation returns null without calling gfe.
    /// </summary>
    internal static unsafe InterviewEvents* CreateInterviewEvents()
    {
        InterviewEvents* b = (InterviewEvents*)@new(16uL);
        bool flag = false;
        InterviewEvents* result;
        try
        {
            if (b != null)
            {
                result = gfe((InterviewEvents*)b);
                flag = true;
                return result;
            }
            result = null;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*)b, 16uL);
            }
        }
        return result;
    }

    internal static unsafe void ReleaseIjLock(Dot.Threading.ij.LockThread* b)
    {
    }

    internal static unsafe void ReleaseIlLock(Dot.Threading.il.LockThread* b)
    {
    }

    internal static unsafe void ReleaseJmLock(Dot.Threading.jm.LockThread* b)
    {
    }

    internal static unsafe void ReleaseJoLock(Dot.Threading.jo.LockThread* b)
    {
    }

    internal static unsafe void FreeRawMemory(void* p)
    {
        delete(p);
    }

    internal static unsafe void ReleaseXsltDocument(Intuit.Dalvevik.Pta.XML.IXSLTDocument* b)
    {
    }

    internal static unsafe void ReleaseXmlDocumentInterface(Intuit.Dalvevik.Pta.XML.IXMLDocument* b)
    {
    }

    /// <summary>
    /// Same guarded-construction pattern as CreateInterviewEvents, but with a 48-byte block
    /// initialized by fdf. The concrete pointer is returned cast to the IXSLTDocument interface
    /// pointer.
    /// </summary>
    internal static unsafe Intuit.Dalvevik.Pta.XML.IXSLTDocument* CreateXsltDocument(Intuit.Dalvevik.Pta.XML.libXSLTDocument_Factory* b)
    {
        Intuit.Dalvevik.Pta.XML.libXSLTDocument* c = (Intuit.Dalvevik.Pta.XML.libXSLTDocument*)@new(48uL);
        bool e = false;
        Intuit.Dalvevik.Pta.XML.libXSLTDocument* result;
        try
        {
            if (c != null)
            {
                result = fdf((Intuit.Dalvevik.Pta.XML.libXSLTDocument*)c);
                e = true;
                return (Intuit.Dalvevik.Pta.XML.IXSLTDocument*)result;
            }
            result = null;
            e = true;
        }
        finally
        {
            if (!e)
            {
                delete((void*)c, 48uL);
            }
        }
        return (Intuit.Dalvevik.Pta.XML.IXSLTDocument*)result;
    }

    internal static unsafe void ReleaseXmlNodeInterface(Intuit.Dalvevik.Pta.XML.IXMLNode* b)
    {
    }

    /// <summary>
    /// File.Create creates or overwrites fileName, using pdf.Length as the buffer size, and the
    /// bytes are written one at a time. Any exception, including a null pdf, is logged by message
    /// and not rethrown. An open stream is closed, which can leave a partly written file, and the
    /// failure text is returned.
    /// </summary>
    internal static string LogPdfFile(byte[] pdf, string fileName)
    {
        FileStream fileStream = null;
        try
        {
            fileStream = System.IO.File.Create(fileName, pdf.Length);
            byte[] array = pdf;
            for (int i = 0; i < array.Length; i++)
            {
                byte value = array[i];
                fileStream.WriteByte(value);
            }
            fileStream.Flush();
            fileStream.Close();
            return "Pdf File saved in: " + fileName;
        }
        catch (Exception ex)
        {
            if (fileStream != null)
            {
                fileStream.Close();
            }
            Logger.Instance().Error(ex.Message);
        }
        return "Pdf File unable to be saved";
    }

    internal static unsafe void ReleaseTaxData(ITaxData* b)
    {
    }

    /// <summary>
    /// Releases through the MappingContentBase base type by way of fdz.
    /// </summary>
    internal static unsafe void ReleaseIncrementalMappingContent(Intuit.Dalvevik.Pta.ExportMapping.IncrementalLoadingMappingContent* b)
    {
        fdz((Intuit.Dalvevik.Pta.ExportMapping.MappingContentBase*)b);
    }

    internal static unsafe void ReleaseXsltLibrary(Intuit.Dalvevik.Pta.XML.libXSLTLibrary* b)
    {
    }

    internal static unsafe void ReleaseXsltInterface(Intuit.Dalvevik.Pta.XML.IXSLT* b)
    {
    }

    /// <summary>
    /// The holder keeps an object address in its first word. A null address skips both steps.
    /// Otherwise the node is released before its 8-byte block is deleted, so the release routine
    /// runs on memory that is still allocated. The holder word is not reset afterwards.
    /// </summary>
    internal static unsafe void DestroyKeObject(std.ke* b)
    {
        XmlNode* ptr = (XmlNode*)(*(long*)b);
        if (ptr != null)
        {
            ReleaseXmlNode(ptr);
            delete((void*)ptr, 8uL);
        }
    }

    /// <summary>
    /// Same pattern as DestroyKeObject, but the stylesheet block is freed as 16 bytes.
    /// </summary>
    internal static unsafe void DestroyStylesheetHolder(std.kh* b)
    {
        xslt.stylesheet* ptr = (xslt.stylesheet*)(*(long*)b);
        if (ptr != null)
        {
            ReleaseStylesheet(ptr);
            delete((void*)ptr, 16uL);
        }
    }

    internal static unsafe void DestroyXmlDocumentHolder(std.ki* b)
    {
        xml.document* ptr = (xml.document*)(*(long*)b);
        if (ptr != null)
        {
            ReleaseXmlDocument(ptr);
            delete((void*)ptr, 8uL);
        }
    }

    internal static unsafe void DestroyTreeParserHolder(std.kj* b)
    {
        xml.tree_parser* ptr = (xml.tree_parser*)(*(long*)b);
        if (ptr != null)
        {
            ReleaseTreeParser(ptr);
            delete((void*)ptr, 8uL);
        }
    }

    internal static unsafe std.kk* CopyKmToKk(std.km* b, std.kk* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    internal static unsafe std.kn* CopyGpToKn(std.gp* b, std.kn* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    internal static unsafe void DeleteKoObject(std.ko* b)
    {
        eqj(*(long*)b, 1uL, 96uL);
    }

    internal static unsafe void DeleteKpObject(std.kp* b)
    {
        eqj(*(long*)b, 1uL, 112uL);
    }

    internal static unsafe std.iv* CopyKfToIv(std.kf* b, std.iv* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    internal static unsafe std.kt* CopyKgToKt(std.kg* b, std.kt* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe StateYOYTransfer* GetStateYOYTransfer(StateYOYTransfer* b)
    {
        return b;
    }

    internal static unsafe void ReleaseStateYOYTransfer(StateYOYTransfer* b)
    {
    }

    internal static unsafe void ReleaseLjObject(std.lj* b)
    {
    }

    internal static unsafe void ReleaseLkObject(std.lk* b)
    {
    }

    /// <summary>
    /// After eqj runs, the first word is zeroed, so a later call passes 0 rather than the old
    /// address.
    /// </summary>
    internal static unsafe void DeleteLhObject(std.lh* b)
    {
        eqj(*(long*)b, 1uL, 16uL);
        *(long*)b = 0L;
    }

    internal static unsafe void DeleteLiObject(std.li* b)
    {
        eqj(*(long*)b, 1uL, 16uL);
        *(long*)b = 0L;
    }

    internal static unsafe void ReleaseDocumentContainer(IDocumentContainer* b, DocumentContainerToken* A_0)
    {
    }

    /// <summary>
    /// Returns true for every classId.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ShouldSkipClass(SoldaRix.SkipPersistentObjectFilter* b, int classId)
    {
        return true;
    }

    /// <summary>
    /// Returns constant answers: A and B always report false, and C always reports true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SkipPersistentObjectA(SoldaRix.SkipPersistentObjectFilter* b)
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SkipPersistentObjectB(SoldaRix.SkipPersistentObjectFilter* b)
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SkipPersistentObjectC(SoldaRix.SkipPersistentObjectFilter* b)
    {
        return true;
    }

    internal static unsafe void ReleaseTransferResults(TaxDocumentTransferResults* b)
    {
        ezc((std.gp*)b);
    }

    internal static unsafe void ReleaseMfObject(Dot.mf* b)
    {
    }

    internal static unsafe void ReleaseMgTraits(Dot.Traits.mg* b)
    {
    }

    internal static unsafe void ReleaseJdThread(Dot.Threading.jd* b)
    {
    }

    internal static unsafe void ReleaseJeObject(Dot.je* b)
    {
    }

    internal static unsafe void ReleaseMjObject(Dot.mj* b)
    {
    }

    internal static unsafe void ReleaseMkTraits(Dot.Traits.mk* b)
    {
    }

    internal static unsafe void ReleaseJfThread(Dot.Threading.jf* b)
    {
    }

    internal static unsafe void ReleaseJgObject(Dot.jg* b)
    {
    }

    /// <summary>
    /// Converts the AppManager bool to 1 or 0 and passes false for the backup flag; the next method
    /// is identical apart from passing true.
    /// </summary>
    internal static unsafe int FireSaveTaxReturnNoBackup(zapPersonalFileIO* b, zpError* err, zafDocument* pActiveDoc)
    {
        return ((!SoldaRix.AppManager.Instance().FireSaveTaxReturn(false)) ? 0 : 1);
    }

    internal static unsafe int FireSaveTaxReturnWithBackup(zapPersonalFileIO* b, zpError* err, zafDocument* pActiveDoc)
    {
        return ((!SoldaRix.AppManager.Instance().FireSaveTaxReturn(true)) ? 0 : 1);
    }

    /// <summary>
    /// Returns true only if ObtainLockingMechanism("prd.ini") returns true. A false result and an
    /// exception end the same way: an exception is logged first, then the trace line is written and
    /// false is returned.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ProductSetup(zafString* rINI)
    {
        try
        {
            if (TVInterop.ObtainLockingMechanism("prd.ini"))
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            Logger.Instance().Error(ex);
        }
        Logger.Instance().Trace("zapApp::ManagedVerifyConfigurationSignature() - failed");
        return false;
    }

    internal static unsafe void ReleaseCObject(CObject* b)
    {
    }

    /// <summary>
    /// Calls fpr and hands its result straight to RaiseCloseAllForms.
    /// </summary>
    internal static unsafe void ActivateDocument(zapDoc* b)
    {
        RaiseCloseAllForms(fpr());
    }

    /// <summary>
    /// Reports 1 whatever the arguments are.
    /// </summary>
    internal static unsafe int LoadDocumentResult(zapDoc* b, zccLoadError* rLoadError, ATL.fc* strError)
    {
        return 1;
    }

    /// <summary>
    /// A non-zero document state takes the early path: a refresh with both flags forced to 0,
    /// ignoring the caller's flags. State 0 runs heg, then heh, then UpdateDocumentView with the
    /// caller's two flags, in that order.
    /// </summary>
    internal static unsafe void ApplyDocumentUpdate(zapDoc* b, short bUpdateCurrentDir, short bUpdateRecentFileList)
    {
        if (GetDocumentState((ztfDocument*)b) != 0)
        {
            RefreshDocumentView((zafDocument*)b, 0, 0);
            return;
        }
        heg((ztfDocument*)b);
        heh((ztfDocument*)b);
        UpdateDocumentView((ztfDocument*)b, bUpdateCurrentDir, bUpdateRecentFileList);
    }

    internal static unsafe void ReleaseIhObject(Dot.ih* b)
    {
    }

    internal static unsafe void ReleaseIiTraits(Dot.Traits.ii* b)
    {
    }

    internal static unsafe void ReleaseIjThread(Dot.Threading.ij* b)
    {
    }

    internal static unsafe void ReleaseIkObject(Dot.ik* b)
    {
    }

    /// <summary>
    /// Same guarded 16-byte construction as CreateInterviewEvents, with fxb as the initializer.
    /// </summary>
    internal static unsafe FormsEvents* CreateFormsEvents()
    {
        FormsEvents* b = (FormsEvents*)@new(16uL);
        bool flag = false;
        FormsEvents* result;
        try
        {
            if (b != null)
            {
                result = fxb((FormsEvents*)b);
                flag = true;
                return result;
            }
            result = null;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*)b, 16uL);
            }
        }
        return result;
    }

    internal static unsafe void* AllocateMemory(ulong nSize)
    {
        return @new(nSize);
    }

    internal static unsafe void ReleaseAfCommandTarget(zafCommandTarget* b)
    {
        ReleaseCommandTarget((CCmdTarget*)b);
    }

    /// <summary>
    /// -2147024882 is the only value that goes to AfxThrowMemoryException. Nothing tests hr for
    /// success, so the method ends with AfxThrowOleException for every input, including 0.
    /// </summary>
    internal static void ThrowIfFailed(int hr)
    {
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }

    /// <summary>
    /// Passes the address of fry to _atexit_m so that it is registered as an exit callback.
    /// </summary>
    internal static unsafe void RegisterExitHandler()
    {
        _atexit_m(&fry);
    }

    internal static unsafe void UpdateProgressAnimation(zafProgressBox* b, ushort idAnimationIcon)
    {
    }

    /// <summary>
    /// Releases the lookup table through fst, cast to std.oq*.
    /// </summary>
    internal static unsafe void ReleaseLookupTable(zLookupTable* b)
    {
        fst((std.oq*)b);
    }

    internal static unsafe std.oo* CopyOpToOo(std.op* b, std.oo* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    internal static unsafe void DestroyOpObject(std.op* b)
    {
        fss((std.op*)b);
    }

    internal static unsafe void ReleaseMiscFieldValues(zefMiscFieldValues* b)
    {
        ReleaseFormSetInfo((zefFormSetInfo*)b);
    }

    /// <summary>
    /// Reads the myEntitledEdition field of the shared entitlement instance directly.
    /// </summary>
    internal static uint EntitlementEntitledEdtion()
    {
        return EntitlementInterop.EntitlementImpl.Instance().myEntitledEdition;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EntitlementEntitledToTrial()
    {
        // Builds a new TrialItem for each query and passes it to IsEntitled.
        return EntitlementInterop.EntitlementImpl.Instance().IsEntitled(new TrialItem());
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool UpdateEFileCount(int value)
    {
        return EntitlementInterop.EntitlementImpl.Instance().UpdateEFileCount(value);
    }

    internal static void TaxReturnProjectCreated()
    {
        EntitlementInterop.EntitlementImpl.Instance().TaxReturnProjectCreated();
    }

    internal static unsafe std.ox* CopyPbToOx(std.pb* b, std.ox* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    internal static unsafe void DeletePeObject(std.pe* b)
    {
        eqj(*(long*)b, 1uL, 72uL);
    }

    /// <summary>
    /// Forwards all seven arguments unchanged to the native SetNamedFieldValue;
    /// createFormIfNotExtant keeps its one-byte bool marshalling.
    /// </summary>
    internal static unsafe void SetFormFieldValue(zccFormSet* b, zctFormSet.NamedFieldAddressType type, zpString* name, zpString* value, [MarshalAs(UnmanagedType.U1)] bool createFormIfNotExtant, ushort element, ushort fva)
    {
        SetNamedFieldValue((zccFormSet*)b, type, (zpString*)name, (zpString*)value, createFormIfNotExtant, element, fva);
    }
}
