/*
 * Holds the tax return use case's string constants: dotted configuration key names, a tag and an
 * XPath. The XPath picks the FormSetID element under FormSetIDList whose Key attribute is W21099.
 */
namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    /// <summary>
    /// TaxReturn Use Case constants
    /// </summary>
    public class TaxReturnConst
    {
        public const string DefaultFileNamePattern = "Intuit.Dalvevik.Wte.UseCase.TaxReturn.DefaultFileNamePattern";
        public const string FilterGroupTemplate = "Intuit.Dalvevik.Wte.UseCase.TaxReturn.FilterGroupTemplate";
        public const string TransferReturnLiveCommunityTag = "TaxReturnTransfer";
        /// <summary>
        /// The dotted value uses the HomeBase namespace, not TaxReturn.
        /// </summary>
        public const string FormsetIDEntryKey = "Intuit.Dalvevik.Wte.UseCase.HomeBase.FormsetIDEntry";

        public const string XPathW21099 = "/FormSetIDList/FormSetID[@Key='W21099']";
    }
}
