/*
 * Subscribes a handler to the feedback command when constructed. The handler builds a feedback
 * form from the event args and shows it through the dialog-prompt command. It publishes a
 * thank-you alert only if the form's result is true.
 */
using System;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Service.Reporter;

namespace Intuit.Dalvevik.Wte.UseCase.Help
{
    /// <summary>
    /// Provides UseCase level processing for sending feedback to WTE light.
    /// </summary>
    public class FeedbackUseCaseController
    {
        public FeedbackUseCaseController()
        {
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.Feedback", OnFeedback);
        }

        private object OnFeedback(object sender, EventArgs args)
        {
            IDialogPrompt prompt;

            // A non-FeedbackEventArgs argument becomes null here and is still passed to the form.
            var feedbackEvArgs = args as FeedbackEventArgs;
            var feedbackForm = new FeedbackForm(feedbackEvArgs);
            prompt = new FormDialogPromptProxy(feedbackForm);

            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", prompt, new EventArgs());

            // Read after the dialog-prompt publish returns.
            if (feedbackForm.Result())
            {
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt", this, new AlertEventArgs("Thank you for your feedback."));
            }

            // True is returned whether or not feedback was sent.
            return true;
        }
    }
}
