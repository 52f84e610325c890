namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Interface that allows the different location types to visit the MapPoint 
    /// </summary>
    public interface INavigationLocationVisitor
    {
        /// <summary>
        /// Visitor over the three navigation argument kinds. Each overload returns a bool result
        /// for its kind.
        /// </summary>
        bool visit(InterviewNavigationEventArgs navArgs);
        bool visit(EZStepNavigationEventArgs ezNavArgs);
        bool visit(ExplicitNavigationEventArgs explicitTagArgs);
    }
}
