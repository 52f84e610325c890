using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Reporter;

namespace Intuit.Dalvevik.Wte.Service.Registration
{
    /// <summary>
    /// Registers the user with the registration web service (url configuration key
    /// "RegistrationURL"): posts the personal data and the survey answers and records in the
    /// preferences (RegistrationConst.RegistrationSuccessfulKey) whether it succeeded.
    /// </summary>
    public class RegistrationPresenter
    {
        private volatile bool myAbort;

        public RegistrationPresenter()
        {
            RegUserData = new RegistrationUserData();
        }

        public RegistrationUserData RegUserData { get; private set; }

        /// <summary>
        /// Posts the registration and then calls done(success, error), unless the user cancelled
        /// meanwhile. Success needs the service's reply status "OK"; error means it was not reached.
        /// </summary>
        public void Submit(Action<bool, bool> done, RegistrationUserData data)
        {
            bool success = false;
            bool error = false;
            try
            {
                string reply = ServicePost.Send("RegistrationURL", data.ToXml().ToString());
                success = (string)XDocument.Parse(reply).Root.Attribute("status") == "OK";
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Registration not sent: " + ex.Message);
                error = true;
            }
            if (!myAbort && done != null)
            {
                done(success, error);
            }
        }

        public void SetRegistrationSuccessfulFlag(bool successful)
        {
            ConfigManager.SetBoolean(ConfigConst.WntaPreferences, RegistrationConst.RegistrationSuccessfulKey, successful);
        }

        /// <summary>
        /// Set when the user cancelled, so a submission still running does not report back.
        /// </summary>
        public void SetSubmitToAbortCallback(bool abort)
        {
            myAbort = abort;
        }
    }

    /// <summary>
    /// The registration form's data and its survey.
    /// </summary>
    public class RegistrationUserData
    {
        /// <summary>
        /// Configuration setting with the survey: &lt;Survey&gt;&lt;Question Id= Text= For="all|trial|paid"&gt;
        /// &lt;Answer Key=&gt;text&lt;/Answer&gt;…&lt;/Question&gt;…&lt;/Survey&gt;.
        /// </summary>
        public const string SurveyKey = "Intuit.Dalvevik.Wte.Service.Registration.Survey";

        public RegistrationUserData()
        {
            MySurveyQuestions = new Survey();
        }

        public string FirstNameValue { get; set; }
        public string MiddleInitialValue { get; set; }
        public string LastNameValue { get; set; }
        public string Address1Value { get; set; }
        public string Address2Value { get; set; }
        public string CityValue { get; set; }
        public string StateValue { get; set; }
        public string ZipCodeValue { get; set; }
        public string EmailAddressValue { get; set; }

        /// <summary>
        /// Answer (its key) to the survey's first question.
        /// </summary>
        public string Question1Value { get; set; }

        /// <summary>
        /// Answer (its key) to the survey's second question.
        /// </summary>
        public string Question3Value { get; set; }

        public Survey MySurveyQuestions { get; private set; }

        /// <summary>
        /// Loads the questions for everyone and those for trial users or for paying users.
        /// </summary>
        public void ReadSurvey(bool isTrial)
        {
            MySurveyQuestions = new Survey();
            string xml = ConfigManager.GetString(ConfigConst.WntaConfiguration, SurveyKey, null);
            if (string.IsNullOrEmpty(xml))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            foreach (XmlElement element in doc.SelectNodes("/Survey/Question"))
            {
                string audience = element.GetAttribute("For");
                if (audience == "all" || audience == (isTrial ? "trial" : "paid"))
                {
                    Question question = new Question(element.GetAttribute("Id"), element.GetAttribute("Text"));
                    foreach (XmlElement answer in element.SelectNodes("Answer"))
                    {
                        question.Answers.Add(new KeyValuePair<string, string>(answer.GetAttribute("Key"), answer.InnerText));
                    }
                    MySurveyQuestions.Questions.Add(question);
                }
            }
        }

        internal XElement ToXml()
        {
            return new XElement("Registration",
                new XElement("FirstName", FirstNameValue), new XElement("MiddleInitial", MiddleInitialValue),
                new XElement("LastName", LastNameValue), new XElement("Address1", Address1Value),
                new XElement("Address2", Address2Value), new XElement("City", CityValue), new XElement("State", StateValue),
                new XElement("ZipCode", ZipCodeValue), new XElement("Email", EmailAddressValue),
                new XElement("Answer", new XAttribute("question", QuestionId(0)), Question1Value),
                new XElement("Answer", new XAttribute("question", QuestionId(1)), Question3Value));
        }

        private string QuestionId(int index)
        {
            return MySurveyQuestions.Questions.Count > index ? MySurveyQuestions.Questions[index].MyQuestionId : string.Empty;
        }
    }

    public class Survey
    {
        public Survey()
        {
            Questions = new List<Question>();
        }

        public IList<Question> Questions { get; private set; }
    }

    /// <summary>
    /// A survey question and its answers (key, text).
    /// </summary>
    public class Question
    {
        public Question(string id, string text)
        {
            MyQuestionId = id;
            MyQuestion = text;
            Answers = new List<KeyValuePair<string, string>>();
        }

        public string MyQuestionId { get; private set; }
        public string MyQuestion { get; private set; }
        public IList<KeyValuePair<string, string>> Answers { get; private set; }
    }
}
