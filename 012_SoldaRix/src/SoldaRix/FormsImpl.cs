/*
 * Exposes the engine's active return to the forms view and to the list of tax data, through one
 * lazily created instance. Each member reads EngineApp.Current.ActiveReturn at the time of the
 * call, so it always reflects whichever return is open, and it yields an empty result when no
 * return is open. The history and summary worksheets are read field by field into data objects,
 * and the history can be written back after its form copy is added. Form errors are recomputed by
 * FormChecks.Check on each read. The Fire methods pass the engine's requests on to the view's
 * handlers and do nothing when no handler is attached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using TaxEngine;

namespace SoldaRix
{
    /// <summary>
    /// The native forms view's side of the forms service (IForms) and the source list of "my tax
    /// data" (ITaxDataService), over the engine's open return: its worksheets, errors and values.
    /// </summary>
    public class FormsImpl : IForms, ITaxDataService
    {
        /// <summary>
        /// These names serve both as the template's form names for FindForm and as form addresses
        /// for GetValue, FieldValue, SetValue and AddForm.
        /// </summary>
        private const string TaxSummaryForm = "TaxSummary";
        private const string TaxHistoryForm = "TaxHistory";
        /// <summary>
        /// The history form keeps one year per element, numbered 1 to kYears. Element 0 is used
        /// only for the name field.
        /// </summary>
        private const int kYears = 5;
        private static FormsImpl myInstance = null;

        public event EventHandler<EventArgs> CloseAllOpenedForms;
        public event EventHandler<EventArgs> RefreshFormErrors;
        public event EventHandler<FormsDisplayEventArgs> DisplayForm;
        public event EventHandler<ItemizationDisplayEventArgs> DisplayItemization;
        public event EventHandler<EventArgs> DebugMenuPromptUser;

        /// <summary>
        /// The first call creates the object and every later call returns that same object. The
        /// private constructor makes this the only way to get one.
        /// </summary>
        public static FormsImpl Instance()
        {
            if (null == myInstance)
            {
                myInstance = new FormsImpl();
            }
            return myInstance;
        }

        private FormsImpl()
        {
        }

        /// <summary>
        /// This is read on every access and never cached, so a return opened or closed later is
        /// picked up. Callers must handle null.
        /// </summary>
        private static TaxReturn Return
        {
            get { return EngineApp.Current.ActiveReturn; }
        }

        public void FireCloseAllOpenedForms()
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a call through null.
            EventHandler<EventArgs> handler = CloseAllOpenedForms;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void FireRefreshFormErrors()
        {
            EventHandler<EventArgs> handler = RefreshFormErrors;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>The engine shows a form of the return (a tab named by its address).</summary>
        public void FireDisplayForm(string formAddress, int fieldIndex, int elementIndex)
        {
            EventHandler<FormsDisplayEventArgs> handler = DisplayForm;
            if (handler != null)
            {
                // DisplayName repeats the address, so the view labels the tab with the address
                // itself.
                handler(this, new FormsDisplayEventArgs { FormCopyAddress = formAddress, FieldIndex = fieldIndex, ElementIndex = elementIndex, DisplayName = formAddress });
            }
        }

        /// <summary>The engine shows the statement of an itemized field.</summary>
        public void FireDisplayItemization(string formAddress)
        {
            EventHandler<ItemizationDisplayEventArgs> handler = DisplayItemization;
            if (handler != null)
            {
                handler(this, new ItemizationDisplayEventArgs { FormAddress = formAddress });
            }
        }

        /// <summary>
        /// The history worksheet: the name, and per year (elements 1 to 5) the filing status and
        /// the amounts at the history record's field numbers.
        /// </summary>
        public TaxHistoryData TaxHistory
        {
            get
            {
                TaxHistoryData history = new TaxHistoryData();
                TaxReturn r = Return;
                // The form is null when no return is open or when its template has no history
                // form. In that case the new, unfilled TaxHistoryData is returned as is.
                FormTemplate form = r == null ? null : r.Template.FindForm(TaxHistoryForm);
                if (form != null)
                {
                    history.Name = r.GetValue(TaxHistoryForm, 1, 0);
                    for (int year = 1; year <= kYears; year++)
                    {
                        history.SetFilingStatus(year, r.GetValue(TaxHistoryForm, TaxHistoryYear.FilingStatusField, year));
                        // Every field after the filing status field, up to the template's field
                        // count, is read as an amount. For example, if FilingStatusField were 2
                        // and the template had 10 fields, then fields 3 to 9 would be read for
                        // each of the 5 years.
                        for (int number = TaxHistoryYear.FilingStatusField + 1; number < form.Fields.Count; number++)
                        {
                            history.SetFieldValue(number, year, r.GetValue(TaxHistoryForm, number, year));
                        }
                    }
                }
                return history;
            }
            set
            {
                TaxReturn r = Return;
                // With no return, or a template without the history form, the assignment is
                // silently dropped.
                if (r == null || r.Template.FindForm(TaxHistoryForm) == null)
                {
                    return;
                }
                // The form copy is added before any value is written to its address.
                r.AddForm(TaxHistoryForm);
                r.SetValue(TaxHistoryForm, 1, 0, value.Name);
                for (int year = 1; year <= kYears; year++)
                {
                    TaxHistoryYear data = value.GetTaxYear(year);
                    r.SetValue(TaxHistoryForm, TaxHistoryYear.FilingStatusField, year, data.FilingStatus);
                    // Each amount's field number is the static "<Name>Field" of TaxHistoryYear.
                    foreach (PropertyInfo number in typeof(TaxHistoryYear).GetProperties(BindingFlags.Public | BindingFlags.Static))
                    {
                        // Each public static property of TaxHistoryYear is paired with the
                        // instance property named the same minus its "Field" suffix, so "XField"
                        // pairs with "X". Only pairs whose instance property is a double are
                        // written.
                        PropertyInfo amount = typeof(TaxHistoryYear).GetProperty(number.Name.Substring(0, number.Name.Length - "Field".Length));
                        if (amount.PropertyType == typeof(double))
                        {
                            // The invariant culture gives '.' as the decimal separator whatever
                            // the UI culture is, so 1234.5 is written as "1234.5".
                            r.SetValue(TaxHistoryForm, (int)number.GetValue(null, null), year, ((double)amount.GetValue(data, null)).ToString(CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
        }

        /// <summary>The summary worksheet's fields 1 to 20, calculated from the return.</summary>
        public TaxSummaryData TaxSummary
        {
            get
            {
                TaxSummaryData summary = new TaxSummaryData();
                TaxReturn r = Return;
                FormTemplate form = r == null ? null : r.Template.FindForm(TaxSummaryForm);
                // The loop condition also tests for the form, so with no return or no summary form
                // the summary stays empty. Numbering starts at 1, which skips field 0.
                for (int number = 1; form != null && number < form.Fields.Count; number++)
                {
                    summary.SetFieldValue(number, r.FieldValue(TaxSummaryForm, number, 0));
                }
                return summary;
            }
        }

        public bool ShowCollapsibleWorksheets { get; set; }

        /// <summary>The errors of the return's forms, as one group: the return.</summary>
        public ICollection<GroupCopyErrorItem> GroupCopyErrors
        {
            get
            {
                // With no open return, the result is an empty list rather than a group with no
                // errors.
                List<GroupCopyErrorItem> groups = new List<GroupCopyErrorItem>();
                TaxReturn r = Return;
                if (r == null)
                {
                    return groups;
                }
                GroupCopyErrorItem group = new GroupCopyErrorItem();
                group.GroupCopyName = r.Template.Name;
                // The checks run anew on every read, and each error keeps its form address, field
                // index and element so the view can go to it. Every item gets the normal error
                // type.
                group.ContainerCopyErrors = FormChecks.Check(r).Select(e =>
                {
                    ContainerCopyErrorItem item = new ContainerCopyErrorItem();
                    item.ContainerCopyName = e.FormTitle;
                    item.Description = e.Message;
                    item.Type = ContainerCopyErrorItem.ErrorType.normal;
                    item.Context = new ActiveGroupContext();
                    // The group address is the return's Id, not the template name shown as the
                    // group's name.
                    item.Context.ActiveGroupCopyAddress = r.Id;
                    item.Context.ActiveContainerCopyAddress = e.FormAddress;
                    item.Context.ActiveFormLineAddress = e.FieldIndex;
                    item.Context.ActiveElementAddress = e.Element;
                    return item;
                }).ToList();
                groups.Add(group);
                return groups;
            }
        }

        public bool EnableDebugMenuFillAll(string FormAddress)
        {
            // This is true only when a return is open, the address names one of its forms, and
            // that form's template has at least one field. An unknown address gives false.
            return Return != null && Return.GetForm(FormAddress) != null && Return.GetForm(FormAddress).Template.Fields.Count > 0;
        }

        /// <summary>
        /// Fills every field of the form with a value of its kind; text fields get "X", or a
        /// letter of their own when PrintCheckboxFlag is set.
        /// </summary>
        public void DebugMenuFillAllFields(bool PrintCheckboxFlag, string FormAddress)
        {
            // This is the same test that enables the menu item, so filling is skipped wherever the
            // item would be disabled.
            if (!EnableDebugMenuFillAll(FormAddress))
            {
                return;
            }
            List<FieldTemplate> fields = Return.GetForm(FormAddress).Template.Fields;
            for (int i = 0; i < fields.Count; i++)
            {
                string value;
                // The value follows the field's type code. Type 11 gets the field's 1-based
                // position (field 0 gets "1"). Types 8 and 9 get a nine-digit string, and type 4
                // gets a fixed date string. Every other type gets "X", or with the flag a letter
                // that cycles every 26 fields: i = 0 gives "A", 25 gives "Z", and 26 gives "A"
                // again.
                switch (fields[i].Type)
                {
                    case 11: value = (i + 1).ToString(CultureInfo.InvariantCulture); break;
                    case 8:
                    case 9: value = "123456789"; break;
                    case 4: value = "01/01/2009"; break;
                    default: value = PrintCheckboxFlag ? ((char)('A' + i % 26)).ToString() : "X"; break;
                }
                // Only element 0 is written, so a table field gets just its first row.
                Return.SetValue(FormAddress, i, 0, value);
            }
        }

        /// <summary>Every value of the return, with whether the interview asks for it.</summary>
        public ICollection<TaxDataItem> TaxDataSourceList
        {
            get
            {
                List<TaxDataItem> items = new List<TaxDataItem>();
                TaxReturn r = Return;
                // With no return, an empty sequence is walked and the list comes back empty.
                foreach (FormCopy form in r == null ? new List<FormCopy>() : r.Forms)
                {
                    for (int i = 0; i < form.Template.Fields.Count; i++)
                    {
                        FieldTemplate template = form.Template.Fields[i];
                        // A field with a negative Table has the single element 0. A table field is
                        // walked over each row of its table, so a table with 3 rows gives elements
                        // 0, 1 and 2.
                        for (int e = 0; e < (template.Table < 0 ? 1 : form.RowCount(template.Table)); e++)
                        {
                            string value = r.GetValue(form.Address, i, e);
                            // Empty values are skipped, so only filled fields are listed.
                            if (value.Length == 0)
                            {
                                continue;
                            }
                            TaxDataItem item = new TaxDataItem();
                            item.FormName = form.Template.Title;
                            item.FieldName = template.Name;
                            item.ValueName = value;
                            item.FullName = form.Template.Title + ": " + template.Name;
                            // The combined name takes the form "address.fieldname", using the
                            // form's address and the template's field name.
                            item.FormFieldName = form.Address + "." + template.Name;
                            item.FormAddress = form.Address;
                            item.FieldIndex = i;
                            item.ElementIndex = e;
                            // The interview is searched once for every listed value, using the
                            // same address and field name that GoToInterview searches with.
                            item.HasAssociatedInterview = EngineApp.Current.Interview.FindField(form.Address, template.Name) != null;
                            items.Add(item);
                        }
                    }
                }
                return items;
            }
        }

        /// <summary>Takes the interview to the step that asks for the item's field.</summary>
        public void GoToInterview(TaxDataItem taxDataEntry)
        {
            // When no step of the interview asks for this form address and field name, nothing
            // happens.
            InterviewDialog dialog = EngineApp.Current.Interview.FindField(taxDataEntry.FormAddress, taxDataEntry.FieldName);
            if (dialog != null)
            {
                EngineApp.Current.Interview.JumpTo(dialog.MapId, dialog.Id);
            }
        }
    }
}
