// Stand-in for the outside framework's command keys (…Dalvevik.Map.Mediator.Commands): the
// string keys that menus hand to an ICommandTarget's CanExecute/Execute.
namespace Intuit.Dalvevik.Map.Mediator
{
    public static class Commands
    {
        public const string FormsQuickZoom = "Intuit.Dalvevik.Map.Mediator.Commands.FormsQuickZoom";
        public const string FormsLink = "Intuit.Dalvevik.Map.Mediator.Commands.FormsLink";
        public const string FormsSelectLine = "Intuit.Dalvevik.Map.Mediator.Commands.FormsSelectLine";
        public const string FormsNextError = "Intuit.Dalvevik.Map.Mediator.Commands.FormsNextError";
        public const string FormsPreviousError = "Intuit.Dalvevik.Map.Mediator.Commands.FormsPreviousError";
        public const string EasyStepGuideMe = "Intuit.Dalvevik.Map.Mediator.Commands.EasyStepGuideMe";
    }
}
