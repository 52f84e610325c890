// Stand-in for the native tax engine's field checks and calculated fields: the errors a return's
// forms show (required, amount, nine-digit id, date), and the values of fields the template
// calculates from others.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TaxEngine
{
    public sealed class FieldError
    {
        public string FormAddress;
        public string FormTitle;
        public int FieldIndex;
        public int Element;
        public string FieldName;
        public string Message;
    }

    public static class FormChecks
    {
        /// <summary>The errors of every form of the return, in form and field order.</summary>
        public static List<FieldError> Check(TaxReturn r)
        {
            List<FieldError> errors = new List<FieldError>();
            foreach (FormCopy form in r.Forms)
            {
                for (int i = 0; i < form.Template.Fields.Count; i++)
                {
                    FieldTemplate field = form.Template.Fields[i];
                    int elements = field.Table < 0 ? 1 : form.RowCount(field.Table);
                    for (int e = 0; e < elements; e++)
                    {
                        string message = Check(field, r.GetValue(form.Address, i, e));
                        if (message != null)
                        {
                            errors.Add(new FieldError { FormAddress = form.Address, FormTitle = form.Template.Title, FieldIndex = i, Element = e, FieldName = field.Name, Message = message });
                        }
                    }
                }
            }
            return errors;
        }

        private static string Check(FieldTemplate field, string value)
        {
            if (value.Length == 0)
            {
                return field.Required && field.Sum == null && field.Join == null ? field.Name + " is required." : null;
            }
            decimal amount;
            DateTime date;
            switch (field.Type)
            {
                case 11:
                    return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out amount) ? null : field.Name + " must be an amount.";
                case 8:
                case 9:
                    return value.Count(char.IsDigit) == 9 && value.All(c => char.IsDigit(c) || c == '-') ? null : field.Name + " must have 9 digits.";
                case 4:
                    return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? null : field.Name + " must be a date.";
                default:
                    return null;
            }
        }

        /// <summary>
        /// A field's value: a calculated field (sum or join in the template) gives what its sources
        /// hold now, any other field its stored value.
        /// </summary>
        public static string FieldValue(this TaxReturn r, string address, int field, int element)
        {
            FormTemplate form = r.Template.FindForm(address);
            FieldTemplate t = form == null || field < 0 || field >= form.Fields.Count ? null : form.Fields[field];
            if (t != null && t.Sum != null)
            {
                decimal total = 0, v;
                foreach (string source in t.Sum)
                {
                    if (decimal.TryParse(Source(r, source), NumberStyles.Number, CultureInfo.InvariantCulture, out v)) total += v;
                }
                return total.ToString(CultureInfo.InvariantCulture);
            }
            if (t != null && t.Join != null)
            {
                return string.Join(" ", t.Join.Select(source => Source(r, source)).Where(s => s.Length > 0).ToArray());
            }
            return r.GetValue(address, field, element);
        }

        private static string Source(TaxReturn r, string source)
        {
            int dot = source.LastIndexOf('.');
            FormTemplate form = r.Template.FindForm(source.Substring(0, dot));
            return form == null ? string.Empty : r.GetValue(form.Address, form.FieldIndex(source.Substring(dot + 1)), 0);
        }
    }
}
