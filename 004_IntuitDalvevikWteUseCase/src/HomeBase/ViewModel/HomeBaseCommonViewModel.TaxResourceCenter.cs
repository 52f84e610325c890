/*
 * Adds a Tax Resource Center command to the shared home base view model. The command is created on
 * first read and then cached. Running it publishes the framework-exit command on the use-case
 * mediator, with this view model as sender and no arguments.
 */
using System.Windows.Input;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel
{
    public partial class HomeBaseCommonViewModel
    {
        private Map.Mediator.RelayCommand myTaxResourceCenterCommand;

        public ICommand TaxResourceCenterCommand
        {
            get
            {
                if (myTaxResourceCenterCommand == null)
                {
                    myTaxResourceCenterCommand = new Map.Mediator.RelayCommand(() => ExecuteTaxResourceCenterCommand());
                }
                return myTaxResourceCenterCommand;
            }
        }

        private void ExecuteTaxResourceCenterCommand()
        {
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.ExitFramework", this, null);
        }
    }
}
