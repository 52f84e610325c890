// Stand-in for the native tax engine's application object (the MFC app behind folder 012): the
// active return, the recent-file list, the command table with its posted-command queue, and the
// calls back into the managed host that the native app makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TaxEngine
{
    /// <summary>The calls the native app makes into the managed side.</summary>
    public interface IEngineHost
    {
        bool CmdMsg(int id, int code);
        bool SaveTaxReturn(bool backup);
        bool NewTaxReturn(string templateId);
        bool OpenTaxReturn(string fileName);
        bool CloseTaxReturn();
        bool AppClosing();
        void AppClosed();
        void Progress(string prompt, int current, int total);
        void CalculationsDone();
        /// <summary>The engine shows a form (a linked copy) or the statement of an itemized field.</summary>
        void DisplayForm(string formAddress, int fieldIndex, int elementIndex);
        void DisplayItemization(string formAddress);
    }

    /// <summary>Command ids of the engine's command table (MFC's standard ids for the File menu).</summary>
    public static class CommandIds
    {
        public const uint FileNew = 0xE100;
        public const uint FileOpen = 0xE101;
        public const uint FileClose = 0xE102;
        public const uint FileSave = 0xE103;
        public const uint FileSaveAs = 0xE104;
        public const uint FileMru1 = 0xE110;
        public const uint AppExit = 0xE141;
        public const uint StartPdf = 30028;
        public const uint FinalReview = 10021;
        public const uint ViewTaxSummary = 32824;
        public const uint ViewHistory = 32825;
        public const uint BackgroundCalcs = 12219;
        public const uint RevertToSaved = 20030;
        public const uint CrashPostMessage = 12254;
        public const uint ClearEFileCounter = 12243;
        public const uint ClearEFileInfo = 12244;
        public const uint EFileTransmitted = 12086;
        public const uint EFilePotentiallyFiled = 12087;
    }

    public sealed class EngineApp
    {
        private const int MaxRecentFiles = 4;
        private static EngineApp current;

        private readonly Queue<uint> myPosted = new Queue<uint>();
        private readonly Dictionary<uint, Func<bool>> myEnabled = new Dictionary<uint, Func<bool>>();
        private readonly Dictionary<uint, Action> myHandlers = new Dictionary<uint, Action>();
        private string myPassword;
        private bool myCalcsPending;
        private InterviewEngine myInterview;
        private bool myAutoSavePending;

        /// <summary>The engine of this process; made on first use over the default data folder.</summary>
        public static EngineApp Current
        {
            get
            {
                if (current == null)
                {
                    current = new EngineApp(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TaxEngine"));
                }
                return current;
            }
            set { current = value; }
        }

        public EngineApp(string dataFolder)
        {
            DataFolder = dataFolder;
            Directory.CreateDirectory(dataFolder);
            Data = EngineData.Load(EngineData.DefaultPath);
            CalcsOn = true;
            Log = new List<string>();
            Parameters = new Dictionary<string, int>();
            ABTestInfo = new Dictionary<string, string>();
            BuildCommandTable();
        }

        public EngineData Data { get; private set; }
        public string DataFolder { get; private set; }
        public IEngineHost Host { get; set; }
        public IntPtr MainWindow { get; set; }
        public TaxReturn ActiveReturn { get; private set; }
        public bool Closed { get; private set; }
        public bool CalcsOn { get; private set; }
        public bool DebugWindowEnabled { get; set; }
        public bool DebugWindowVisible { get; set; }
        public uint ProductVariant { get; set; }
        /// <summary>The engine's product-model parameters (e.g. "ProductModel.autoSaveDisabled").</summary>
        public Dictionary<string, int> Parameters { get; private set; }
        /// <summary>The A/B test assignments the engine runs with (test name to variant).</summary>
        public Dictionary<string, string> ABTestInfo { get; private set; }
        /// <summary>The step-by-step interview over the active return.</summary>
        public InterviewEngine Interview
        {
            get { return myInterview ?? (myInterview = new InterviewEngine(this)); }
        }
        /// <summary>What the engine's trace window shows: one line per command it ran.</summary>
        public List<string> Log { get; private set; }
        /// <summary>The amount the refund monitor shows (negative means owed).</summary>
        public decimal RefundMonitorAmount { get; private set; }
        public event EventHandler RefundMonitorUpdated;
        /// <summary>Raised when pending calculations of the active return have run.</summary>
        public event EventHandler CalculationsCompleted;

        public void SendToRefundMonitor(decimal amount)
        {
            RefundMonitorAmount = amount;
            EventHandler handler = RefundMonitorUpdated;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #region Returns
        public TaxReturn NewReturn(string templateId)
        {
            ReturnTemplate template = templateId == null ? Data.DefaultTemplate : Data.FindTemplate(templateId);
            if (template == null) throw new ArgumentException("No template " + templateId);
            SetActive(TaxReturn.Create(template), null);
            return ActiveReturn;
        }

        public TaxReturn OpenReturn(string path, string password)
        {
            Progress("Opening " + Path.GetFileName(path), 0, 1);
            TaxReturn r = TaxReturn.Load(path, Data, password);
            SetActive(r, password);
            AddToRecentFiles(path);
            Progress("Opening " + Path.GetFileName(path), 1, 1);
            return r;
        }

        /// <summary>
        /// Opens the recovery copy left by a session that ended without closing its return: the
        /// return belongs to its original file again and keeps its unsaved changes.
        /// </summary>
        public TaxReturn OpenRecovery(string password)
        {
            ReturnFileInfo info = TaxReturn.ReadInfo(RecoveryPath, Data);
            TaxReturn r = TaxReturn.Load(RecoveryPath, Data, password);
            r.FilePath = string.IsNullOrEmpty(info.Original) ? null : info.Original;
            r.Modified = true;
            SetActive(r, password);
            File.Delete(RecoveryPath);
            return r;
        }

        /// <summary>The auto-saved copy of the open return; it outlives a session that ends without closing it.</summary>
        public string RecoveryPath
        {
            get { return Path.Combine(DataFolder, "recovery.xml"); }
        }

        /// <summary>Writes the recovery copy when the return changed since the last one (unless auto-save is off).</summary>
        public void AutoSave()
        {
            int disabled;
            if (myAutoSavePending && ActiveReturn != null && !(Parameters.TryGetValue("ProductModel.autoSaveDisabled", out disabled) && disabled != 0))
            {
                ActiveReturn.SaveRecovery(RecoveryPath);
                myAutoSavePending = false;
            }
        }

        /// <summary>Saves the active return to path, or to its own file when path is null.</summary>
        public void SaveReturn(string path)
        {
            if (ActiveReturn == null) throw new InvalidOperationException("No return is open.");
            path = path ?? ActiveReturn.FilePath;
            if (path == null) throw new InvalidOperationException("The return has no file yet.");
            Progress("Saving " + Path.GetFileName(path), 0, 1);
            ActiveReturn.Save(path);
            File.Delete(RecoveryPath);
            myAutoSavePending = false;
            AddToRecentFiles(path);
            Progress("Saving " + Path.GetFileName(path), 1, 1);
        }

        /// <summary>Copies a prior-year return's values into the active return.</summary>
        public int TransferFrom(string path, string password)
        {
            if (ActiveReturn == null) throw new InvalidOperationException("No return is open.");
            return ActiveReturn.TransferFrom(TaxReturn.Load(path, Data, password));
        }

        public void CloseReturn()
        {
            SetActive(null, null);
        }

        private void SetActive(TaxReturn r, string password)
        {
            if (ActiveReturn != null) ActiveReturn.FieldChanged -= OnFieldChanged;
            // Closing or replacing a return ends its session: its recovery copy goes.
            if (ActiveReturn != null) File.Delete(RecoveryPath);
            myAutoSavePending = false;
            ActiveReturn = r;
            myPassword = password;
            if (r != null)
            {
                r.FieldChanged += OnFieldChanged;
                myCalcsPending = true;
            }
        }

        private void OnFieldChanged(object sender, FieldChangedEventArgs e)
        {
            myCalcsPending = true;
            myAutoSavePending = true;
        }

        private void Progress(string prompt, int current, int total)
        {
            if (Host != null) Host.Progress(prompt, current, total);
        }

        public IList<string> RecentFiles
        {
            get
            {
                string file = Path.Combine(DataFolder, "recent.txt");
                return File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Length > 0).ToList() : new List<string>();
            }
        }

        public void AddToRecentFiles(string path)
        {
            List<string> files = RecentFiles.ToList();
            path = Path.GetFullPath(path);
            files.RemoveAll(f => string.Equals(f, path, StringComparison.OrdinalIgnoreCase));
            files.Insert(0, path);
            File.WriteAllLines(Path.Combine(DataFolder, "recent.txt"), files.Take(MaxRecentFiles).ToArray());
            List<string> known = KnownReturns.ToList();
            known.RemoveAll(f => string.Equals(f, path, StringComparison.OrdinalIgnoreCase));
            known.Insert(0, path);
            File.WriteAllLines(Path.Combine(DataFolder, "returns.txt"), known.ToArray());
        }

        /// <summary>Every return file this engine opened or saved, the most recently used first.</summary>
        public IList<string> KnownReturns
        {
            get
            {
                string file = Path.Combine(DataFolder, "returns.txt");
                return File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Length > 0).ToList() : new List<string>();
            }
        }

        /// <summary>Drops a return from the engine's lists (recent files, known returns); true when it was listed.</summary>
        public bool ForgetReturn(string path)
        {
            path = Path.GetFullPath(path);
            bool listed = false;
            foreach (string name in new[] { "recent.txt", "returns.txt" })
            {
                string file = Path.Combine(DataFolder, name);
                if (!File.Exists(file)) continue;
                List<string> files = File.ReadAllLines(file).ToList();
                listed |= files.RemoveAll(f => string.Equals(f, path, StringComparison.OrdinalIgnoreCase)) > 0;
                File.WriteAllLines(file, files.ToArray());
            }
            return listed;
        }
        #endregion

        #region Commands
        private void BuildCommandTable()
        {
            Func<bool> always = () => true;
            Func<bool> withReturn = () => ActiveReturn != null;
            Add(CommandIds.FileNew, always, () => Host.NewTaxReturn(Data.DefaultTemplate.Id));
            Add(CommandIds.FileClose, withReturn, () => Host.CloseTaxReturn());
            Add(CommandIds.FileSave, withReturn, () => Host.SaveTaxReturn(false));
            Add(CommandIds.FileSaveAs, withReturn, () => Host.SaveTaxReturn(true));
            for (int i = 0; i < MaxRecentFiles; i++)
            {
                int n = i;
                Add(CommandIds.FileMru1 + (uint)i, () => RecentFiles.Count > n, () => Host.OpenTaxReturn(RecentFiles[n]));
            }
            Add(CommandIds.AppExit, always, () => { if (Host == null || Host.AppClosing()) Close(); });
            Add(CommandIds.BackgroundCalcs, always, () => CalcsOn = !CalcsOn);
            Add(CommandIds.RevertToSaved, () => ActiveReturn != null && ActiveReturn.FilePath != null,
                () => SetActive(TaxReturn.Load(ActiveReturn.FilePath, Data, myPassword), myPassword));
            Add(CommandIds.CrashPostMessage, always, () => { throw new AccessViolationException("Crash test of the native engine."); });
            Add(CommandIds.ClearEFileCounter, withReturn, () => ActiveReturn.Properties.Remove("EFile.Count"));
            Add(CommandIds.ClearEFileInfo, withReturn, () =>
            {
                foreach (string key in ActiveReturn.Properties.Keys.Where(k => k.StartsWith("EFile.")).ToList()) ActiveReturn.Properties.Remove(key);
            });
            Add(CommandIds.EFileTransmitted, withReturn, () => ActiveReturn.Properties["EFile.Transmitted"] = "true");
            Add(CommandIds.EFilePotentiallyFiled, withReturn, () => ActiveReturn.Properties["EFile.PotentiallyFiled"] = "true");
            // The engine's own views: they need a return.
            foreach (uint id in new uint[] { CommandIds.ViewTaxSummary, CommandIds.ViewHistory })
            {
                Add(id, withReturn, () => { });
            }
            Add(CommandIds.FinalReview, withReturn, () => Interview.FinalReview());
            // The engine's debug tools: they need a return and only show in the trace.
            foreach (KeyValuePair<uint, string> tool in DebugTools)
            {
                Add(tool.Key, withReturn, () => { });
            }
        }

        /// <summary>The debug menu of the engine: command id and name.</summary>
        public static readonly KeyValuePair<uint, string>[] DebugTools =
        {
            Tool(12216, "Calculation debugger"), Tool(12217, "Save in ASCII format"), Tool(12229, "Copy tag debug"), Tool(12230, "Calculation tests"),
            Tool(12231, "File diff"), Tool(12232, "Verify form links"), Tool(12233, "Update date fields"), Tool(12255, "Current e-file status"),
            Tool(12256, "Current e-file token"), Tool(21014, "Interview bounds check"), Tool(21016, "Diagnostics bounds check"),
            Tool(21017, "Show current group"), Tool(21019, "Refresh topic list"), Tool(21032, "Dump EasyStep history"),
            Tool(21034, "Interview show cells"), Tool(21036, "Dump interview history"), Tool(22535, "Pick IDO file"),
            Tool(23900, "Credit card token"), Tool(24684, "Test critical section"), Tool(25500, "Test calculation debugger 2"),
            Tool(30500, "Pro review debug")
        };

        private static KeyValuePair<uint, string> Tool(uint id, string name)
        {
            return new KeyValuePair<uint, string>(id, name);
        }

        private void Add(uint id, Func<bool> enabled, Action handler)
        {
            myEnabled[id] = enabled;
            myHandlers[id] = handler;
        }

        /// <summary>The command's update handler: false for an id the engine has no handler for.</summary>
        public bool IsCommandEnabled(uint id)
        {
            Func<bool> enabled;
            return !Closed && myEnabled.TryGetValue(id, out enabled) && enabled();
        }

        public void PostCommand(uint id)
        {
            myPosted.Enqueue(id);
        }

        /// <summary>
        /// Routes one command: the managed side sees it first; otherwise the engine runs it, but,
        /// as MFC does, not when its update handler has disabled it.
        /// </summary>
        public bool ExecuteCommand(uint id)
        {
            if (Host != null && Host.CmdMsg((int)id, 0))
            {
                return true;
            }
            if (!IsCommandEnabled(id))
            {
                Log.Add("not executing disabled command " + id);
                return false;
            }
            Log.Add("command " + id);
            myHandlers[id]();
            return true;
        }

        /// <summary>The idle pass of the message loop: runs the posted commands, then pending calculations.</summary>
        public void OnIdle()
        {
            while (myPosted.Count > 0 && !Closed)
            {
                ExecuteCommand(myPosted.Dequeue());
            }
            if (CalcsOn)
            {
                CompleteCalculations();
            }
            AutoSave();
        }

        /// <summary>Runs the calculations a change left pending; the host hears when they are done.</summary>
        public void CompleteCalculations()
        {
            if (myCalcsPending && ActiveReturn != null)
            {
                myCalcsPending = false;
                if (Host != null) Host.CalculationsDone();
                EventHandler handler = CalculationsCompleted;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        /// <summary>Shuts the engine down without asking (the host has already agreed).</summary>
        public void Close()
        {
            if (Closed) return;
            Closed = true;
            myPosted.Clear();
            SetActive(null, null);
            if (Host != null) Host.AppClosed();
        }
        #endregion
    }
}
