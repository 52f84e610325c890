namespace Intuit.Dalvevik.Wte.UseCase.Startup
{
}
