using System;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// The kinds of help that can be displayed.
    /// </summary>
    public enum HelpType
    {
        /// <summary>
        /// Every value is explicit, so reordering these members leaves the integers unchanged. Zero
        /// is the default of an unset HelpType.
        /// </summary>
        UnknownHelpType = 0,
        TaxHelpType = 1,
        GovInstructionsHelpType = 2,
        ProgramHelpType = 3,
        HyperHelpType = 4,
        FaqHelpType = 5,
        AppFaqHelpType = 6,
        TaxHandbookType = 7,
        IrsPubsType = 8,
        SupportingDocumentsHelpType = 9,
        HotTopicsHelpType = 10,
        QuickAnswersHelpType = 11,
        CrossReferenceHelpType = 12,
        StaticHtmlPageHelpType = 13,
        User = 14,
        Online = 15,
        Context = 16,
        Trm = 17,
        Interview = 18,
        WhyAmIBeingAsked = 19,
        SmartLink = 20
    }

    /// <summary>
    /// Interface into the back end for displaying help.
    /// </summary>
    public interface IHelp
    {
        /// <summary>
        /// Displays help of the specified type for the specified screen.
        /// </summary>
        void DisplayHelp(HelpType type, string screenId, bool showPopup);

        /// <summary>
        /// Raised by the back end so the UI can create, show and close the help popup and dialog.
        /// </summary>
        event EventHandler<EventArgs> CreatePopup;
        event EventHandler<EventArgs> ShowPopup;
        event EventHandler<EventArgs> ClosePopup;
        /// <summary>
        /// Raised when the help back and forward buttons should be enabled or disabled.
        /// </summary>
        event EventHandler<EnableEventArgs> BackButtonEnable;
        event EventHandler<EnableEventArgs> ForwardButtonEnable;
        event EventHandler<EventArgs> CreateHelpDialog;
        event EventHandler<EventArgs> ShowHelpDialog;
        event EventHandler<Intuit.Dalvevik.Wte.Service.Reporter.FeedbackEventArgs> ShowFeedbackDialog;
    }
}
