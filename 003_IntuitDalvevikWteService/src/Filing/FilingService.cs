/*
 * Wraps the engine's IFilingService, resolved from Ioc, behind one shared instance: each query or
 * command resolves the engine again and forwards the call to it. Every resolution also passes
 * through Hook, which moves the ReturnFiled subscription onto the engine instance just resolved
 * and unsubscribes from the previous one. The engine's ReturnFiled is raised again to this class's
 * own listeners, with the open tax return project's id in place of the engine's when a project is
 * open.
 */
using System;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Filing
{
    /// <summary>
    /// The filings of the open return, as the engine's filing service (registered by the engine
    /// side under IFilingService) keeps them.
    /// </summary>
    public class FilingService : IFilingService
    {
        private static readonly FilingService myInstance = new FilingService();
        /// <summary>
        /// The engine instance whose ReturnFiled is currently subscribed; null until an engine was
        /// first hooked.
        /// </summary>
        private IFilingService myHooked;
        private EventHandler<AgencyFilingStatusEventArgs> myReturnFiled;

        public static FilingService Instance
        {
            get { return myInstance; }
        }

        /// <summary>
        /// Raised when the engine reports a first filing of the open return.
        /// </summary>
        public event EventHandler<AgencyFilingStatusEventArgs> ReturnFiled
        {
            add
            {
                myReturnFiled += value;
                // Adding a listener tries to hook the engine at once; when TryResolve gives null,
                // Hook does nothing and hooking waits for the first call that goes through Engine.
                Hook(Ioc.TryResolve<IFilingService>());
            }
            remove { myReturnFiled -= value; }
        }

        private IFilingService Engine
        {
            get
            {
                // Resolved on each use rather than cached, so whichever engine Ioc gives now is
                // used, and Hook moves the subscription to it when it differs from the last one.
                IFilingService engine = Ioc.Resolve<IFilingService>();
                Hook(engine);
                return engine;
            }
        }

        public AgencyFilingStatus GetAgencyFilings(AgencyFilingsContext context)
        {
            return Engine.GetAgencyFilings(context);
        }

        public bool HasWorksheetToPrint()
        {
            return Engine.HasWorksheetToPrint();
        }

        public bool HasReportedFirstFiling(AgencyFilingStatus.AgencyFilingTypes filingType)
        {
            return Engine.HasReportedFirstFiling(filingType);
        }

        public void ReportFirstFiling(AgencyFilingStatus.AgencyFilingTypes filingType)
        {
            Engine.ReportFirstFiling(filingType);
        }

        public void FireReturnFiled(AgencyFilingStatus.AgencyFilingTypes filingType)
        {
            // Listeners here hear of a filing only if the engine raises its ReturnFiled, which
            // reaches them through OnReturnFiled.
            Engine.FireReturnFiled(filingType);
        }

        private void Hook(IFilingService engine)
        {
            // Hooking the same engine again is skipped, so repeated calls never add a second
            // OnReturnFiled handler to it.
            if (engine != null && engine != myHooked)
            {
                if (myHooked != null)
                {
                    // Detaching the old engine first stops a replaced engine from still delivering
                    // filings here.
                    myHooked.ReturnFiled -= OnReturnFiled;
                }
                myHooked = engine;
                engine.ReturnFiled += OnReturnFiled;
            }
        }

        /// <summary>
        /// The engine names its own return; listeners get the tax return project (the open one).
        /// </summary>
        private void OnReturnFiled(object sender, AgencyFilingStatusEventArgs e)
        {
            // The handler is copied first, so a listener removed meanwhile cannot make it null
            // between the check and the call.
            EventHandler<AgencyFilingStatusEventArgs> handler = myReturnFiled;
            TaxReturnProject project = TaxDataModelService.Instance.ActiveTaxReturnProject;
            if (handler != null)
            {
                // With no open project the engine's own args pass through unchanged; otherwise new
                // args carry the project id and the same filings.
                handler(this, project == null ? e : new AgencyFilingStatusEventArgs(project.Id, e.Filings));
            }
        }
    }

    /// <summary>
    /// The filing commands of the menus.
    /// </summary>
    public static class FilingCommands
    {
        /// <summary>
        /// Each id is the namespace-qualified class name followed by the command name.
        /// </summary>
        public const string FilingElectronically = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.FilingElectronically";
        public const string CheckElectronicStatus = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.CheckElectronicStatus";
        public const string PrintElectronicPostmark = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.PrintElectronicPostmark";
        public const string ElectronicStatusHistory = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.ElectronicStatusHistory";
        public const string ElectronicCustomerServiceMessage = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.ElectronicCustomerServiceMessage";
        public const string PrintElectronicPaperwork = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.PrintElectronicPaperwork";
        public const string AlternateElectronicFilingStatus = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.AlternateElectronicFilingStatus";
    }
}
