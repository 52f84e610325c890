using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Wte.Service.DeductionValuation
{
    /// <summary>
    /// Callback passed a valuation context; the method name keeps its misspelling because it is
    /// part of the public signature.
    /// </summary>
    public delegate bool RetreiveValuationsHandler(DeductionsValuationContext context);

    public interface IDeductionsValuationInterface
    {
        /// <summary>
        /// this method allows a client to retrieve a list of child records for a 
        /// parent category
        /// </summary>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        ICollection<DeductionValuationData> GetChildren(int categoryId);

        /// <summary>
        /// this method allows a client to retrieve a list of items back from the 
        /// database by just submitting a token
        /// thus searching for items that may contain that word or phrase
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        ICollection<DeductionValuationData> Lookup(string token);

        /// <summary>
        /// When the return project is loaded a user or client can get the data stored in the return project
        /// about a given category id
        /// </summary>
        /// <param name="refid"></param>
        /// <returns></returns>
        ICollection<DeductionsUserData> GetUserData(int refid);

        /// <summary>
        /// this method allows a client to update itemization records in the return project
        /// </summary>
        /// <param name="details"></param>
        /// <returns></returns>
        bool UpdateDetails(ICollection<DeductionsUserData> details);

        /// <summary>
        /// this method allows a user or client to close the deduction valuations dialog
        /// </summary>
        void Close();
        
        /// <summary>
        /// This method is used to get the user instruction text for the help barin the deductions valuation dialog. It returns a blank string if an invalid Id is passed
        /// </summary>
        /// <param name="id">This string argument identifies the parent category of the valuations. Returns the default text if no args is passed</param>
        /// <returns>ParentCategoryText, the text for the top of the deductions valuation dialog</returns>
        string GetHeaderText(string id);

        /// <summary>
        /// Used to forward the valuations callback.
        /// </summary>
        /// <param name="callback"></param>
        void RegisterValuationRetrievalHandler(RetreiveValuationsHandler callback);
    }
}
