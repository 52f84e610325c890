/*
 * Declares an empty FormsConst class for the Forms use case.
 */
namespace Intuit.Dalvevik.Wte.UseCase.Forms
{
    public class FormsConst
    {
        
    }
}
