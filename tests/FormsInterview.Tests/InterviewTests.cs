/*
 * Provides EngineFixture, the per-test setup, and drives the EasyStep interview through its
 * presenter and its WinForms view. The fixture builds a new engine over a unique temp folder,
 * resets the AppManager singleton, registers services and creates a new return; Field, Value and
 * Set read and write that return by form and field name. The tests record screens and titles from
 * the interview's events, push text and button values by control id, and check both navigation and
 * the values reaching the return. Parallel runs are turned off for the assembly because the tests
 * share static state such as EngineApp.Current and AppManager.Instance().
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.InterviewControlLibrary;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Button = Intuit.Dalvevik.Wte.Service.Interview.Screens.Button;
using TextBox = Intuit.Dalvevik.Wte.Service.Interview.Screens.TextBox;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using SoldaRix;
using TaxEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FormsInterview.Tests
{
    /// <summary>
    /// An engine over a fresh data folder with a new return, the shell's engine host, and the
    /// engine side's services registered, as at start-up.
    /// </summary>
    public class EngineFixture : IDisposable
    {
        /// <summary>
        /// The GUID makes the folder unique to each fixture instance, so tests do not share files;
        /// Dispose deletes it with everything in it.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "formsinterview-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly EngineApp Engine;
        protected readonly TaxReturn Return;

        public EngineFixture()
        {
            // EngineApp.Current is static, so assigning it points code that reads the current
            // engine at this test's engine.
            EngineApp.Current = Engine = new EngineApp(Folder);
            // Disposing the current AppManager and then asking for the instance again resets the
            // manager between tests; Dispose at the end runs the same teardown.
            AppManager.Instance().Dispose();
            AppManager.Instance();
            Intuit.Dalvevik.ServiceManagerInterop.ServiceManager.RegisterServices();
            Return = Engine.NewReturn(null);
        }

        public void Dispose()
        {
            AppManager.Instance().Dispose();
            Directory.Delete(Folder, true);
        }

        protected int Field(string form, string field)
        {
            // Looks the field's index up by name on the return's template, since the return's get
            // and set calls take indexes.
            return Return.Template.FindForm(form).FieldIndex(field);
        }

        protected string Value(string form, string field)
        {
            // Reads element 0 of the field.
            return Return.GetValue(form, Field(form, field), 0);
        }

        protected void Set(string form, string field, string value)
        {
            // Adds the form first so a test can set a value on a form the new return does not yet
            // hold.
            Return.AddForm(form);
            Return.SetValue(form, Field(form, field), 0, value);
        }
    }

    public class InterviewTests : EngineFixture
    {
        /// <summary>
        /// Holds the screens from the latest CreateInterviewControls raise; Items and Button read
        /// it, so they reflect the current step only after that event has fired.
        /// </summary>
        private Screens myScreen;
        private string myTitle;

        private IEnumerable<object> Items()
        {
            // Flattens the items of every cell in the first screen's grid, in cell order.
            return myScreen.ScreenList[0].Grid.CellList.SelectMany(c => c.ItemsList);
        }

        private int Button(string text)
        {
            // A button's text is split into pieces, so they are joined before comparing; First
            // throws if no button matches, and the returned control id is what ButtonPush takes.
            return Items().OfType<Button>().First(b => string.Concat(b.TextList) == text).CoreControlId;
        }

        [Fact]
        public void InterviewGoesThroughTheScriptAndWritesAnswersIntoTheReturn()
        {
            InterviewPresenter presenter = new InterviewPresenter();
            IInterview interview = presenter.Interview;
            interview.CreateInterviewControls += (s, e) => myScreen = e.InterviewScreens;
            interview.Navigated += (s, e) => myTitle = e.Title;
            List<EZStepNavigationEventArgs> steps = new List<EZStepNavigationEventArgs>();
            // The mediator delivers every navigation notification, and OfType keeps only the
            // EZStep ones, so steps records interview moves alone.
            ServiceMediator.EventMediator.Subscribe(Navigation.NavigationNotification, (s, e) => steps.AddRange(new[] { e }.OfType<EZStepNavigationEventArgs>()));
            int views = 0;
            presenter.CreateView += (s, e) => views++;

            presenter.StartEasyStep(EasyStepMode.Normal);
            Assert.Equal(1, views);
            Assert.Equal("Tell us about yourself", myTitle);
            // A label and its box share a row of the grid the engine's layout gives.
            Assert.Equal(new[] { "0:0", "0:1", "1:0", "1:1" }, myScreen.ScreenList[0].Grid.CellList.Take(4).Select(c => c.Row + ":" + c.Col));
            interview.TextPushFinalValue(Items().OfType<TextBox>().ElementAt(0).CoreControlId, "Ann");
            // The third text box gets "12", the two-digit value that the final review below
            // reports as an SSN error.
            interview.TextPushFinalValue(Items().OfType<TextBox>().ElementAt(2).CoreControlId, "12");
            Assert.Equal("Ann", Value("1040", "FirstName"));

            interview.ButtonPush(Button("Continue"), "");
            Assert.Equal("When were you born?", myTitle);
            interview.ButtonPush(Button("Back"), "");
            Assert.Equal("Tell us about yourself", myTitle);
            // After Continue and then Back, the first box shows the pushed first name again.
            Assert.Equal("Ann", interview.TextGetValue(Items().OfType<TextBox>().First().CoreControlId));

            interview.JumpToEasyStep("EP_INCOME.xml", "Interest");
            Assert.Equal("Interest from your bank", myTitle);
            // steps.Last() is the latest EZStep notification, and its topic and entry point must
            // match the jump.
            Assert.Equal("EP_INCOME.xml/Interest", steps.Last().TopicId + "/" + steps.Last().EntryPointId);

            presenter.ShowTopicList();
            Assert.Equal("Topic list", myTitle);
            Assert.Equal(new[] { "Personal info", "Income", "Deductions", "State" }, new TabPresenter().Categories.Select(c => c.CategoryName));
            interview.ButtonPush(Button("Deductions"), "");
            Assert.Equal("Donated goods", myTitle);

            // The shell's final review command: the review lists what the return's forms still need.
            AppManager.Instance().PostCommandMessage(10021u);
            AppManager.Instance().DoIdle();
            Assert.Equal("Final review", myTitle);
            // Each review TextBlock's text is made by joining the text pieces of its Run items.
            string[] review = Items().OfType<TextBlock>().Select(t => string.Concat(t.ItemsList.OfType<Run>().SelectMany(r => r.TextList))).ToArray();
            Assert.Contains("Individual income tax return: LastName is required.", review);
            Assert.Contains("Individual income tax return: SSN must have 9 digits.", review);
        }

        [Fact]
        public void ImportAndUpgradeJumpsLandOnTheirSteps()
        {
            // As the File menu's imports and forms mode publish JumpToEasyStep (013 EasyStepConst).
            InterviewPresenter presenter = new InterviewPresenter();
            presenter.Interview.Navigated += (s, e) => myTitle = e.Title;
            presenter.StartEasyStep(EasyStepMode.Normal);
            // Returns the title that the Navigated handler recorded, so a jump that raises no
            // navigation would return the previous step's title.
            Func<string, string, string> jump = (map, step) => { presenter.JumpToEasyStep(map, step); return myTitle; };
            Assert.Equal(new[] { "Import from your accounting software", "Import your W-2 from your employer's payroll partner", "Import from a data file", "Import from your easy start return" },
                new[] { "ImportAcctgUpgrade", "ImportPipUpgrade", "ImportIdoUpgrade", "ImportEstimatedUpgrade" }.Select(step => jump(@"easystep\EP_UDI_IMPORT.xml", step)));
            Assert.Equal("Upgrade to work in forms", jump(@"easystep\EP_UPGRADE_INTERVIEW.xml", "FormsUpgrade"));
            Assert.Equal("Upgrade to import your easy start return", jump(@"easystep\EP_UPGRADE_INTERVIEW.xml", "ImportEstimatedUpgrade"));
        }

        [Fact]
        public void WinFormsViewShowsTheStepWithTheInstitutionPickerAndTheChartAsExternalContent()
        {
            InterviewPresenter presenter = new InterviewPresenter();
            using (Form form = new Form())
            using (InterviewView view = new InterviewView(presenter, new KeywordSearchPresenter(), new TabPresenter(), null))
            {
                // Docked in a shown form so the view's controls exist and are laid out before the
                // steps arrive.
                view.Dock = DockStyle.Fill;
                form.Controls.Add(view);
                form.Show();
                presenter.StartEasyStep(EasyStepMode.Normal);
                presenter.Interview.JumpToEasyStep("EP_INCOME.xml", "Interest");
                Assert.Equal("Interest from your bank", view.Heading);

                FiSearchListBox picker = Find<FiSearchListBox>(view).Single();
                // Choosing an entry in the picker's list writes it to the SchB Payer field at
                // once, with no Continue.
                picker.FiListBox.SelectedItem = "Summit Savings Bank";
                Assert.Equal("Summit Savings Bank", Value("SchB", "Payer"));

                // Single throws unless exactly one text box sits directly in a TableLayoutPanel;
                // the value typed there is what reaches the 1040 Interest field.
                Find<System.Windows.Forms.TextBox>(view.ScreenView).Single(t => t.Parent is TableLayoutPanel).Text = "125";
                // Clicking Continue both writes the typed value into the return and moves the view
                // on to the next step, checked by the heading below.
                Find<System.Windows.Forms.Button>(view.ScreenView).Single(b => b.Text == "Continue").PerformClick();
                Assert.Equal("125", Value("1040", "Interest"));

                Assert.Equal("Your income compared with last year", view.Heading);
                ExternalContentControl host = Find<ExternalContentControl>(view.ScreenView).Single();
                Assert.Equal("YeartoYearChartControl", host.Controls[0].GetType().Name);
                // The hosted control is checked by its type name and by the FileName it reports
                // through IExternalContentUserControl.
                Assert.Equal("Y2YINCOME", ((IExternalContentUserControl)host.Controls[0]).FileName);

                // A hosted step reports its result to the interview, which moves on; the state
                // transfer step reads the return that the tax-data service has open.
                TaxDataModelService service = TaxDataModelService.Instance;
                service.ActiveRuntime = service.CreateRuntime(new CreateRuntimeContext(true));
                CreateTaxReturnProjectContext created = new CreateTaxReturnProjectContext(service.ActiveRuntime.Id);
                created.GroupTemplateId = "S2009US1040PER";
                service.ActiveTaxReturnProject = service.CreateTaxReturnProject(created);
                presenter.Interview.JumpToEasyStep("EP_STATE.xml", "StateTransfer");
                Assert.Equal("TransferStateManagerUserControl", Find<ExternalContentControl>(view.ScreenView).Single().Controls[0].GetType().Name);
                // The transfer control finishes on its own, so the loop pumps messages with
                // DoEvents and sleeps 20 ms, up to 200 times (at least 4 seconds), until the
                // heading changes; the assert then fails if it never did.
                for (int i = 0; i < 200 && view.Heading == "Copy your information to your state return"; i++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.NotEqual("Copy your information to your state return", view.Heading);
            }
        }

        /// <summary>
        /// Walks the control tree depth first, yielding a matching control before its descendants;
        /// the cast goes through object because T has no constraint that would allow a direct cast
        /// from Control.
        /// </summary>
        private static IEnumerable<T> Find<T>(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                {
                    yield return (T)(object)child;
                }
                foreach (T inner in Find<T>(child))
                {
                    yield return inner;
                }
            }
        }
    }
}
