namespace Intuit.Dalvevik.Wte.Service.Filing
{
    public interface IElectronicFilingInterop
    {
    }

    public interface IFilingPrintInterop
    {
    }
}
