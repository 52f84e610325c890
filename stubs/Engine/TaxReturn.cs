// Stand-in for the native tax engine's document: one tax return made from a template, its forms
// and their field values (tables keep one element per row), its state and city group copies and
// itemized fields (the total of their statement lines), kept in an XML file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace TaxEngine
{
    public class FieldChangedEventArgs : EventArgs
    {
        public string FormAddress;
        public int FieldIndex;
        public int ElementIndex;
        public string Value;
    }

    /// <summary>Thrown when a protected return is opened without its password or with a wrong one.</summary>
    public class PasswordRequiredException : Exception
    {
        public PasswordRequiredException(string fileName) : base("The return is protected by a password: " + fileName) { }
    }

    public sealed class FormCopy
    {
        public readonly FormTemplate Template;
        internal readonly Dictionary<long, string> Values = new Dictionary<long, string>();
        internal readonly Dictionary<int, int> Rows = new Dictionary<int, int>();

        internal FormCopy(FormTemplate template) { Template = template; }

        public string Address { get { return Template.Address; } }

        internal static long Key(int field, int element) { return ((long)field << 32) | (uint)element; }

        public int RowCount(int table)
        {
            int rows;
            return Rows.TryGetValue(table, out rows) ? rows : 1;
        }

        public IEnumerable<int> TableFields(int table)
        {
            return Enumerable.Range(0, Template.Fields.Count).Where(i => Template.Fields[i].Table == table);
        }
    }

    public sealed class ReturnFileInfo
    {
        public string TemplateId;
        /// <summary>Null when the engine has no such template.</summary>
        public ReturnTemplate Template;
        /// <summary>For a recovery copy: the file the return belongs to ("" when it had none).</summary>
        public string Original;
        public readonly Dictionary<string, string> Properties = new Dictionary<string, string>();
        internal string PasswordHash;

        public bool Accepts(string password)
        {
            return TaxReturn.PasswordMatches(PasswordHash, password);
        }
    }

    public sealed class TaxReturn
    {
        private string myPasswordHash;

        public ReturnTemplate Template { get; private set; }
        /// <summary>The return's id, kept in its file.</summary>
        public string Id { get; private set; }
        public string FilePath { get; set; }
        public bool Modified { get; set; }
        /// <summary>The native document state: 0 when the document is ready, else busy.</summary>
        public short State { get; set; }
        public List<FormCopy> Forms { get; private set; }
        /// <summary>The group copies of the return: its own template first, then the state and city ones added to it.</summary>
        public List<ReturnTemplate> Groups { get; private set; }
        /// <summary>Engine-kept facts about the return (filings reported, transfer source…).</summary>
        public Dictionary<string, string> Properties { get; private set; }

        public event EventHandler<FieldChangedEventArgs> FieldChanged;

        private TaxReturn(ReturnTemplate template)
        {
            Template = template;
            Id = Guid.NewGuid().ToString();
            Forms = new List<FormCopy>();
            Groups = new List<ReturnTemplate> { template };
            Properties = new Dictionary<string, string>();
        }

        /// <summary>A new return holds the template's main form; the others are added on use.</summary>
        public static TaxReturn Create(ReturnTemplate template)
        {
            TaxReturn r = new TaxReturn(template);
            r.Forms.Add(new FormCopy(template.Forms[0]));
            return r;
        }

        public bool HasPassword { get { return myPasswordHash != null; } }

        public void SetPassword(string password)
        {
            myPasswordHash = string.IsNullOrEmpty(password) ? null : Hash(password);
            Modified = true;
        }

        internal static bool PasswordMatches(string hash, string password)
        {
            return hash == null || (password != null && Hash(password) == hash);
        }

        private static string Hash(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        public FormCopy GetForm(string address)
        {
            return Forms.FirstOrDefault(f => f.Address == address);
        }

        /// <summary>A form of one of the return's groups.</summary>
        public FormTemplate FindForm(string address)
        {
            return Groups.Select(g => g.FindForm(address)).FirstOrDefault(f => f != null);
        }

        /// <summary>Adds a state or city group copy with its main form; false when the return has it.</summary>
        public bool AddGroup(ReturnTemplate template)
        {
            if (Groups.Any(g => g.Id == template.Id))
            {
                return false;
            }
            Groups.Add(template);
            Forms.Add(new FormCopy(template.Forms[0]));
            Modified = true;
            return true;
        }

        /// <summary>Removes an added group copy and its forms; the return's own group stays.</summary>
        public bool RemoveGroup(string templateId)
        {
            ReturnTemplate group = Groups.Skip(1).FirstOrDefault(g => g.Id == templateId);
            if (group == null)
            {
                return false;
            }
            Forms.RemoveAll(f => group.Forms.Contains(f.Template));
            Groups.Remove(group);
            Modified = true;
            return true;
        }

        /// <summary>
        /// The statement of an itemized field (added when the return has none yet); null when the
        /// field is not itemized.
        /// </summary>
        public FormCopy Itemize(string address, int field)
        {
            FormTemplate form = FindForm(address);
            string statement = form == null || field < 0 || field >= form.Fields.Count ? null : form.Fields[field].Itemize;
            return statement == null ? null : AddForm(statement.Substring(0, statement.LastIndexOf('.')));
        }

        public FormCopy AddForm(string address)
        {
            FormCopy form = GetForm(address);
            if (form == null)
            {
                FormTemplate t = FindForm(address);
                if (t == null)
                {
                    throw new ArgumentException("No form " + address + " in template " + Template.Id);
                }
                form = new FormCopy(t);
                Forms.Add(form);
                Modified = true;
            }
            return form;
        }

        public bool RemoveForm(string address)
        {
            FormCopy form = GetForm(address);
            // The main form stays: a return without it is no return.
            if (form == null || form == Forms[0])
            {
                return false;
            }
            Forms.Remove(form);
            Modified = true;
            return true;
        }

        public string GetValue(string address, int field, int element)
        {
            FormCopy form = GetForm(address);
            string value;
            return form != null && form.Values.TryGetValue(FormCopy.Key(field, element), out value) ? value : string.Empty;
        }

        public void SetValue(string address, int field, int element, string value)
        {
            FormCopy form = GetForm(address);
            if (form == null || field < 0 || field >= form.Template.Fields.Count)
            {
                throw new ArgumentException("No field " + field + " on form " + address);
            }
            form.Values[FormCopy.Key(field, element)] = value ?? string.Empty;
            Modified = true;
            EventHandler<FieldChangedEventArgs> handler = FieldChanged;
            if (handler != null)
            {
                handler(this, new FieldChangedEventArgs { FormAddress = address, FieldIndex = field, ElementIndex = element, Value = value });
            }
            Totalize(form, field);
        }

        /// <summary>An itemized field gets the total of the lines of its statement column.</summary>
        private void Totalize(FormCopy statement, int column)
        {
            string source = statement.Address + "." + statement.Template.Fields[column].Name;
            foreach (FormCopy form in Forms.ToList())
                for (int i = 0; i < form.Template.Fields.Count; i++)
                {
                    if (form.Template.Fields[i].Itemize != source) continue;
                    decimal total = 0, v;
                    for (int row = 0; row < statement.RowCount(statement.Template.Fields[column].Table); row++)
                        if (decimal.TryParse(GetValue(statement.Address, column, row), NumberStyles.Number, CultureInfo.InvariantCulture, out v)) total += v;
                    SetValue(form.Address, i, 0, total.ToString(CultureInfo.InvariantCulture));
                }
        }

        /// <summary>Inserts an empty row before rowIndex; -1 appends it.</summary>
        public bool InsertRow(string address, int table, int rowIndex)
        {
            FormCopy form = GetForm(address);
            if (form == null || !form.TableFields(table).Any()) return false;
            int rows = form.RowCount(table);
            if (rowIndex < 0 || rowIndex > rows) rowIndex = rows;
            foreach (int f in form.TableFields(table))
            {
                for (int row = rows; row > rowIndex; row--) Move(form, f, row - 1, row);
                form.Values.Remove(FormCopy.Key(f, rowIndex));
            }
            form.Rows[table] = rows + 1;
            Modified = true;
            return true;
        }

        /// <summary>Removes a row; the last row of a table stays and is only emptied.</summary>
        public bool DeleteRow(string address, int table, int rowIndex)
        {
            FormCopy form = GetForm(address);
            if (form == null || rowIndex < 0 || rowIndex >= form.RowCount(table)) return false;
            int rows = form.RowCount(table);
            foreach (int f in form.TableFields(table))
            {
                for (int row = rowIndex; row < rows - 1; row++) Move(form, f, row + 1, row);
                form.Values.Remove(FormCopy.Key(f, rows - 1));
            }
            form.Rows[table] = Math.Max(1, rows - 1);
            Modified = true;
            foreach (int f in form.TableFields(table)) Totalize(form, f);
            return true;
        }

        /// <summary>Sorts the rows by the table's first column (numbers by value, else text).</summary>
        public bool SortTable(string address, int table)
        {
            FormCopy form = GetForm(address);
            if (form == null) return false;
            int[] fields = form.TableFields(table).ToArray();
            if (fields.Length == 0) return false;
            int rows = form.RowCount(table);
            List<string[]> data = Enumerable.Range(0, rows).Select(r => fields.Select(f => GetValue(address, f, r)).ToArray()).ToList();
            List<string[]> sorted = data.OrderBy(d => d[0], Comparer<string>.Create(CompareCells)).ToList();
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < fields.Length; c++)
                    form.Values[FormCopy.Key(fields[c], r)] = sorted[r][c];
            Modified = true;
            return true;
        }

        private static int CompareCells(string a, string b)
        {
            decimal x, y;
            if (decimal.TryParse(a, NumberStyles.Any, CultureInfo.InvariantCulture, out x) && decimal.TryParse(b, NumberStyles.Any, CultureInfo.InvariantCulture, out y))
                return x.CompareTo(y);
            return string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
        }

        private static void Move(FormCopy form, int field, int from, int to)
        {
            string v;
            if (form.Values.TryGetValue(FormCopy.Key(field, from), out v)) form.Values[FormCopy.Key(field, to)] = v;
            else form.Values.Remove(FormCopy.Key(field, to));
        }

        /// <summary>
        /// Copies the values of a prior-year return into the fields of this one that have the same
        /// form address and field name; returns how many values were copied.
        /// </summary>
        public int TransferFrom(TaxReturn source)
        {
            int copied = 0;
            // The return remembers its source and last year's totals (the year-to-year comparison).
            Properties["Transfer.Source"] = source.FilePath ?? string.Empty;
            Properties["Transfer.Forms"] = string.Join(",", source.Forms.Select(f => f.Template.Title).ToArray());
            foreach (string role in PriorYearRoles)
            {
                Properties["PriorYear." + role] = source.Total(role).ToString(CultureInfo.InvariantCulture);
            }
            foreach (FormCopy from in source.Forms)
            {
                FormTemplate target = Template.FindForm(from.Address);
                if (target == null) continue;
                FormCopy to = AddForm(from.Address);
                foreach (KeyValuePair<int, int> rows in from.Rows) to.Rows[rows.Key] = rows.Value;
                foreach (KeyValuePair<long, string> v in from.Values)
                {
                    int index = target.FieldIndex(from.Template.Fields[(int)(v.Key >> 32)].Name);
                    if (index < 0 || v.Value.Length == 0) continue;
                    SetValue(from.Address, index, (int)(v.Key & 0xffffffff), v.Value);
                    copied++;
                }
            }
            return copied;
        }

        /// <summary>The sum of the fields whose role is "refund" (negative means owed).</summary>
        public decimal Refund
        {
            get { return Total("refund"); }
        }

        /// <summary>The sum of the fields with the given role (income, deduction, withholding, tax, refund).</summary>
        public decimal Total(string role)
        {
            decimal total = 0;
            foreach (FormCopy form in Forms)
                for (int i = 0; i < form.Template.Fields.Count; i++)
                {
                    decimal v;
                    if (form.Template.Fields[i].Role == role && decimal.TryParse(GetValue(form.Address, i, 0), NumberStyles.Any, CultureInfo.InvariantCulture, out v))
                        total += v;
                }
            return total;
        }

        /// <summary>The roles whose prior-year totals a transfer keeps in the return.</summary>
        public static readonly string[] PriorYearRoles = { "income", "deduction", "withholding", "tax", "refund" };

        /// <summary>The return's forms and values as the form markup the print engine reads.</summary>
        public string ToFormML()
        {
            XElement set = new XElement("FormSet", new XAttribute("template", Template.Id), new XAttribute("year", Template.Year));
            foreach (FormCopy form in Forms)
            {
                XElement fe = new XElement("Form", new XAttribute("address", form.Address), new XAttribute("title", form.Template.Title));
                for (int i = 0; i < form.Template.Fields.Count; i++)
                {
                    int elements = form.Template.Fields[i].Table < 0 ? 1 : form.RowCount(form.Template.Fields[i].Table);
                    for (int e = 0; e < elements; e++)
                        fe.Add(new XElement("Field", new XAttribute("index", i), new XAttribute("element", e),
                            new XAttribute("name", form.Template.Fields[i].Name), GetValue(form.Address, i, e)));
                }
                set.Add(fe);
            }
            return set.ToString(SaveOptions.DisableFormatting);
        }

        public void Save(string path)
        {
            Write(path, null);
            FilePath = path;
            Modified = false;
        }

        /// <summary>
        /// Writes a recovery copy (the auto-save): the return's state stays as it is and the copy
        /// names the file it belongs to.
        /// </summary>
        public void SaveRecovery(string path)
        {
            Write(path, FilePath ?? string.Empty);
        }

        private void Write(string path, string original)
        {
            XElement root = new XElement("TaxReturn", new XAttribute("template", Template.Id), new XAttribute("id", Id));
            if (original != null) root.Add(new XAttribute("original", original));
            if (myPasswordHash != null) root.Add(new XAttribute("password", myPasswordHash));
            foreach (KeyValuePair<string, string> p in Properties) root.Add(new XElement("Property", new XAttribute("name", p.Key), p.Value));
            foreach (ReturnTemplate group in Groups.Skip(1)) root.Add(new XElement("Group", new XAttribute("template", group.Id)));
            foreach (FormCopy form in Forms)
            {
                XElement fe = new XElement("Form", new XAttribute("address", form.Address));
                foreach (KeyValuePair<int, int> t in form.Rows) fe.Add(new XElement("Table", new XAttribute("index", t.Key), new XAttribute("rows", t.Value)));
                foreach (KeyValuePair<long, string> v in form.Values)
                    fe.Add(new XElement("Value", new XAttribute("field", (int)(v.Key >> 32)), new XAttribute("element", (int)(v.Key & 0xffffffff)), v.Value));
                root.Add(fe);
            }
            new XDocument(root).Save(path);
        }

        /// <summary>
        /// What a return file tells without its password (as the return list shows it): template,
        /// engine properties, protection and, for a recovery copy, the file it belongs to.
        /// </summary>
        public static ReturnFileInfo ReadInfo(string path, EngineData data)
        {
            XElement root;
            try
            {
                root = XDocument.Load(path).Root;
            }
            catch (System.Xml.XmlException e)
            {
                throw new InvalidDataException("Not a tax return file: " + path, e);
            }
            if (root.Name != "TaxReturn")
            {
                throw new InvalidDataException("Not a tax return file: " + path);
            }
            ReturnFileInfo info = new ReturnFileInfo();
            info.TemplateId = (string)root.Attribute("template");
            info.Template = data.FindTemplate(info.TemplateId);
            info.Original = (string)root.Attribute("original");
            info.PasswordHash = (string)root.Attribute("password");
            foreach (XElement p in root.Elements("Property")) info.Properties[(string)p.Attribute("name")] = p.Value;
            return info;
        }

        /// <summary>Opens a saved return. A protected return needs its password.</summary>
        public static TaxReturn Load(string path, EngineData data, string password)
        {
            XElement root;
            try
            {
                root = XDocument.Load(path).Root;
            }
            catch (System.Xml.XmlException e)
            {
                throw new InvalidDataException("Not a tax return file: " + path, e);
            }
            ReturnTemplate template = root.Name == "TaxReturn" ? data.FindTemplate((string)root.Attribute("template")) : null;
            if (template == null)
            {
                throw new InvalidDataException("Not a tax return file: " + path);
            }
            TaxReturn r = new TaxReturn(template);
            r.Id = (string)root.Attribute("id") ?? r.Id;
            r.myPasswordHash = (string)root.Attribute("password");
            if (!PasswordMatches(r.myPasswordHash, password))
            {
                throw new PasswordRequiredException(path);
            }
            foreach (XElement p in root.Elements("Property")) r.Properties[(string)p.Attribute("name")] = p.Value;
            foreach (XElement g in root.Elements("Group")) r.Groups.Add(data.FindTemplate((string)g.Attribute("template")));
            foreach (XElement fe in root.Elements("Form"))
            {
                FormCopy form = new FormCopy(r.FindForm((string)fe.Attribute("address")));
                foreach (XElement t in fe.Elements("Table")) form.Rows[(int)t.Attribute("index")] = (int)t.Attribute("rows");
                foreach (XElement v in fe.Elements("Value")) form.Values[FormCopy.Key((int)v.Attribute("field"), (int)v.Attribute("element"))] = v.Value;
                r.Forms.Add(form);
            }
            r.FilePath = path;
            return r;
        }
    }
}
