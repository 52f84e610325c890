/*
 * String constants naming help entries; all but AboutTurboTax are lowercase single words, while
 * AboutTurboTax holds spaced, capitalized text.
 */
namespace Intuit.Dalvevik.Wte.UseCase.Help
{
	public class HelpConst
	{
	  public const string AboutTurboTax = "About TurboTax";
	  public const string MoreAboutThisScreen = "moreaboutthisscreen";
    public const string IrsPublications = "irspubs";
    public const string TurboTaxTips = "turbotaxtips";
    public const string Troubleshooting = "troubleshooting";
    public const string ServiceAndSupport = "serviceandsupport"; 
	}
}
