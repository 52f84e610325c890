/*
 * Runs the engine's managed shell and its native-facing entry points against an EngineApp rooted
 * in a temporary folder created for each test. The constructor installs that engine as
 * EngineApp.Current and resets the AppManager singleton; Dispose resets it again and deletes the
 * folder. Parallel test runs are switched off for the assembly because these singletons are
 * shared. The native-facing tests build structures on NativeHeap, pass raw pointers into Module1
 * and free the blocks afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using SoldaRix;
using TaxEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Engine.Tests
{
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// A new GUID-based name for each test instance keeps runs from seeing each other's files.
        /// </summary>
        private readonly string myFolder = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));
        private readonly EngineApp myEngine;

        public EngineTests()
        {
            EngineApp.Current = myEngine = new EngineApp(myFolder);
            // The shared AppManager is reset before use so that state from an earlier test does
            // not carry over.
            AppManager.Instance().Dispose();
        }

        public void Dispose()
        {
            AppManager.Instance().Dispose();
            Directory.Delete(myFolder, true);
        }

        [Fact]
        public void PostedCommandsRunOnIdleWhenEnabledAndRaiseTheShellEvents()
        {
            string file = Path.Combine(myFolder, "return.tax");
            AppManager app = AppManager.Instance();
            string created = null, opened = null;
            bool? savedAs = null;
            app.OnNewTaxReturnHandler += template => { created = template; myEngine.NewReturn(template); return true; };
            app.OnSaveTaxReturnHandler += saveAs => { savedAs = saveAs; myEngine.SaveReturn(file); return true; };
            app.OnOpenTaxReturnHandler += name => { opened = name; myEngine.OpenReturn(name, null); return true; };
            app.OnCloseTaxReturnHandler += () => { myEngine.CloseReturn(); return true; };
            // The command-message hook answers true only for this one id.
            app.OnCmdMsg += (id, code) => id == 57665;

            // Save needs an open return: the posted command is dropped.
            Assert.False(app.CommandTargetEnabled(CommandIds.FileSave));
            // Posting only queues the command. It is handled at the next DoIdle, and because Save
            // is disabled here it is dropped there and never reaches the save handler.
            app.PostCommandMessage(CommandIds.FileSave);
            app.DoIdle();
            Assert.Null(savedAs);

            app.PostCommandMessage(CommandIds.FileNew);
            // The handler has not run yet, because nothing happens until idle time.
            Assert.Null(created);
            app.DoIdle();
            Assert.Equal("S2009US1040PER", created);
            myEngine.ActiveReturn.SetValue("1040", 4, 0, "52000");
            Assert.True(app.CommandTargetEnabled(CommandIds.FileSave));
            // Save As calls the save handler with true.
            app.PostCommandMessage(CommandIds.FileSaveAs);
            app.DoIdle();
            Assert.True(savedAs);

            app.PostCommandMessage(CommandIds.FileClose);
            app.DoIdle();
            // Closing clears ActiveReturn, which disables Save again.
            Assert.Null(myEngine.ActiveReturn);
            Assert.False(app.CommandTargetEnabled(CommandIds.FileSave));

            // The recent-file command opens the saved file with its values.
            app.PostCommandMessage(CommandIds.FileMru1);
            // The first recent-file entry is the file saved above, passed to the handler as a full
            // path, and the reopened return still holds the value set before saving.
            app.DoIdle();
            Assert.Equal(Path.GetFullPath(file), opened);
            Assert.Equal("52000", myEngine.ActiveReturn.GetValue("1040", 4, 0));

            // The shell handles exit itself, so the engine stays up.
            app.PostCommandMessage(CommandIds.AppExit);
            app.DoIdle();
            Assert.False(myEngine.Closed);
        }

        [Fact]
        public void QrBarcodeDecodesToItsTextAndVerboseLogGoesToAFolderOnTheDesktop()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            // HOME is pointed at the test folder so that the desktop folder, and the verbose log
            // written with Module1.asc set, land inside it.
            Environment.SetEnvironmentVariable("HOME", myFolder);
            Module1.asc = true;
            try
            {
                TTWinBarcodeImageGenerator generator = TTWinBarcodeImageGenerator.GetInstance();
                byte[] png = generator.createBarcodeImageAsByteArray("BarcodeQR", "1040|2009|123-45-6789|52000", null);
                using (Bitmap image = new Bitmap(new MemoryStream(png)))
                {
                    // The round trip checks that decoding the generated PNG gives back exactly the
                    // input text.
                    Assert.Equal("1040|2009|123-45-6789|52000", new ZXing.BarcodeReader().Decode(image).Text);
                }
                // An unsupported symbology returns null rather than throwing.
                Assert.Null(generator.createBarcodeImageAsByteArray("BarcodeAztec", "text", null));

                string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                string[] logged = Directory.GetFiles(Path.Combine(desktop, "FpsVerboseLogging"));
                Assert.Contains(logged, f => f.EndsWith("_BarcodeImg.png"));
                // No entry next to the desktop folder may contain a backslash, which shows the log
                // path was built with the platform's own separator.
                Assert.DoesNotContain(Directory.GetFileSystemEntries(Path.GetDirectoryName(desktop)), e => e.Contains("\\"));
            }
            finally
            {
                // Restored in finally so that a failing assert does not leave logging on or HOME
                // changed for later tests.
                Module1.asc = false;
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }

        [Fact]
        public void GraphicControlShowsItsImage()
        {
            string file = Path.Combine(myFolder, "red.png");
            using (Bitmap red = new Bitmap(20, 10))
            {
                using (Graphics g = Graphics.FromImage(red)) g.Clear(Color.Red);
                red.Save(file);
            }
            // The second control already has the image's size, so loading it raises no resize.
            foreach (Size? startSize in new Size?[] { null, new Size(20, 10) })
            using (Form form = new Form())
            {
                EZCLRControls.zezCLRGraphicControl control = new EZCLRControls.zezCLRGraphicControl();
                // The first pass leaves the control at its default size.
                if (startSize.HasValue) control.Size = startSize.Value;
                form.Controls.Add(control);
                form.Show();
                control.ImageFilepath = file;
                // Loading the image resizes the control to the image's size.
                Assert.Equal(new Size(20, 10), control.Size);
                using (Bitmap shown = new Bitmap(20, 10))
                {
                    control.DrawToBitmap(shown, new Rectangle(0, 0, 20, 10));
                    // The centre pixel of the drawn control must be the image's red.
                    Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(10, 5).ToArgb());
                }
            }
        }

        [Fact]
        public unsafe void InterviewControlsAreLaidOutInTheScreenGrid()
        {
            // id, LAYOUT, span: a wide first control, one that follows it, a new row, a new column
            // back on the top row, and one stacked under it.
            zinControlBase[] controls =
            {
                new zinControlBase { id = 1, layout = (byte)LAYOUT.LAYOUT_LINE_START, span = 2 },
                new zinControlBase { id = 2, layout = (byte)LAYOUT.LAYOUT_LIST_ROW, span = 1 },
                new zinControlBase { id = 3, layout = (byte)LAYOUT.LAYOUT_LINE_END, span = 1 },
                new zinControlBase { id = 4, layout = (byte)LAYOUT.LAYOUT_LIST_SOURCE_START, span = 1 },
                new zinControlBase { id = 5, layout = (byte)LAYOUT.LAYOUT_LIST_STACKED, span = 1 },
            };
            Screens screens = null;
            EventHandler<InterviewControlsEventArgs> handler = (s, e) => screens = e.InterviewScreens;
            SoldaRix.Interview.Instance().CreateInterviewControls += handler;
            // fixed pins the array so that the pointers handed to the native side stay valid
            // during the calls.
            fixed (zinControlBase* first = controls)
            {
                IntPtr[] addresses = new IntPtr[controls.Length];
                for (int i = 0; i < addresses.Length; i++) addresses[i] = (IntPtr)(first + i);
                // Builds the dialog info that holds the five control pointers.
                IntPtr info = NativeHeap.New(addresses, 8);
                try
                {
                    Module1.CreateInterviewControls(null, (zinDialogInfo*)info, false);
                    // Looking up id 5 returns the address of array element 4, so the engine keeps
                    // pointers to the caller's structures rather than copies of them.
                    Assert.True(Module1.FindPrintControl(null, 5) == first + 4);
                }
                finally
                {
                    SoldaRix.Interview.Instance().CreateInterviewControls -= handler;
                    NativeHeap.Free(info);
                }
            }
            string cells = string.Join(" ", screens.ScreenList[0].Grid.CellList.Select(c => c.Row + ":" + c.Col + "+" + c.Span));
            // The expected grid is two rows of four columns, with the span-2 control in the first
            // cell of row 0.
            Assert.Equal("0:0+2 0:2+1 0:3+1 1:0+1 1:1+1 1:2+1 1:3+1", cells);
        }

        [Fact]
        public unsafe void DataVectorsKeepTheirOwnCopyByAddress()
        {
            IntPtr block = NativeHeap.Alloc(8);
            try
            {
                byte[] data = { 1, 2, 3, 4, 5 };
                Module1.AssignDataVector((ManagedDataVector*)block, data);
                // Changing the caller's array after assigning it must not show through, because
                // the vector holds its own copy of the bytes.
                data[0] = 9;
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, Module1.GetDataVectorBytes((ManagedDataVector*)block));
                Assert.Equal(5u, Module1.GetDataVectorLength((ManagedDataVector*)block));
            }
            finally
            {
                NativeHeap.Free(block);
            }
        }

        [Fact]
        public unsafe void ValuationRetrievalReachesTheRegisteredHandler()
        {
            string context = null;
            // The registered handler receives the call's context, and after null is registered,
            // retrieval returns false.
            ManagedFacade.DeductionsValuationImpl.Instance().RegisterValuationRetrievalHandler(c => { context = c.Context; return true; });
            Assert.True(Module1.RetrieveValuation(null));
            Assert.Equal("Invoked from TPS Interview", context);
            ManagedFacade.DeductionsValuationImpl.Instance().RegisterValuationRetrievalHandler(null);
            Assert.False(Module1.RetrieveValuation(null));
        }

        [Fact]
        public unsafe void PdfPrintListHasTheAskedFormsAndThePdfTheirValues()
        {
            TaxReturn r = myEngine.NewReturn(null);
            r.AddForm("W2");
            r.SetValue("W2", 2, 0, "52000");
            // The FormML and the requested print list are placed in native strings, and the engine
            // writes its result into printList.
            IntPtr formML = NativeHeap.New(r.ToFormML(), 32), appList = NativeHeap.New("<PrintList><Form address=\"W2\"/></PrintList>", 32);
            IntPtr printList = NativeHeap.Alloc(32), pdf = NativeHeap.Alloc(8);
            Module1.InitializePrintProxy(null);
            Module1.GetPdfPrintList2(null, (std.ae*)printList, (std.ae*)formML, (std.ae*)appList, null);
            // The returned list repeats the asked-for form and adds its title.
            Assert.Equal("<PrintList><Form address=\"W2\" title=\"Wage and tax statement\" /></PrintList>", NativeHeap.Get<string>(printList));

            Module1.GetPdfPrintJobSimple(null, (Intuit.Dalvevik.Pta.bm*)pdf, (std.ae*)formML, (std.ae*)printList, null);
            // The PDF bytes are read as text so that drawn strings can be searched for: the W2
            // wage value appears, and no 1040 form is printed.
            string text = Encoding.GetEncoding(28591).GetString(NativeHeap.Get<byte[]>(pdf));
            Assert.StartsWith("%PDF-1.4", text);
            Assert.Contains("(Wages: 52000) Tj", text);
            Assert.DoesNotContain("1040", text);
            string file = Path.Combine(myFolder, "return.pdf");
            // LogPdfFile writes the bytes to the given path and returns a message naming it.
            Assert.Equal("Pdf File saved in: " + file, Module1.LogPdfFile(NativeHeap.Get<byte[]>(pdf), file));
            foreach (IntPtr p in new[] { formML, appList, printList, pdf }) NativeHeap.Free(p);
        }

        [Fact]
        public unsafe void ProductSetupLocksOnlyASignedConfiguration()
        {
            // The .sha256 file beside prd.ini holds the uppercase hex SHA-256 of the file's bytes.
            string ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "prd.ini");
            File.WriteAllText(ini, "[Attributes]\r\nDeluxe=1\r\n");
            string digest;
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                digest = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(ini))).Replace("-", "");
            }
            File.WriteAllText(ini + ".sha256", digest);
            // The digest is taken before this line is added, so the file no longer matches it and
            // setup returns false; restoring the signed content makes it return true.
            File.AppendAllText(ini, "Premier=1\r\n");
            Assert.False(Module1.ProductSetup(null));
            File.WriteAllText(ini, "[Attributes]\r\nDeluxe=1\r\n");
            Assert.True(Module1.ProductSetup(null));
        }

        [Fact]
        public void EngineEntitlementQuestionsAnswerUnpaid()
        {
            // With no entitlement, both the trial check and the e-file count update answer false.
            Assert.False(Module1.EntitlementEntitledToTrial());
            Assert.False(Module1.UpdateEFileCount(1));
        }
    }
}
