namespace Intuit.Dalvevik.Wte.Service.CommandHandler
{
    public enum CalculationDebugOption
    {
    }

    public enum EFileFeatureOption
    {
    }

    /// <summary>
    /// Commands that the engine carries out for the calculation and e-file tools.
    /// </summary>
    public interface ICommandHandler
    {
        bool CanExecuteCalculateDebug(bool taxDocumentNeeded);
        void ExecuteCalculateDebug(CalculationDebugOption calcDbg, bool taxDocumentNeeded);
        bool CanExecuteEFileFeature(EFileFeatureOption eFileFeatureOption, bool taxDocumentNeeded);
    }
}
