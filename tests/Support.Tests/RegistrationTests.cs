/*
 * Drives the registration presenter against the shared web fixture. Submit posts the survey data,
 * the fixture's server writes each post to its outbox, and WaitFor polls the outbox for it. A
 * second test stops that server to check the failure callback and the abort switch.
 */
using System.Linq;
using System.Threading;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Registration;
using Xunit;

namespace Support.Tests
{
    /// <summary>
    /// Classes in the "web" collection share one Services fixture, and xUnit does not run them in
    /// parallel, so stopping the server here cannot break another class mid-call.
    /// </summary>
    [Collection("web")]
    public class RegistrationTests
    {
        private readonly Services myServices;

        /// <summary>
        /// xUnit passes in the collection's shared fixture.
        /// </summary>
        public RegistrationTests(Services services)
        {
            myServices = services;
        }

        [Fact]
        public void RegistrationSubmitsTheSurvey()
        {
            RegistrationPresenter presenter = new RegistrationPresenter();
            presenter.RegUserData.ReadSurvey(false);
            Assert.Equal(new[] { "PriorPrep", "Source" }, presenter.RegUserData.MySurveyQuestions.Questions.Select(q => q.MyQuestionId));
            // Passing true keeps PriorPrep first but swaps the second question from Source to
            // TrialNext.
            presenter.RegUserData.ReadSurvey(true);
            Assert.Equal(new[] { "PriorPrep", "TrialNext" }, presenter.RegUserData.MySurveyQuestions.Questions.Select(q => q.MyQuestionId));

            presenter.RegUserData.FirstNameValue = "Ann";
            presenter.RegUserData.Question1Value = presenter.RegUserData.MySurveyQuestions.Questions[0].Answers[1].Key;
            bool[] outcome = null;
            // outcome is checked right after Submit, so the test needs the callback to run before
            // Submit returns.
            presenter.Submit((success, error) => outcome = new[] { success, error }, presenter.RegUserData);
            Assert.Equal(new[] { true, false }, outcome);
            // Polls the outbox's registration folder for up to ten seconds for the document that
            // holds the first name; the chosen answer must appear under PriorPrep.
            Assert.Contains("<Answer question=\"PriorPrep\">preparer</Answer>", myServices.WaitFor("registration", "Ann"));

            presenter.SetRegistrationSuccessfulFlag(true);
            Assert.True(ConfigManager.GetBoolean(ConfigConst.WntaPreferences, RegistrationConst.RegistrationSuccessfulKey, false));
            // Resetting the flag keeps the stored preference from carrying into later runs.
            presenter.SetRegistrationSuccessfulFlag(false);
        }

        [Fact]
        public void RegistrationReportsAnUnreachableServiceAndHonoursCancel()
        {
            RegistrationPresenter presenter = new RegistrationPresenter();
            bool[] outcome = null;
            // Stop disposes the server, and the finally restarts it so the shared fixture still
            // serves the collection's other tests.
            myServices.Stop();
            try
            {
                presenter.Submit((success, error) => outcome = new[] { success, error }, presenter.RegUserData);
                // A failed submit is expected to report success false with the error flag set.
                Assert.Equal(new[] { false, true }, outcome);

                outcome = null;
                presenter.SetSubmitToAbortCallback(true);
                presenter.Submit((success, error) => outcome = new[] { success, error }, presenter.RegUserData);
                // With abort set, Submit must not call back at all, so outcome stays null.
                Assert.Null(outcome);
            }
            finally
            {
                myServices.Start();
            }
        }
    }
}
