// Stand-in for the native tax engine: its data (core version, font table, return templates),
// read from templates.xml beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TaxEngine
{
    public sealed class FontInfo
    {
        public string Family;
        public double Size;
        public bool Italic;
        public int Weight;
    }

    public sealed class FieldTemplate
    {
        public string Name;
        public byte Type;
        public byte SubType;
        public string Role;
        /// <summary>An empty required field is a form error.</summary>
        public bool Required;
        /// <summary>A calculated field: the sum of these "form.field" values, or their text joined by spaces.</summary>
        public string[] Sum;
        public string[] Join;
        /// <summary>-1 for a plain field, else the index of the table whose column it is.</summary>
        public int Table = -1;
        /// <summary>An itemized field: the "form.field" statement column whose lines it totals.</summary>
        public string Itemize;
        /// <summary>A link field: the form whose copies a link from it adds and shows.</summary>
        public string Link;
    }

    public sealed class FormTemplate
    {
        public string Address;
        public string Title;
        /// <summary>The tables whose rows go across the form.</summary>
        public HashSet<int> HorizontalTables = new HashSet<int>();
        public List<FieldTemplate> Fields = new List<FieldTemplate>();

        public int FieldIndex(string name)
        {
            return Fields.FindIndex(f => f.Name == name);
        }
    }

    public sealed class ReturnTemplate
    {
        public string Id;
        public string Name;
        public int Year;
        /// <summary>The agency of the return: Federal, State or City.</summary>
        public string Scope;
        public bool IsDefault;
        public List<FormTemplate> Forms = new List<FormTemplate>();

        public FormTemplate FindForm(string address)
        {
            return Forms.FirstOrDefault(f => f.Address == address);
        }
    }

    /// <summary>An entry of the valuation catalogue: a category (ParentId 0) or an item of one.</summary>
    public sealed class ValuationItem
    {
        public int Id;
        public int ParentId;
        public string Name;
        public string Description;
        public string High;
        public string Medium;
        public string Low;
        public bool IsCategory;
    }

    public sealed class EngineData
    {
        public string ValuationHeader;
        public List<ValuationItem> Valuations = new List<ValuationItem>();
        public string CoreVersion;
        public List<FontInfo> Fonts = new List<FontInfo>();
        public List<ReturnTemplate> Templates = new List<ReturnTemplate>();

        public static string DefaultPath
        {
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(EngineData).Assembly.CodeBase).LocalPath), "templates.xml"); }
        }

        public static EngineData Load(string path)
        {
            XElement root = XDocument.Load(path).Root;
            EngineData data = new EngineData();
            data.CoreVersion = (string)root.Attribute("coreVersion");
            foreach (XElement f in root.Elements("Fonts").Elements("Font"))
            {
                data.Fonts.Add(new FontInfo
                {
                    Family = (string)f.Attribute("family"),
                    Size = (double)f.Attribute("size"),
                    Italic = (bool?)f.Attribute("italic") ?? false,
                    Weight = (int)f.Attribute("weight")
                });
            }
            foreach (XElement t in root.Elements("Template"))
            {
                ReturnTemplate template = new ReturnTemplate
                {
                    Id = (string)t.Attribute("id"),
                    Name = (string)t.Attribute("name"),
                    Year = (int)t.Attribute("year"),
                    Scope = (string)t.Attribute("scope") ?? "Federal",
                    IsDefault = (bool?)t.Attribute("default") ?? false
                };
                foreach (XElement fe in t.Elements("Form"))
                {
                    FormTemplate form = new FormTemplate { Address = (string)fe.Attribute("address"), Title = (string)fe.Attribute("title") };
                    foreach (string table in ((string)fe.Attribute("horizontalTables") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        form.HorizontalTables.Add(int.Parse(table));
                    }
                    foreach (XElement fi in fe.Elements("Field"))
                    {
                        form.Fields.Add(new FieldTemplate
                        {
                            Name = (string)fi.Attribute("name"),
                            Type = (byte)(int)fi.Attribute("type"),
                            SubType = (byte)(int)fi.Attribute("subtype"),
                            Role = (string)fi.Attribute("role"),
                            Required = (bool?)fi.Attribute("required") ?? false,
                            Sum = Names(fi.Attribute("sum")),
                            Join = Names(fi.Attribute("join")),
                            Table = (int?)fi.Attribute("table") ?? -1,
                            Itemize = (string)fi.Attribute("itemize"),
                            Link = (string)fi.Attribute("link")
                        });
                    }
                    template.Forms.Add(form);
                }
                data.Templates.Add(template);
            }
            XElement valuations = root.Element("Valuations");
            data.ValuationHeader = (string)valuations.Attribute("header");
            foreach (XElement c in valuations.Elements("Category"))
            {
                data.Valuations.Add(Valuation(c, 0));
                foreach (XElement i in c.Elements("Item")) data.Valuations.Add(Valuation(i, (int)c.Attribute("id")));
            }
            return data;
        }

        private static string[] Names(XAttribute a)
        {
            return a == null ? null : a.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static ValuationItem Valuation(XElement e, int parent)
        {
            return new ValuationItem
            {
                Id = (int)e.Attribute("id"), ParentId = parent, Name = (string)e.Attribute("name"), Description = (string)e.Attribute("description"),
                High = (string)e.Attribute("high"), Medium = (string)e.Attribute("med"), Low = (string)e.Attribute("low"), IsCategory = parent == 0
            };
        }

        public ReturnTemplate FindTemplate(string id)
        {
            return Templates.FirstOrDefault(t => t.Id == id);
        }

        public ReturnTemplate DefaultTemplate
        {
            get { return Templates.FirstOrDefault(t => t.IsDefault) ?? Templates.FirstOrDefault(); }
        }
    }
}
