// Stand-in for the native tax engine's classes that folder 012 calls by name: the default
// document, credentials, product-model parameters, the property-map registry and the PDF print
// proxy. Compiled into 012's assembly.
using System;
using System.Collections.Generic;
using TaxEngine;

internal static class TaxDocument
{
    private static IntPtr handle;

    /// <summary>The active return, or null when none is open.</summary>
    internal static unsafe ztfDocument* GetDefaultTaxDocument()
    {
        TaxReturn r = EngineApp.Current.ActiveReturn;
        if (r == null)
        {
            return null;
        }
        if (handle == IntPtr.Zero)
        {
            handle = NativeHeap.Alloc(8);
        }
        NativeHeap.Set(handle, r);
        return (ztfDocument*)handle;
    }
}

internal static class AuthenticationWrapper
{
    internal static unsafe void DestroyCredentials(ztfDocument* document)
    {
        Module1.GetReturn(document).SetPassword(null);
    }
}

internal static class TTXDocData_JETC
{
    internal static void SetParameter_ProductModel_autoSaveDisabled(int value)
    {
        EngineApp.Current.Parameters["ProductModel.autoSaveDisabled"] = value;
    }
}

internal static class ManagedFacadeBaseFunctions
{
    internal static unsafe void* myTkePropertyMapProvider;
}

internal static class ServiceManager_MarshaC
{
    private static readonly HashSet<IntPtr> providers = new HashSet<IntPtr>();

    internal static bool IsRegistered(IntPtr provider) { return providers.Contains(provider); }

    internal static unsafe void RegisterTkePropertyMap(void* provider) { providers.Add((IntPtr)provider); }

    internal static unsafe void UnregisterTkePropertyMap(void* provider) { providers.Remove((IntPtr)provider); }
}

namespace Intuit.Dalvevik.Pta.Print
{
    /// <summary>The engine's PDF print service: print lists and PDF jobs from form markup.</summary>
    internal class PrintProxy
    {
        private static PrintProxy instance;

        internal static void Initialize()
        {
            if (instance == null)
            {
                instance = new PrintProxy();
            }
        }

        internal static PrintProxy Instance()
        {
            if (instance == null)
            {
                throw new System.InvalidOperationException("PrintProxy.Initialize was not called.");
            }
            return instance;
        }

        internal unsafe void GetPdfPrintList(std.ae* printListML, std.ae* formML, std.ae* appPrintListML, PdfPrintListOptions* options)
        {
            Module1.SetString(printListML, PrintEngine.GetPrintList(Module1.GetString(formML), Module1.GetString(appPrintListML)));
        }

        internal unsafe void GetPdfPrintJob(Intuit.Dalvevik.Pta.bm* pdf, std.ae* formML, std.ae* appPrintListML, PdfPrintOptions* pdfOptions, PdfPrintListOptions* listOptions)
        {
            string formMarkup = Module1.GetString(formML);
            NativeHeap.Set((IntPtr)pdf, PrintEngine.GetPdf(formMarkup, PrintEngine.GetPrintList(formMarkup, Module1.GetString(appPrintListML))));
        }

        internal unsafe void GetPdfPrintJob(Intuit.Dalvevik.Pta.bm* pdf, std.ae* formML, std.ae* printList, PdfPrintOptions* pdfOptions)
        {
            NativeHeap.Set((IntPtr)pdf, PrintEngine.GetPdf(Module1.GetString(formML), Module1.GetString(printList)));
        }
    }
}
