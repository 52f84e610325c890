// Stand-in for the native tax engine's step-by-step interview: the interview script (topic list and
// entry point maps, shipped as data in local/easystep), the dialog on screen with its navigation
// (next, back, jump, topic list, final review), and the answers, which go into the fields of the
// open return. Dialogs reach the managed side as the native engine hands them over: a dialog info
// block holding the addresses of its control blocks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace TaxEngine
{
    /// <summary>The calls the native interview makes into the managed side.</summary>
    public interface IInterviewHost
    {
        /// <summary>
        /// dialogInfo holds an IntPtr[] of control blocks; a block has the control id (int32 at 0),
        /// its LAYOUT (byte at 4) and span (byte at 5), and holds the control's screen markup.
        /// </summary>
        void CreateControls(IntPtr dialogInfo);
        void DestroyControls();
        /// <summary>Both titles are engine strings (NativeHeap).</summary>
        void Navigated(IntPtr dialogTitle, IntPtr genericDialogTitle);
        void UpdateValues(string formAddress);
        bool RetrieveValuation();
    }

    public sealed class InterviewControl
    {
        public int Id;
        public byte Layout;
        public byte Span;
        public string Form;
        public string Field;
        public string Action;
        public string Markup;
        public XElement Item;
    }

    public sealed class InterviewDialog
    {
        public string MapId;
        public string Id;
        public string Title;
        /// <summary>For an import step, the source it imports from (its import attribute); else null.</summary>
        public string Import;
        public List<InterviewControl> Controls = new List<InterviewControl>();
    }

    public sealed class InterviewTopic
    {
        public string Name;
        public string MapId;
        public List<InterviewDialog> Dialogs = new List<InterviewDialog>();
    }

    public sealed class InterviewEngine
    {
        /// <summary>The engine's LAYOUT values by name, in their order.</summary>
        private static readonly string[] LayoutNames = { "LINE_START", "LINE_END", "LIST_SOURCE_START", "LIST_STACKED", "LIST_ROW", "RSUB", "LSUB" };
        private static readonly string[] EngineAttributes = { "layout", "span", "form", "field" };

        private readonly EngineApp myApp;
        private readonly Stack<InterviewDialog> myHistory = new Stack<InterviewDialog>();
        private readonly Dictionary<int, InterviewControl> myControls = new Dictionary<int, InterviewControl>();
        private readonly List<IntPtr> myBlocks = new List<IntPtr>();
        private List<InterviewTopic> myTopics;
        private List<InterviewTopic> myMaps;
        private int myNextId = 1;

        public InterviewEngine(EngineApp app)
        {
            myApp = app;
        }

        public IInterviewHost Host { get; set; }

        /// <summary>The dialog on screen; null before the interview starts.</summary>
        public InterviewDialog Current { get; private set; }

        public static string ScriptFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(EngineData.DefaultPath), "local", "easystep"); }
        }

        /// <summary>The topics of the script's topic list (TP_*.xml), each with its map's dialogs.</summary>
        public IList<InterviewTopic> Topics
        {
            get
            {
                if (myTopics == null)
                {
                    myTopics = new List<InterviewTopic>();
                    string list = Directory.Exists(ScriptFolder) ? Directory.GetFiles(ScriptFolder, "TP_*.xml").OrderBy(f => f).FirstOrDefault() : null;
                    foreach (XElement t in list == null ? new XElement[0] : XDocument.Load(list).Root.Elements("Topic"))
                    {
                        myTopics.Add(Map((string)t.Attribute("name"), Path.GetFileName((string)t.Attribute("EntryPointMapID"))));
                    }
                }
                return myTopics;
            }
        }

        /// <summary>Every entry point map of the script: the topics', then the ones only a jump reaches (imports, upgrade).</summary>
        public IList<InterviewTopic> Maps
        {
            get
            {
                if (myMaps == null)
                {
                    myMaps = new List<InterviewTopic>(Topics);
                    foreach (string file in Directory.Exists(ScriptFolder) ? Directory.GetFiles(ScriptFolder, "EP_*.xml").OrderBy(f => f) : Enumerable.Empty<string>())
                    {
                        if (!myMaps.Any(t => t.MapId == Path.GetFileName(file)))
                        {
                            myMaps.Add(Map(null, Path.GetFileName(file)));
                        }
                    }
                }
                return myMaps;
            }
        }

        private InterviewTopic Map(string name, string mapId)
        {
            InterviewTopic map = new InterviewTopic { Name = name, MapId = mapId };
            foreach (XElement d in XDocument.Load(Path.Combine(ScriptFolder, mapId)).Root.Elements("Dialog"))
            {
                InterviewDialog dialog = Dialog(mapId, (string)d.Attribute("id"), (string)d.Attribute("title"), d.Elements());
                dialog.Import = (string)d.Attribute("import");
                map.Dialogs.Add(dialog);
            }
            return map;
        }

        /// <summary>Shows the dialog the interview was at, or the first one.</summary>
        public void Start()
        {
            if (Current != null)
            {
                Show(Current, false);
            }
            else if (Topics.Count > 0)
            {
                Show(Topics[0].Dialogs[0], false);
            }
        }

        /// <summary>The next dialog of the topic, else the next topic's first, after the last one the final review.</summary>
        public void Next()
        {
            InterviewTopic topic = TopicOf(Current);
            if (topic == null)
            {
                Show(Topics[0].Dialogs[0], true);
                return;
            }
            int dialog = topic.Dialogs.IndexOf(Current);
            int next = Topics.IndexOf(topic) + 1;
            if (dialog + 1 < topic.Dialogs.Count)
            {
                Show(topic.Dialogs[dialog + 1], true);
            }
            else if (next < Topics.Count)
            {
                Show(Topics[next].Dialogs[0], true);
            }
            else
            {
                FinalReview();
            }
        }

        /// <summary>Back to the dialog shown before this one; false when there is none.</summary>
        public bool Back()
        {
            if (myHistory.Count == 0)
            {
                return false;
            }
            Show(myHistory.Pop(), false);
            return true;
        }

        /// <summary>Jumps to a dialog of an entry point map (its first one when dialogId is empty); the map id may be written with the engine's backslash.</summary>
        public bool JumpTo(string mapId, string dialogId)
        {
            InterviewTopic topic = Maps.FirstOrDefault(t => string.Equals(t.MapId, Path.GetFileName((mapId ?? "").Replace('\\', '/')), StringComparison.OrdinalIgnoreCase));
            InterviewDialog dialog = topic == null ? null : string.IsNullOrEmpty(dialogId) ? topic.Dialogs[0] : topic.Dialogs.FirstOrDefault(d => d.Id == dialogId);
            if (dialog != null)
            {
                Show(dialog, true);
            }
            return dialog != null;
        }

        public bool ActivateTopic(string name)
        {
            InterviewTopic topic = Topics.FirstOrDefault(t => t.Name == name);
            return topic != null && JumpTo(topic.MapId, null);
        }

        /// <summary>The dialog that asks for a field of the return, or null.</summary>
        public InterviewDialog FindField(string form, string field)
        {
            return Topics.SelectMany(t => t.Dialogs).FirstOrDefault(d => d.Controls.Any(c => c.Form == form && c.Field == field));
        }

        public void ShowTopicList()
        {
            List<XElement> items = new List<XElement> { Text("Pick a topic to work on.") };
            items.AddRange(Topics.Select(t => Button("Topic:" + t.Name, t.Name)));
            items.Add(Button("Review", "Final review"));
            Show(Dialog(string.Empty, "TopicList", "Topic list", items), true);
        }

        /// <summary>The review of the return: the errors its forms show now.</summary>
        public void FinalReview()
        {
            List<FieldError> errors = myApp.ActiveReturn == null ? new List<FieldError>() : FormChecks.Check(myApp.ActiveReturn);
            List<XElement> items = new List<XElement> { Text(errors.Count == 0 ? "We found nothing to fix." : "We found " + errors.Count + " thing(s) to fix.") };
            items.AddRange(errors.Select(e => Text(e.FormTitle + ": " + e.Message)));
            items.Add(Button("Back", "Back"));
            items.Add(Button("TopicList", "Topic list"));
            Show(Dialog(string.Empty, "FinalReview", "Final review", items), true);
        }

        public InterviewControl Control(int id)
        {
            InterviewControl control;
            return myControls.TryGetValue(id, out control) ? control : null;
        }

        /// <summary>The value of the field the control is tied to; empty when it is tied to none.</summary>
        public string GetValue(int id)
        {
            InterviewControl c = Control(id);
            TaxReturn r = myApp.ActiveReturn;
            return c == null || c.Form == null || r == null ? string.Empty : r.GetValue(c.Form, r.Template.FindForm(c.Form).FieldIndex(c.Field), 0);
        }

        /// <summary>
        /// Writes an answer into the field the control is tied to, adding its form to the return on
        /// first use; an institution list writes the name of the institution whose id it gets. A
        /// field written on an import step is recorded as imported from its source: the return's
        /// property "Import.source" lists such fields as form.field, ';'-separated.
        /// </summary>
        public void SetValue(int id, string value)
        {
            InterviewControl c = Control(id);
            TaxReturn r = myApp.ActiveReturn;
            if (c == null || c.Form == null || r == null)
            {
                return;
            }
            XElement institution = c.Item.Elements("Institution").FirstOrDefault(i => (string)i.Attribute("Id") == value);
            r.AddForm(c.Form);
            r.SetValue(c.Form, r.Template.FindForm(c.Form).FieldIndex(c.Field), 0, institution == null ? value : institution.Value);
            if (Current != null && Current.Import != null && Current.Controls.Contains(c))
            {
                string key = "Import." + Current.Import, field = c.Form + "." + c.Field, fields;
                r.Properties.TryGetValue(key, out fields);
                if (!(fields ?? string.Empty).Split(';').Contains(field))
                {
                    r.Properties[key] = string.IsNullOrEmpty(fields) ? field : fields + ";" + field;
                }
            }
            if (Host != null)
            {
                Host.UpdateValues(c.Form);
            }
        }

        public void ButtonPush(int id)
        {
            InterviewControl c = Control(id);
            if (c != null)
            {
                Do(c.Action);
            }
        }

        /// <summary>Runs a button's action: Next, Back, Review, TopicList, Topic:name, Valuation,
        /// AddState:template (adds that state's group to the open return, then goes on),
        /// Itemize:form.field (shows the statement of that itemized field).</summary>
        public bool Do(string action)
        {
            if (action != null && action.StartsWith("Itemize:") && myApp.ActiveReturn != null && myApp.Host != null)
            {
                string[] field = action.Substring(8).Split('.');
                FormCopy statement = myApp.ActiveReturn.Itemize(field[0], myApp.ActiveReturn.FindForm(field[0]).FieldIndex(field[1]));
                myApp.Host.DisplayItemization(statement.Address);
                return true;
            }
            if (action != null && action.StartsWith("AddState:") && myApp.ActiveReturn != null)
            {
                myApp.ActiveReturn.AddGroup(myApp.Data.FindTemplate(action.Substring(9)));
                Next();
                return true;
            }
            switch (action ?? string.Empty)
            {
                case "Next": Next(); return true;
                case "Back": return Back();
                case "Review": FinalReview(); return true;
                case "TopicList": ShowTopicList(); return true;
                case "Valuation": return Host != null && Host.RetrieveValuation();
                default: return action.StartsWith("Topic:") && ActivateTopic(action.Substring(6));
            }
        }

        public InterviewTopic TopicOf(InterviewDialog dialog)
        {
            return dialog == null ? null : Topics.FirstOrDefault(t => t.MapId == dialog.MapId);
        }

        private void Show(InterviewDialog dialog, bool remember)
        {
            if (remember && Current != null && Current != dialog)
            {
                myHistory.Push(Current);
            }
            Current = dialog;
            if (Host == null)
            {
                return;
            }
            Host.DestroyControls();
            foreach (IntPtr block in myBlocks)
            {
                NativeHeap.Free(block);
            }
            myBlocks.Clear();
            IntPtr[] controls = dialog.Controls.Select(c =>
            {
                IntPtr p = Keep(NativeHeap.New(c.Markup, 8));
                Marshal.WriteInt32(p, 0, c.Id);
                Marshal.WriteByte(p, 4, c.Layout);
                Marshal.WriteByte(p, 5, c.Span);
                return p;
            }).ToArray();
            InterviewTopic topic = TopicOf(dialog);
            Host.Navigated(Keep(NativeHeap.New(dialog.Title, 8)), Keep(NativeHeap.New(topic == null ? dialog.Title : topic.Name, 8)));
            Host.CreateControls(Keep(NativeHeap.New(controls, 8)));
        }

        private IntPtr Keep(IntPtr block)
        {
            myBlocks.Add(block);
            return block;
        }

        private InterviewDialog Dialog(string mapId, string id, string title, IEnumerable<XElement> items)
        {
            InterviewDialog dialog = new InterviewDialog { MapId = mapId, Id = id, Title = title };
            foreach (XElement e in items)
            {
                XElement item = new XElement(e);
                InterviewControl c = new InterviewControl
                {
                    Id = myNextId++,
                    Layout = (byte)Math.Max(0, Array.IndexOf(LayoutNames, (string)e.Attribute("layout") ?? "LINE_END")),
                    Span = (byte)((int?)e.Attribute("span") ?? 1),
                    Form = (string)e.Attribute("form"),
                    Field = (string)e.Attribute("field"),
                    Action = (string)e.Attribute("Action"),
                    Item = item
                };
                foreach (string name in EngineAttributes)
                {
                    item.SetAttributeValue(name, null);
                }
                if (item.Name != "TextBlock")
                {
                    item.SetAttributeValue("CoreControlId", c.Id);
                }
                c.Markup = item.ToString(SaveOptions.DisableFormatting);
                myControls[c.Id] = c;
                dialog.Controls.Add(c);
            }
            return dialog;
        }

        private static XElement Text(string text)
        {
            return new XElement("TextBlock", new XAttribute("layout", "LINE_END"), new XAttribute("span", 2), new XElement("Run", text));
        }

        private static XElement Button(string action, string text)
        {
            return new XElement("Button", new XAttribute("layout", "LINE_END"), new XAttribute("Action", action), text);
        }
    }
}
