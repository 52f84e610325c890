using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// Interface into the back end for importing data from financial sources.
    /// </summary>
    public interface IImportService
    {
        /// <summary>
        /// Import state exposed to the import screens.
        /// </summary>
        ICollection<ImportSourceAccounts> ImportSourceAccountList { get; }
        /// <summary>
        /// Observable, so bound WPF views update when items are added or removed.
        /// </summary>
        ObservableCollection<ImportData> ImportDetailsList { get; }
        ImportDetail ImportDetailData { get; }

        ICollection<ImportableFiSource> GetImportableFiSourceList(ImportSourceType sourceType);
        void RemoveSourceAccount(ImportSourceAccounts srcAccount);
        void SetImportStatus(string importStatus);
        void RemoveInstanceRef(ImportableInstanceRefs refInstance);
        /// <summary>
        /// The index refers to the list from GetImportableFiSourceList.
        /// </summary>
        void SetSelectedFiIndex(int selectedFiIndex);
        void SelectPreviousImportable();
        void SelectNextImportable();
        /// <summary>
        /// Resets the import selection state.
        /// </summary>
        void ClearContext();
    }

    /// <summary>
    /// The kinds of sources data can be imported from.
    /// </summary>
    public enum ImportSourceType
    {
        /// <summary>
        /// The nonzero members are distinct single bits, 1 through 32. They are listed out of
        /// numeric order, but each value is explicit.
        /// </summary>
        None = 0,
        /// <summary>
        /// 65535 is 0xFFFF, so every listed bit is set. For example, Bank | Brokerage is 3, which
        /// is not itself a named member, and the type has no Flags attribute.
        /// </summary>
        All = 65535,
        Accounting = 8,
        Bank = 1,
        Brokerage = 2,
        Payroll = 4,
        Lender = 16,
        DeductionManager = 32
    }
}
