using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Authentication;
using TaxEngine;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// The returns and templates the return manager, the new-return dialog and the prior-year
    /// transfer show. Existing returns are the return files the engine opened or saved that are
    /// still there and belong to the program's tax year; transferable ones belong to the year
    /// before.
    /// </summary>
    public class TaxReturnPresenter
    {
        private readonly List<IGroupTemplateFilter> myFilters = new List<IGroupTemplateFilter>();

        /// <summary>
        /// Orders the return lists; null orders them by name.
        /// </summary>
        public IComparer<ReturnInfo> ExistingReturnSortComparer { get; set; }

        public void AddGroupTemplateFilter(IGroupTemplateFilter filter)
        {
            myFilters.Add(filter);
        }

        /// <summary>
        /// The templates of the active runtime that every filter accepts.
        /// </summary>
        public IList<GroupTemplate> GroupTemplates
        {
            get
            {
                ITaxDataModelService service = TaxDataModelService.Instance;
                return service.EnumerateGroupTemplates(new EnumerateGroupTemplatesContext(service.ActiveRuntime))
                    .Where(t => myFilters.All(f => f.Accepts(t))).ToList();
            }
        }

        /// <summary>
        /// The returns of this tax year; templateIds (when not empty) keeps those of the given templates.
        /// </summary>
        public IList<ReturnInfo> GetExistingReturns(IList<string> templateIds)
        {
            int year = CurrentYear;
            return Returns(t => t.Year == year && (templateIds == null || templateIds.Count == 0 || templateIds.Contains(t.Id)));
        }

        /// <summary>
        /// The returns of last tax year, which a new return can take its data from.
        /// </summary>
        public IList<ReturnInfo> TransferableReturns
        {
            get
            {
                int year = CurrentYear - 1;
                return Returns(t => t.Year == year);
            }
        }

        /// <summary>
        /// This year's totals of the open return beside last year's, which the transfer kept.
        /// </summary>
        public YearToYearComparisonData YearToYearComparison
        {
            get
            {
                YearToYearComparisonData data = new YearToYearComparisonData();
                TaxReturn r = EngineApp.Current.ActiveReturn;
                if (r != null)
                {
                    data.ThisYearIncome = Total(r, "income");
                    data.ThisYearDeduction = Total(r, "deduction");
                    data.ThisYearWithHolding = Total(r, "withholding");
                    data.ThisYearTax = Total(r, "tax");
                    data.LastYearIncome = PriorYear(r, "income");
                    data.LastYearDeduction = PriorYear(r, "deduction");
                    data.LastYearWithHolding = PriorYear(r, "withholding");
                    data.LastYearTax = PriorYear(r, "tax");
                }
                return data;
            }
        }

        #region transfer
        /// <summary>
        /// Copies the data of a prior-year return file into the open return; false when the file
        /// had none.
        /// </summary>
        public static bool TransferReturn(string fileName, AuthenticationCredentialsData credentials)
        {
            TaxReturnProject project = TaxDataModelService.Instance.ActiveTaxReturnProject;
            if (project == null)
            {
                throw ServiceOperationException.BuildServiceOperationException((int)ExceptonCodes.InvalidTaxReturnProjectId,
                    "No return is open to take the data.", "TaxReturnPresenter", "TransferReturn", typeof(TaxReturnPresenter).FullName);
            }
            TransferTaxReturnProjectContext context = new TransferTaxReturnProjectContext(project);
            context.FileNameToTransfer = fileName;
            context.TransferYearOverYear = true;
            if (credentials != null)
            {
                context.Credentials = credentials;
            }
            return TaxDataModelService.Instance.Transfer(context);
        }

        public static void CompleteCalculations()
        {
            Ioc.Resolve<ITransferReturnService>().CompleteCalculations();
        }

        /// <summary>
        /// What the last transfer brought into the open return: names, address and filing status
        /// from its main form, last year's forms and refund or balance due.
        /// </summary>
        public static TransferReportData TransferReport
        {
            get
            {
                TransferReportData data = new TransferReportData();
                TaxReturn r = EngineApp.Current.ActiveReturn;
                TaxReturnProject project = TaxDataModelService.Instance.ActiveTaxReturnProject;
                if (r == null || project == null || !r.Properties.ContainsKey("Transfer.Source"))
                {
                    return data;
                }
                ITransferReturnService service = Ioc.Resolve<ITransferReturnService>();
                TaxReturnProjectContext context = new TaxReturnProjectContext(project);
                string main = r.Template.Forms[0].Address + "/";
                Func<string, string> valueOf = name => Blank(service.GetFormFieldValue(context, main + name));
                data.TaxPayerFirstName = valueOf("FirstName");
                data.TaxPayerLastName = valueOf("LastName");
                data.SpouseFirstName = valueOf("SpouseFirstName");
                data.SpouseLastName = valueOf("SpouseLastName");
                data.Address = valueOf("Address");
                data.CityStateZip = valueOf("CityStateZip");
                data.FilingStatus = valueOf("FilingStatus");
                data.Dependents = valueOf("Dependents");
                data.FormsEnteredOrImported = Blank(r.Properties["Transfer.Forms"]);
                decimal refund;
                if (decimal.TryParse(PriorYear(r, "refund"), NumberStyles.Any, CultureInfo.InvariantCulture, out refund))
                {
                    data.FederalRefund = refund.ToString(CultureInfo.InvariantCulture);
                    data.FederalBalanceDue = Math.Max(0, -refund).ToString(CultureInfo.InvariantCulture);
                }
                return data;
            }
        }
        #endregion

        #region helpers
        private static int CurrentYear
        {
            get
            {
                TdmRuntime runtime = TaxDataModelService.Instance.ActiveRuntime;
                return runtime != null ? int.Parse(runtime.TaxYear, CultureInfo.InvariantCulture) : EngineApp.Current.Data.DefaultTemplate.Year;
            }
        }

        private IList<ReturnInfo> Returns(Func<ReturnTemplate, bool> accept)
        {
            EngineApp engine = EngineApp.Current;
            IList<string> known = engine.KnownReturns;
            List<ReturnInfo> result = new List<ReturnInfo>();
            for (int i = 0; i < known.Count; i++)
            {
                if (!File.Exists(known[i]))
                {
                    continue;
                }
                ReturnFileInfo info;
                try
                {
                    info = TaxReturn.ReadInfo(known[i], engine.Data);
                }
                catch (InvalidDataException)
                {
                    continue;
                }
                catch (IOException)
                {
                    continue;
                }
                if (info.Template != null && accept(info.Template))
                {
                    result.Add(new ReturnInfo(known[i], info, i));
                }
            }
            if (ExistingReturnSortComparer != null)
            {
                result.Sort(ExistingReturnSortComparer);
            }
            else
            {
                result.Sort((x, y) => string.Compare(x.DisplayName, y.DisplayName, StringComparison.CurrentCultureIgnoreCase));
            }
            return result;
        }

        private static string Total(TaxReturn r, string role)
        {
            return r.Total(role).ToString(CultureInfo.InvariantCulture);
        }

        private static string PriorYear(TaxReturn r, string role)
        {
            string value;
            return r.Properties.TryGetValue("PriorYear." + role, out value) ? value : null;
        }

        private static string Blank(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
        #endregion
    }
}
