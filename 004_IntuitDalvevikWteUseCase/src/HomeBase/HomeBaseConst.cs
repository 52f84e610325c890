namespace Intuit.Dalvevik.Wte.UseCase.HomeBase
{
    /// <summary>
    /// The string values are the lookup keys. Changing a value's text changes which setting is
    /// read.
    /// </summary>
    public class HomeBaseConst
    {
        /// <summary>
        /// Whether to show TP Registration.
        /// </summary>
        public const string ShowRegistrationKey = "Intuit.Dalvevik.Wte.UseCase.HomeBase.Registration.ShowRegistration";
        /// <summary>
        /// Whether to show Xaml TRMView.
        /// </summary>
        public const string RegistrationViewXamlKey = "Intuit.Dalvevik.Wte.UseCase.HomeBase.Registration.ViewXaml";
        /// <summary>
        /// Whether to show Xaml TRMMView.
        /// </summary>
        public const string TaxReturnManagerXamlKey = "Intuit.Dalvevik.Wte.UseCase.HomeBase.TaxReturnManagerXamlKey";
        /// <summary>
        /// Whether to show additional formset selection when there are multiple formsets.
        /// </summary>
        public const string DisplayFormsetSelectionKey = "Intuit.Dalvevik.Wte.UseCase.HomeBase.DisplayFormsetSelection";
        /// <summary>
        /// Formset ID
        /// </summary>
        public const string FormsetIDEntryKey = "Intuit.Dalvevik.Wte.UseCase.HomeBase.FormsetIDEntry";

        /// <summary>
        /// XML Path for Form 1065
        /// </summary>
        public const string XPathPartnership = "/FormSetIDList/FormSetID[@Key='1065']";
        /// <summary>
        /// XML Path for Form 1120s
        /// </summary>
        public const string XPathShareholder = "/FormSetIDList/FormSetID[@Key='1120S']";
        /// <summary>
        /// XML Path for Form 1120
        /// </summary>
        public const string XPathCorporation = "/FormSetIDList/FormSetID[@Key='1120']";
        /// <summary>
        /// XML Path for Form 1041
        /// </summary>
        public const string XPathFiduciary = "/FormSetIDList/FormSetID[@Key='1041']";
        /// <summary>
        /// XML Path for Form 1099
        /// </summary>
        public const string XPathW21099 = "/FormSetIDList/FormSetID[@Key='W21099']";

        public const string W2_1099ReporterURLKey = "OnLine.W2_1099ReporterURL";

        /// <summary>
        /// Defined this here since it is equal to HomeBase zone name.
        /// </summary>
        internal const string AmendLiveCommunityTag = "AmendFiledReturn";

        /// <summary>
        /// Tag values are compared as text, so renaming the constant is harmless but changing the
        /// string is not.
        /// </summary>
        internal const string ExtendLiveCommunityTag = "ExtendReturn";

        internal const string WelcomeDialogTag = "DialogWelcome";

        internal const string BizWelcomeDialogTag = "BusinessDialogWelcome";

        internal const string RegisterDialogTag = "KeepUpToDateWithTaxLaw";

        /// <summary>
        /// Config setting for the cross-sell section
        /// </summary>
        public const string ShowCrossSellSectionKey = "Intuit.Dalvevik.Wte.UseCase.HomeBase.TaxReturnManager.ShowCrossSellSection";

        public const string ShowQuickenCrossSellKey = "Intuit.Dalvevik.Wte.UseCase.HomeBase.TaxReturnManager.ShowQuickenCrossSell";
}
}
