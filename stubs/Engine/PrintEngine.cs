// Stand-in for the native tax engine's print system: the print list of a return's form markup,
// the PDF job that prints the listed forms (one page per form, field names and values) and the
// printer the job goes to (a queue folder per printer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace TaxEngine
{
    public static class PrintEngine
    {
        /// <summary>
        /// The forms of formML in order; when the application's print list names forms, only
        /// those.
        /// </summary>
        public static string GetPrintList(string formML, string appPrintListML)
        {
            HashSet<string> wanted = new HashSet<string>();
            if (!string.IsNullOrEmpty(appPrintListML))
            {
                foreach (XElement f in XElement.Parse(appPrintListML).Elements("Form")) wanted.Add((string)f.Attribute("address"));
            }
            XElement list = new XElement("PrintList");
            foreach (XElement form in XElement.Parse(formML).Elements("Form"))
            {
                if (wanted.Count == 0 || wanted.Contains((string)form.Attribute("address")))
                {
                    list.Add(new XElement("Form", form.Attribute("address"), form.Attribute("title")));
                }
            }
            return list.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>A PDF with one page for each form of the print list.</summary>
        public static byte[] GetPdf(string formML, string printListML)
        {
            XElement forms = XElement.Parse(formML);
            List<List<string>> pages = new List<List<string>>();
            foreach (XElement item in XElement.Parse(printListML).Elements("Form"))
            {
                XElement form = forms.Elements("Form").FirstOrDefault(f => (string)f.Attribute("address") == (string)item.Attribute("address"));
                if (form == null) continue;
                List<string> lines = new List<string> { (string)form.Attribute("address") + " - " + (string)form.Attribute("title") };
                foreach (XElement field in form.Elements("Field"))
                {
                    int element = (int)field.Attribute("element");
                    lines.Add((string)field.Attribute("name") + (element > 0 ? " [" + element + "]" : "") + ": " + field.Value);
                }
                pages.Add(lines);
            }
            return WritePdf(pages);
        }

        /// <summary>
        /// Sends a print job to a printer: the stand-in of the device puts the job's pages (the
        /// PDF) once for each copy into the printer's queue folder, &lt;folder&gt;/&lt;printer&gt;/.
        /// Returns the files of the job.
        /// </summary>
        public static IList<string> Print(string folder, string printer, int copies, byte[] pdf)
        {
            if (string.IsNullOrEmpty(printer)) throw new ArgumentException("No printer was chosen.");
            string queue = Path.Combine(folder, string.Join("_", printer.Split(Path.GetInvalidFileNameChars())));
            Directory.CreateDirectory(queue);
            List<string> files = new List<string>();
            string job = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture);
            for (int copy = 1; copy <= Math.Max(1, copies); copy++)
            {
                string file = Path.Combine(queue, job + "-" + copy + ".pdf");
                File.WriteAllBytes(file, pdf);
                files.Add(file);
            }
            return files;
        }

        private static byte[] WritePdf(List<List<string>> pages)
        {
            List<string> objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
            foreach (List<string> lines in pages)
            {
                StringBuilder text = new StringBuilder("BT /F1 11 Tf 14 TL 50 750 Td\n");
                foreach (string line in lines)
                {
                    text.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                }
                text.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objects.Count + 2) + " 0 R >>");
                objects.Add("<< /Length " + Encoding.GetEncoding(28591).GetByteCount(text.ToString()) + " >>\nstream\n" + text + "\nendstream");
            }
            MemoryStream pdf = new MemoryStream();
            Encoding latin1 = Encoding.GetEncoding(28591);
            Action<string> write = s => { byte[] b = latin1.GetBytes(s); pdf.Write(b, 0, b.Length); };
            write("%PDF-1.4\n");
            List<long> offsets = new List<long>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Position);
                write((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = pdf.Position;
            write("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets) write(offset.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
            write("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return pdf.ToArray();
        }
    }
}
