/*
 * Exposes main window state to other view models. CommunityViewModel reads TaxReturnDisplayMode to
 * hide its menu in Split mode.
 */
using Intuit.Dalvevik.Wte.UseCase;
using System.Windows;

namespace TurboTax.ViewModel
{
    public interface IMainViewModel
    {
        CommandController ActiveCommandController
        {
            get;
        }

        DisplayTaxReturnMode TaxReturnDisplayMode { get; set; }

        bool HasActiveTaxReturn
        {
            get;
        }


        object MainContent { get; set; }
        Thickness MainMargin { get; set; }
    }
}
