/*
 * Declares two empty interfaces, IFormsAvailability and IFormsAvailabilityInterop, with no
 * members.
 */
namespace Intuit.Dalvevik.Wte.Service.Forms.Interact
{
    public interface IFormsAvailability
    {
    }

    public interface IFormsAvailabilityInterop
    {
    }
}
