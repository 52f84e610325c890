/*
 * Maps the model's runtimes, projects, group copies and container copies onto the tax engine's
 * templates and its single open return, keeping its own id-keyed tables of runtimes and projects.
 * A runtime records a tax year, and later calls check templates and return files against it. A
 * project pairs an id with the engine return it was made for; the save, transfer and copy-changing
 * calls go through Open, so they act only while that return is still the engine's active one.
 * Failures become ServiceOperationException, or the authentication variant for passwords, tagged
 * with the operation's name. HookEngine, called after a runtime or project is made and before
 * calculations, attaches the engine's calculation, refund-monitor and field-change events and
 * raises them again as this service's own events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Forms;
using TaxEngine;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// The tax data model over the tax engine. A runtime stands for the engine's templates of one
    /// tax year; a project stands for a return the engine opened. The engine keeps one return open
    /// at a time, so only the project of that return can be read, saved or changed.
    /// </summary>
    public class TaxDataModelService : ITaxDataModelService
    {
        /// <summary>
        /// Passed as the service name in every exception that Fail and Check build.
        /// </summary>
        private const string kServiceName = "TaxDataModelService";

        /// <summary>
        /// HRESULTs of a full disk (ERROR_HANDLE_DISK_FULL, ERROR_DISK_FULL).
        /// </summary>
        private static readonly int[] kDiskFull = { unchecked((int)0x80070027), unchecked((int)0x80070070) };

        /// <summary>
        /// Created on first read of Instance; myLock serializes that first creation.
        /// </summary>
        private static TaxDataModelService myInstance;
        private static readonly object myLock = new object();

        /// <summary>
        /// A project and the engine return it was made for.
        /// </summary>
        private class Entry
        {
            public TaxReturnProject Project;
            public TaxReturn Return;
        }

        /// <summary>
        /// Runtimes are keyed by ids "TDM&lt;n&gt;" and projects by "TRP&lt;n&gt;", and both take n
        /// from myCount, so the two tables never share a key.
        /// </summary>
        private readonly Dictionary<string, TdmRuntime> myRuntimes = new Dictionary<string, TdmRuntime>();
        private readonly Dictionary<string, Entry> myProjects = new Dictionary<string, Entry>();
        /// <summary>
        /// Only the ActiveRuntime setter assigns this; CreateRuntime leaves it as it was.
        /// </summary>
        private TdmRuntime myActiveRuntime;
        /// <summary>
        /// Set by CreateTaxReturnProject and cleared by DeleteTaxReturnProject when that project is
        /// dropped.
        /// </summary>
        private TaxReturnProject myActiveProject;
        private TaxReturnContext myActiveContext;
        /// <summary>
        /// What HookEngine last subscribed to, kept so it can unsubscribe before moving to a new
        /// engine or return.
        /// </summary>
        private EngineApp myHookedEngine;
        private TaxReturn myHookedReturn;
        /// <summary>
        /// One counter for runtime and project ids alike and never reset: a first CreateRuntime
        /// gives TDM1, and a project made next gives TRP2. It is incremented outside any lock.
        /// </summary>
        private int myCount;

        public static TaxDataModelService Instance
        {
            get
            {
                // The lock covers only the null check and creation, so the mediator subscription
                // below is made exactly once, with the first instance.
                lock (myLock)
                {
                    if (myInstance == null)
                    {
                        myInstance = new TaxDataModelService();
                        // Controllers that are not handed the service ask the service mediator for it.
                        ServiceMediator.CommandMediator.Subscribe(TaxDataModelServiceConst.TaxDataModelServiceInstance, (sender, e) => myInstance);
                    }
                    return myInstance;
                }
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get the service.
        /// </summary>
        private TaxDataModelService()
        {
        }

        #region events
        /// <summary>
        /// Each event is raised on the calling thread, either from the methods below or from the
        /// engine handlers at the end. Every raise copies the delegate to a local before the null
        /// check.
        /// </summary>
        public event EventHandler<TaxReturnProjectEventArgs> TaxReturnProjectCreated;
        public event EventHandler<GroupCopyEventArgs> GroupCopyCreated;
        public event EventHandler<FieldChangedEventArgs> FieldChanged;
        public event EventHandler<TableChangedEventArgs> TableChanged;
        public event EventHandler<EventArgs> CalcsComplete;
        public event EventHandler<ContainerCopyEventArgs> CalcsCompleteOnContainer;
        public event EventHandler<GroupCopyEventArgs> GroupCopyRemoved;
        public event EventHandler<ContainerCopyEventArgs> ContainerCopyRemoved;
        public event EventHandler<RefundMonitorEventArgs> UpdateRefundMonitor;
        public event EventHandler<PredictedStateEventArgs> UpdateBackgroundDownloadStates;
        #endregion

        #region runtime
        /// <summary>
        /// A plain field with no checks; callers choose which runtime is active.
        /// </summary>
        public TdmRuntime ActiveRuntime
        {
            get { return myActiveRuntime; }
            set { myActiveRuntime = value; }
        }

        /// <summary>
        /// Scans the engine's form files; when they cannot be read the start-up ends with a
        /// BuildCacheException.
        /// </summary>
        public TdmRuntime CreateRuntime(CreateRuntimeContext args)
        {
            EngineApp engine;
            try
            {
                // Any exception from getting the engine is wrapped with the summary's prefix,
                // keeping the original as the inner exception.
                engine = EngineApp.Current;
            }
            catch (Exception e)
            {
                throw new ApplicationException("BuildCacheException: the form files could not be read. " + e.Message, e);
            }
            // An engine with no templates also fails, with the same prefix but no inner exception.
            if (engine.Data.Templates.Count == 0)
            {
                throw new ApplicationException("BuildCacheException: there are no form files.");
            }
            TdmRuntime runtime = new TdmRuntime("TDM" + (++myCount).ToString(CultureInfo.InvariantCulture));
            // The default template's int year is stored as invariant-culture digits; YearOf parses
            // it back whenever a call checks a year.
            runtime.TaxYear = engine.Data.DefaultTemplate.Year.ToString(CultureInfo.InvariantCulture);
            myRuntimes[runtime.Id] = runtime;
            // With no return open yet, this hooks only the engine's events; the return's
            // FieldChanged is picked up by a later HookEngine call.
            HookEngine();
            return runtime;
        }

        public void CompleteCalculations()
        {
            // Hooking first makes sure CalcsComplete and CalcsCompleteOnContainer reach
            // subscribers for the calculations this call starts.
            HookEngine();
            EngineApp.Current.CompleteCalculations();
        }

        public RecoveredTaxReturnProjectContext GetRecoveryTaxReturnProjectContext()
        {
            RecoveredTaxReturnProjectContext context = new RecoveredTaxReturnProjectContext();
            EngineApp engine = EngineApp.Current;
            // Recovery is offered only while no return is open and the recovery file exists;
            // otherwise the context comes back with neither name set.
            if (engine.ActiveReturn == null && File.Exists(engine.RecoveryPath))
            {
                try
                {
                    // RecoveryFileName is set only after ReadInfo succeeds, so a context holding
                    // it also holds the original name. Unreadable data is logged and leaves both
                    // empty; other exceptions pass to the caller.
                    context.OriginalFileName = TaxReturn.ReadInfo(engine.RecoveryPath, engine.Data).Original;
                    context.RecoveryFileName = engine.RecoveryPath;
                }
                catch (InvalidDataException e)
                {
                    Logger.Instance().Error(e);
                }
            }
            return context;
        }
        #endregion

        #region templates
        public IList<GroupTemplate> EnumerateGroupTemplates(EnumerateGroupTemplatesContext context)
        {
            // With a project id the list holds one entry, the template of that project's return
            // (Find throws for an unknown id); without one, it holds every engine template of the
            // runtime's year.
            if (!string.IsNullOrEmpty(context.TaxReturnProjectId))
            {
                return new List<GroupTemplate> { GroupTemplateOf(context.RuntimeId, Find(context.TaxReturnProjectId, "EnumerateGroupTemplates").Return.Template) };
            }
            int year = YearOf(context.RuntimeId);
            return EngineApp.Current.Data.Templates.Where(t => t.Year == year).Select(t => GroupTemplateOf(context.RuntimeId, t)).ToList();
        }

        public IList<ContainerTemplateList> EnumerateContainerTemplates(EnumerateContainerTemplatesContext context)
        {
            IList<GroupTemplate> parents = context.ParentTemplates;
            // No parents given means the group templates that EnumerateGroupTemplates would return
            // for the same runtime and project.
            if (parents.Count == 0)
            {
                EnumerateGroupTemplatesContext groups = new EnumerateGroupTemplatesContext(context.RuntimeId);
                groups.TaxReturnProjectId = context.TaxReturnProjectId;
                parents = EnumerateGroupTemplates(groups);
            }
            List<ContainerTemplateList> result = new List<ContainerTemplateList>();
            foreach (GroupTemplate parent in parents)
            {
                // Each parent is looked up again by id; one unknown id fails the whole call, and
                // no partial list is returned.
                ReturnTemplate template = EngineApp.Current.Data.FindTemplate(parent.Id);
                if (template == null)
                {
                    throw Fail(ExceptonCodes.InvalidGroupTemplateId, "No group template " + parent.Id, "EnumerateContainerTemplates");
                }
                ContainerTemplateList list = new ContainerTemplateList();
                list.Parent = parent;
                // Each form of the template becomes one container template, keyed and short-named
                // by its address, with its title as long name and description.
                foreach (FormTemplate form in template.Forms)
                {
                    ContainerTemplate container = new ContainerTemplate(context.RuntimeId, form.Address);
                    container.ShortName = form.Address;
                    container.LongName = form.Title;
                    container.Description = form.Title;
                    list.Templates.Add(container);
                }
                result.Add(list);
            }
            return result;
        }
        #endregion

        #region projects
        public TaxReturnProject ActiveTaxReturnProject
        {
            get
            {
                if (myActiveProject != null)
                {
                    Entry entry;
                    // Dirty is refreshed from the engine's Modified flag only while this project's
                    // return is the engine's open one; otherwise it keeps the last value stored.
                    // The setter takes any project without checking the table.
                    if (myProjects.TryGetValue(myActiveProject.Id, out entry) && entry.Return == EngineApp.Current.ActiveReturn)
                    {
                        entry.Project.Dirty = entry.Return.Modified;
                    }
                }
                return myActiveProject;
            }
            set { myActiveProject = value; }
        }

        public TaxReturnContext ActiveTaxReturnContext
        {
            get { return myActiveContext; }
            set { myActiveContext = value; }
        }

        /// <summary>
        /// A new return from the context's group template, or the return of a file
        /// (PersistenceName), or the recovery copy of the recovery context. The new project is the
        /// active one.
        /// </summary>
        public TaxReturnProject CreateTaxReturnProject(CreateTaxReturnProjectContext context)
        {
            const string operation = "CreateTaxReturnProject";
            EngineApp engine = EngineApp.Current;
            // An empty password counts as none, so Check can tell a missing password from a wrong
            // one.
            string password = PasswordOf(context.Credentials);
            TaxReturn r;
            // Precedence: a recovery with HasRecovery wins, then a file name, and only then a new
            // return from a template.
            if (context.RecoverContext != null && context.RecoverContext.HasRecovery)
            {
                // The recovery file is checked for format, runtime year and password before the
                // engine opens it.
                Check(context.RecoverContext.RecoveryFileName, password, YearOf(context.RuntimeId), operation);
                r = engine.OpenRecovery(password);
            }
            else if (!string.IsNullOrEmpty(context.PersistenceName))
            {
                Check(context.PersistenceName, password, YearOf(context.RuntimeId), operation);
                // A read-only return file is refused before the engine opens it, with its own
                // ReadOnly code.
                if ((File.GetAttributes(context.PersistenceName) & FileAttributes.ReadOnly) != 0)
                {
                    throw Fail(ExceptonCodes.ReadOnly, "The return file is read-only: " + context.PersistenceName, operation);
                }
                try
                {
                    r = engine.OpenReturn(context.PersistenceName, password);
                }
                catch (IOException e)
                {
                    // Open failures from I/O are reported as Unknown, keeping the original
                    // exception.
                    throw Fail(ExceptonCodes.Unknown, e.Message, operation, e);
                }
            }
            else
            {
                // An empty template id means the engine's default template. A template of another
                // year counts as missing too, so the message shows the id even when it was empty.
                ReturnTemplate template = string.IsNullOrEmpty(context.GroupTemplateId) ? engine.Data.DefaultTemplate : engine.Data.FindTemplate(context.GroupTemplateId);
                if (template == null || template.Year != YearOf(context.RuntimeId))
                {
                    throw Fail(ExceptonCodes.InvalidGroupTemplateId, "No group template " + context.GroupTemplateId, operation);
                }
                r = engine.NewReturn(template.Id);
            }

            // The id comes from the shared counter, e.g. TRP2 after the first runtime took TDM1.
            TaxReturnProject project = new TaxReturnProject(context.RuntimeId, "TRP" + (++myCount).ToString(CultureInfo.InvariantCulture));
            // Earlier projects stay in the table; the calls that go through Open fail for them
            // unless their return is again the engine's open one.
            myProjects[project.Id] = new Entry { Project = project, Return = r };
            Describe(project, r);
            myActiveProject = project;
            GroupTemplate group = GroupTemplateOf(context.RuntimeId, r.Template);
            // A fresh context uses the return's template as both the active and the application
            // group template.
            myActiveContext = new TaxReturnContext { ActiveGroupTemplate = group, AppGroupTemplate = group };
            // Moves the FieldChanged subscription to the return the engine now has open.
            HookEngine();

            // Raised last, so handlers already see the new project as active and its context set.
            EventHandler<TaxReturnProjectEventArgs> handler = TaxReturnProjectCreated;
            if (handler != null)
            {
                handler(this, new TaxReturnProjectEventArgs(project));
            }
            return project;
        }

        /// <summary>
        /// Saves the project's return under the context's name (or its own file).
        /// </summary>
        public TaxReturnProject PersistTaxReturnProject(PersistTaxReturnProjectContext context)
        {
            const string operation = "PersistTaxReturnProject";
            Entry entry = Open(context.TaxReturnProjectId, operation);
            // The context's name wins; otherwise the return's own file. A new return that was
            // never saved and has no name given fails just below.
            string path = string.IsNullOrEmpty(context.PersistenceName) ? entry.Return.FilePath : context.PersistenceName;
            if (string.IsNullOrEmpty(path))
            {
                throw Fail(ExceptonCodes.Unknown, "The return has no file name.", operation);
            }
            // The read-only check applies only to an existing file; a new path goes straight to
            // the engine.
            if (File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
            {
                throw Fail(ExceptonCodes.ReadOnly, "The file is read-only: " + path, operation);
            }
            try
            {
                // The engine saves its open return, which Open has just made sure is this entry's.
                EngineApp.Current.SaveReturn(path);
            }
            catch (UnauthorizedAccessException e)
            {
                throw Fail(ExceptonCodes.ReadOnly, e.Message, operation, e);
            }
            catch (IOException e)
            {
                // An I/O failure whose HRESULT is one of kDiskFull becomes Full, and any other
                // becomes Unknown.
                throw Fail(kDiskFull.Contains(e.HResult) ? ExceptonCodes.Full : ExceptonCodes.Unknown, e.Message, operation, e);
            }
            // Refreshes path, name and Dirty after the save; saving as "a.tax" gives Name "a".
            Describe(entry.Project, entry.Return);
            return entry.Project;
        }

        /// <summary>
        /// Copies the values of the context's file (a prior-year return) into the project's
        /// return; the project stays the same.
        /// </summary>
        public TaxReturnProject TransferTaxReturnProject(TransferTaxReturnProjectContext context)
        {
            Entry entry = Open(context.TaxReturnProjectId, "TransferTaxReturnProject");
            // Transfer repeats the Open check. Its bool result is dropped here; the caller sees
            // only the refreshed Dirty flag.
            Transfer(context);
            entry.Project.Dirty = entry.Return.Modified;
            return entry.Project;
        }

        /// <summary>
        /// The transfer through the engine's transfer service; false when the file had no data to
        /// copy.
        /// </summary>
        internal bool Transfer(TransferTaxReturnProjectContext context)
        {
            const string operation = "TransferTaxReturnProject";
            Open(context.TaxReturnProjectId, operation);
            // Year 0 makes Check accept a file of any known template year, since a prior-year
            // return is expected.
            Check(context.FileNameToTransfer, PasswordOf(context.Credentials), 0, operation);
            // The transfer service is resolved on each call, and its absence fails as Unknown.
            ITransferReturnService service = Ioc.TryResolve<ITransferReturnService>();
            if (service == null)
            {
                throw Fail(ExceptonCodes.Unknown, "No transfer service is registered.", operation);
            }
            if (context.TransferHelper == null)
            {
                // A helper is resolved only when the caller supplied none.
                context.TransferHelper = Ioc.TryResolve<ITransferHelper>();
            }
            try
            {
                // I/O failures are wrapped as Unknown; any other exception from the service passes
                // through unchanged.
                return service.TransferReturn(context);
            }
            catch (IOException e)
            {
                throw Fail(ExceptonCodes.Unknown, e.Message, operation, e);
            }
        }

        /// <summary>
        /// Drops the project; when its return is the engine's open return, the engine closes it.
        /// </summary>
        public void DeleteTaxReturnProject(TaxReturnProjectContext context)
        {
            // Find rather than Open, so a project whose return is not open can still be dropped;
            // the engine is left alone then.
            Entry entry = Find(context.TaxReturnProjectId, "DeleteTaxReturnProject");
            if (EngineApp.Current.ActiveReturn == entry.Return)
            {
                EngineApp.Current.CloseReturn();
            }
            myProjects.Remove(entry.Project.Id);
            // Dropping the active project also clears the context, so neither points at a project
            // that is no longer in the table.
            if (entry.Project.Equals(myActiveProject))
            {
                myActiveProject = null;
                myActiveContext = null;
            }
        }

        public IList<TaxReturnProject> EnumerateTaxReturnProjects(TaxDataModelContext context)
        {
            // Only projects of the given runtime are returned, in the dictionary's enumeration
            // order.
            return myProjects.Values.Select(e => e.Project).Where(p => p.RuntimeId == context.RuntimeId).ToList();
        }

        /// <summary>
        /// The taxpayer's names and id from the main form, and the return's group.
        /// </summary>
        public TaxPayerInfo GetTaxPayer(TaxReturnProjectContext context)
        {
            Entry entry = Find(context.TaxReturnProjectId, "GetTaxPayer");
            TaxReturn r = entry.Return;
            TaxPayerInfo info = new TaxPayerInfo();
            // MainValue gives "" for a field the main form lacks, so a form without name fields
            // yields an empty Payer list.
            string first = MainValue(r, "FirstName"), last = MainValue(r, "LastName");
            if (first.Length > 0 || last.Length > 0)
            {
                TaxPayer payer = new TaxPayer();
                payer.FirstName = first;
                payer.LastName = last;
                // The id is read only when a name is present; a return with an SSN but no names
                // gets no payer.
                payer.PrimaryId = MainValue(r, "SSN");
                info.Payer.Add(payer);
            }
            info.Payee = GroupCopyOf(context.RuntimeId, r.Template);
            return info;
        }

        public IList<ReturnStatus> GetReturnStatuses(TaxReturnProjectContext context)
        {
            TaxReturn r = Find(context.TaxReturnProjectId, "GetReturnStatuses").Return;
            ReturnStatus status = new ReturnStatus();
            status.Template = GroupTemplateOf(context.RuntimeId, r.Template);
            // Both flags depend only on whether the property key exists; its value is not read.
            status.EFiled = r.Properties.ContainsKey("EFile.Transmitted");
            status.EFiledPaid = r.Properties.ContainsKey("EFile.Count");
            return new List<ReturnStatus> { status };
        }

        public bool GroupCopyHasTransferredData(TaxReturnProjectContext context)
        {
            // True when the return carries a "Transfer.Source" property, whatever its value.
            return Find(context.TaxReturnProjectId, "GroupCopyHasTransferredData").Return.Properties.ContainsKey("Transfer.Source");
        }

        /// <summary>
        /// The engine keeps no FAQ entries for its screens.
        /// </summary>
        public IList<HelpFaqItem> GetCurrentHelpFAQList(TaxReturnProjectContext context)
        {
            return new List<HelpFaqItem>();
        }

        /// <summary>
        /// Each entry is "name=value", a named attribute the engine keeps with the open return.
        /// </summary>
        public void SetNamedAttributeValues(IList<string> list)
        {
            // Acts on the engine's open return directly; no project id is involved.
            TaxReturn r = EngineApp.Current.ActiveReturn;
            if (r == null)
            {
                throw Fail(ExceptonCodes.InvalidTaxReturnProjectId, "No return is open.", "SetNamedAttributeValues");
            }
            foreach (string item in list)
            {
                int equals = item.IndexOf('=');
                // Split at the first '=', so "a=b=c" sets key "a" to "b=c". Entries with no '=' or
                // with an empty key are skipped, and a repeated key keeps its last value. Modified
                // is set only when some entry is applied.
                if (equals > 0)
                {
                    r.Properties[item.Substring(0, equals)] = item.Substring(equals + 1);
                    r.Modified = true;
                }
            }
        }
        #endregion

        #region group and container copies
        /// <summary>
        /// The group copies of a return: the group of its template first, then its state and city ones.
        /// </summary>
        public IList<GroupCopy> EnumerateGroupCopies(EnumerateGroupCopiesContext context)
        {
            // Group order is the engine's order for the return's Groups.
            return Find(context.TaxReturnProjectId, "EnumerateGroupCopies").Return.Groups.Select(g => GroupCopyOf(context.RuntimeId, g)).ToList();
        }

        /// <summary>
        /// Adds the group copy of a template (a state or city return) to the open return; a group
        /// it holds already is returned as it is.
        /// </summary>
        public GroupCopy CreateGroupCopy(CreateGroupCopyContext context)
        {
            Entry entry = Open(context.TaxReturnProjectId, "CreateGroupCopy");
            ReturnTemplate template = EngineApp.Current.Data.FindTemplate(context.TemplateId);
            if (template == null)
            {
                throw Fail(ExceptonCodes.InvalidGroupTemplateId, "No group template " + context.TemplateId, "CreateGroupCopy");
            }
            // The copy is built before the add and is returned whether or not the add changed
            // anything.
            GroupCopy copy = GroupCopyOf(context.RuntimeId, template);
            EventHandler<GroupCopyEventArgs> handler = GroupCopyCreated;
            // AddGroup sits on the left of &&, so it runs even with no subscribers; the event
            // fires only when AddGroup returns true.
            if (entry.Return.AddGroup(template) && handler != null)
            {
                handler(this, new GroupCopyEventArgs(entry.Project, copy));
            }
            return copy;
        }

        public void RemoveGroupCopy(RemoveGroupCopyContext context)
        {
            Entry entry = Open(context.TaxReturnProjectId, "RemoveGroupCopy");
            TaxReturn r = entry.Return;
            // Group copy addresses are template ids (see GroupCopyOf), so this compares against
            // the return's own template.
            if (context.GroupCopyAddress == r.Template.Id)
            {
                throw Fail(ExceptonCodes.InvalidGroupCopyAddress, "The group of the return's own template cannot be removed.", "RemoveGroupCopy");
            }
            ReturnTemplate group = r.Groups.FirstOrDefault(g => g.Id == context.GroupCopyAddress);
            // An unknown address and a RemoveGroup that returns false are reported alike as a
            // missing group copy.
            if (group == null || !r.RemoveGroup(group.Id))
            {
                throw Fail(ExceptonCodes.GroupCopyDoesNotExist, "No group copy " + context.GroupCopyAddress, "RemoveGroupCopy");
            }
            EventHandler<GroupCopyEventArgs> handler = GroupCopyRemoved;
            if (handler != null)
            {
                handler(this, new GroupCopyEventArgs(entry.Project, GroupCopyOf(context.RuntimeId, group)));
            }
        }

        /// <summary>
        /// The forms of each group copy of the return (Primary: the group's main form only).
        /// </summary>
        public IList<ContainerCopyList> EnumerateContainerCopies(EnumerateContainerCopiesContext context)
        {
            // Find rather than Open, so the forms of any known project's return can be listed.
            TaxReturn r = Find(context.TaxReturnProjectId, "EnumerateContainerCopies").Return;
            List<ContainerCopyList> result = new List<ContainerCopyList>();
            foreach (ReturnTemplate t in r.Groups)
            {
                GroupCopy group = GroupCopyOf(context.RuntimeId, t);
                // An empty ParentCopies list means every group. Otherwise Contains relies on
                // GroupCopy's equality, because each group here is a freshly built object.
                if (context.ParentCopies.Count > 0 && !context.ParentCopies.Contains(group))
                {
                    continue;
                }
                ContainerCopyList list = new ContainerCopyList();
                list.Parent = group;
                // A form belongs to each group whose template lists its template, so a form shared
                // by two groups appears under both.
                IEnumerable<FormCopy> forms = r.Forms.Where(f => t.Forms.Contains(f.Template));
                // Primary keeps only the first matching form in the return's form order.
                foreach (FormCopy form in context.Primary ? forms.Take(1) : forms)
                {
                    list.Containers.Add(ContainerCopyOf(context.RuntimeId, r, form));
                }
                result.Add(list);
            }
            return result;
        }

        /// <summary>
        /// Adds the form of the context's template; a return holds one copy of each form, so an
        /// existing copy is returned as it is. A copy for a link field (a dynamic link address) is
        /// shown by the engine.
        /// </summary>
        public CreateContainerCopyContext CreateContainerCopy(CreateContainerCopyContext context)
        {
            TaxReturn r = Open(context.TaxReturnProjectId, "CreateContainerCopy").Return;
            FormCopy form;
            try
            {
                form = r.AddForm(context.ContainerTemplateId);
            }
            catch (ArgumentException e)
            {
                // The engine's ArgumentException for an unknown template id becomes
                // InvalidContainerTemplateId.
                throw Fail(ExceptonCodes.InvalidContainerTemplateId, e.Message, "CreateContainerCopy", e);
            }
            context.Copy = ContainerCopyOf(context.RuntimeId, r, form);
            // Showing the form needs both a link address and a host; the form is opened at
            // position 0, 0.
            if (context.DynamicLinkAddress != null && EngineApp.Current.Host != null)
            {
                EngineApp.Current.Host.DisplayForm(form.Address, 0, 0);
            }
            return context;
        }

        public bool RemoveContainerCopy(RemoveContainerCopyContext context)
        {
            TaxReturn r = Open(context.TaxReturnProjectId, "RemoveContainerCopy").Return;
            FormCopy form = r.GetForm(context.ContainerFormAddress);
            // A missing form, or one the engine will not remove, gives false with no exception and
            // no event.
            if (form == null || !r.RemoveForm(form.Address))
            {
                return false;
            }
            EventHandler<ContainerCopyEventArgs> handler = ContainerCopyRemoved;
            if (handler != null)
            {
                handler(this, new ContainerCopyEventArgs(ContainerCopyOf(context.RuntimeId, r, form)));
            }
            return true;
        }

        /// <summary>
        /// The statement of an itemized field of the open return (its first line); null when the
        /// field is not itemized.
        /// </summary>
        public ItemizationDisplayEventArgs CreateItemization(ItemizationDisplayEventArgs args)
        {
            TaxReturn r = EngineApp.Current.ActiveReturn;
            // With no open return, or a field that is not itemized, the result is null; otherwise
            // only FormAddress is filled.
            FormCopy statement = r == null ? null : r.Itemize(args.FormAddress, args.FieldIndex);
            return statement == null ? null : new ItemizationDisplayEventArgs { FormAddress = statement.Address };
        }
        #endregion

        #region helpers
        /// <summary>
        /// Both overloads tag the exception with the service name, operation and class name; this
        /// one has no inner exception.
        /// </summary>
        private static ServiceOperationException Fail(ExceptonCodes code, string message, string operation)
        {
            return ServiceOperationException.BuildServiceOperationException((int)code, message, kServiceName, operation, typeof(TaxDataModelService).FullName);
        }

        private static ServiceOperationException Fail(ExceptonCodes code, string message, string operation, Exception inner)
        {
            return ServiceOperationException.BuildServiceOperationException((int)code, message, kServiceName, operation, typeof(TaxDataModelService).FullName, inner);
        }

        private static string PasswordOf(AuthenticationCredentialsData credentials)
        {
            return credentials == null || string.IsNullOrEmpty(credentials.Password) ? null : credentials.Password;
        }

        /// <summary>
        /// Checks a return file before the engine reads it: a tax return of a known template (of
        /// the year when one is given) whose password, if it has one, is the given one.
        /// </summary>
        private static void Check(string path, string password, int year, string operation)
        {
            // Reads only the file's header info through the engine's template data; the return
            // itself is not opened here.
            ReturnFileInfo info;
            try
            {
                info = TaxReturn.ReadInfo(path, EngineApp.Current.Data);
            }
            catch (InvalidDataException e)
            {
                // Unreadable content is InvalidFormat; I/O and access failures are Unknown.
                throw Fail(ExceptonCodes.InvalidFormat, e.Message, operation, e);
            }
            catch (IOException e)
            {
                throw Fail(ExceptonCodes.Unknown, e.Message, operation, e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw Fail(ExceptonCodes.Unknown, e.Message, operation, e);
            }
            // Year 0 skips the year test. A file whose template the engine does not know fails
            // even then.
            if (info.Template == null || (year != 0 && info.Template.Year != year))
            {
                throw Fail(ExceptonCodes.InvalidGroupTemplateId, "The file's template " + info.TemplateId + " is not one of this program's.", operation);
            }
            if (!info.Accepts(password))
            {
                // No password at all asks for credentials; a wrong one reports an invalid
                // password.
                AuthenticationResultCode code = password == null ? AuthenticationResultCode.CredentialsRequired : AuthenticationResultCode.InvalidPassword;
                throw AuthenticationServiceOperationException.BuildAuthenticationServiceOperationException(
                    (int)code, "The return is protected by a password: " + path, kServiceName, operation, typeof(TaxDataModelService).FullName);
            }
        }

        private Entry Find(string projectId, string operation)
        {
            Entry entry;
            // A null id is rejected before TryGetValue, which would throw ArgumentNullException
            // for a null key.
            if (projectId == null || !myProjects.TryGetValue(projectId, out entry))
            {
                throw Fail(ExceptonCodes.InvalidTaxReturnProjectId, "No tax return project " + projectId, operation);
            }
            return entry;
        }

        /// <summary>
        /// A project whose return is the one the engine has open.
        /// </summary>
        private Entry Open(string projectId, string operation)
        {
            Entry entry = Find(projectId, operation);
            // Reference comparison: the project's own return must be the engine's open return
            // object.
            if (EngineApp.Current.ActiveReturn != entry.Return)
            {
                throw Fail(ExceptonCodes.InvalidTaxReturnProjectId, "The return of project " + projectId + " is not open.", operation);
            }
            return entry;
        }

        private int YearOf(string runtimeId)
        {
            TdmRuntime runtime;
            if (runtimeId == null || !myRuntimes.TryGetValue(runtimeId, out runtime))
            {
                // An unknown runtime fails with "Runtime" as the operation, whichever public call
                // was running.
                throw Fail(ExceptonCodes.Unknown, "No runtime " + runtimeId, "Runtime");
            }
            // Parses the digits CreateRuntime stored; a TaxYear set elsewhere to non-digits would
            // throw FormatException here.
            return int.Parse(runtime.TaxYear, CultureInfo.InvariantCulture);
        }

        private static void Describe(TaxReturnProject project, TaxReturn r)
        {
            // A return with no file gets empty strings for both path and name instead of null.
            project.PersistenceName = r.FilePath == null ? string.Empty : Path.GetFullPath(r.FilePath);
            // A return not saved yet has no name (the shell's metrics tell a new return by it).
            project.Name = r.FilePath == null ? string.Empty : Path.GetFileNameWithoutExtension(r.FilePath);
            project.Dirty = r.Modified;
        }

        internal static GroupTemplate GroupTemplateOf(string runtimeId, ReturnTemplate t)
        {
            GroupTemplate group = new GroupTemplate(runtimeId, t.Id);
            group.Title = t.Name;
            group.LongName = t.Name;
            group.ShortName = t.Name;
            group.TaxYear = t.Year.ToString(CultureInfo.InvariantCulture);
            // Uses the template's first form's address, so a template with no forms throws here.
            group.ReturnType = t.Forms[0].Address;
            // Scope must name an AgencyScopeType member, case ignored, or Enum.Parse throws
            // ArgumentException.
            group.AgencyScope = (GroupTemplate.AgencyScopeType)Enum.Parse(typeof(GroupTemplate.AgencyScopeType), t.Scope, true);
            return group;
        }

        private static GroupCopy GroupCopyOf(string runtimeId, ReturnTemplate t)
        {
            GroupCopy group = new GroupCopy();
            // The template id serves as the group copy address; RemoveGroupCopy depends on this
            // when it matches addresses.
            group.Address = t.Id;
            group.Template = GroupTemplateOf(runtimeId, t);
            return group;
        }

        private static ContainerCopy ContainerCopyOf(string runtimeId, TaxReturn r, FormCopy form)
        {
            ContainerCopy copy = new ContainerCopy(runtimeId, form.Address);
            copy.ShortName = form.Address;
            copy.LongName = form.Template.Title;
            copy.PartOfReturn = true;
            // Used is true when element 0 of any field of the form holds text; a form of three
            // fields with only the second filled counts as used.
            copy.Used = Enumerable.Range(0, form.Template.Fields.Count).Any(i => r.GetValue(form.Address, i, 0).Length > 0);
            return copy;
        }

        /// <summary>
        /// A field of the return's main form by name; "" when the form has no such field.
        /// </summary>
        internal static string MainValue(TaxReturn r, string field)
        {
            // The main form is the template's first form; a negative FieldIndex means the field is
            // absent.
            FormTemplate main = r.Template.Forms[0];
            int index = main.FieldIndex(field);
            return index < 0 ? string.Empty : r.GetValue(main.Address, index, 0);
        }

        /// <summary>
        /// Follows the engine (calculations, refund monitor) and the fields of its open return.
        /// </summary>
        private void HookEngine()
        {
            EngineApp engine = EngineApp.Current;
            // Resubscribes only when the engine instance changed, dropping the old handlers first
            // so no event is raised twice.
            if (myHookedEngine != engine)
            {
                if (myHookedEngine != null)
                {
                    myHookedEngine.CalculationsCompleted -= OnCalculationsCompleted;
                    myHookedEngine.RefundMonitorUpdated -= OnRefundMonitorUpdated;
                }
                myHookedEngine = engine;
                engine.CalculationsCompleted += OnCalculationsCompleted;
                engine.RefundMonitorUpdated += OnRefundMonitorUpdated;
            }
            // The FieldChanged subscription follows whatever return is open at the time of the
            // call; a change of open return between calls is picked up only at the next HookEngine
            // call.
            if (myHookedReturn != engine.ActiveReturn)
            {
                if (myHookedReturn != null)
                {
                    myHookedReturn.FieldChanged -= OnFieldChanged;
                }
                myHookedReturn = engine.ActiveReturn;
                if (myHookedReturn != null)
                {
                    myHookedReturn.FieldChanged += OnFieldChanged;
                }
            }
        }

        private void OnFieldChanged(object sender, TaxEngine.FieldChangedEventArgs e)
        {
            EventHandler<FieldChangedEventArgs> handler = FieldChanged;
            if (handler != null)
            {
                // Copies form address, field and element index into the service's own
                // FieldChangedEventArgs type.
                handler(this, new FieldChangedEventArgs(e.FormAddress, e.FieldIndex, e.ElementIndex));
            }
        }

        private void OnCalculationsCompleted(object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = CalcsComplete;
            if (handler != null)
            {
                // CalcsComplete comes first, then one CalcsCompleteOnContainer per form.
                handler(this, EventArgs.Empty);
            }
            TaxReturn r = EngineApp.Current.ActiveReturn;
            EventHandler<ContainerCopyEventArgs> containerHandler = CalcsCompleteOnContainer;
            // Per-form events need an open return and an active project, whose runtime id tags
            // each container copy.
            if (containerHandler != null && r != null && myActiveProject != null)
            {
                // ToList takes a snapshot, so a handler that adds or removes forms does not break
                // the loop.
                foreach (FormCopy form in r.Forms.ToList())
                {
                    containerHandler(this, new ContainerCopyEventArgs(ContainerCopyOf(myActiveProject.RuntimeId, r, form)));
                }
            }
        }

        private void OnRefundMonitorUpdated(object sender, EventArgs e)
        {
            EventHandler<RefundMonitorEventArgs> handler = UpdateRefundMonitor;
            TaxReturn r = EngineApp.Current.ActiveReturn;
            if (handler == null || r == null)
            {
                return;
            }
            decimal amount = EngineApp.Current.RefundMonitorAmount;
            RefundMonitorEventArgs args = new RefundMonitorEventArgs();
            // Federal and State flags are exact, case-sensitive matches on Scope. The amount goes
            // out as its absolute value in invariant text, with separate flags for a negative and
            // a zero amount: -250 gives "250" with the negative flag set.
            args.RefundMonitorList.Add(new RefundMonitorEntry(r.Template.Scope == "Federal", r.Template.Scope == "State", r.Template.Id, r.Template.Id,
                r.Template.Name, Math.Abs(amount).ToString(CultureInfo.InvariantCulture), string.Empty, amount < 0, true, amount == 0, string.Empty, string.Empty));
            handler(this, args);
        }
        #endregion
    }
}
