using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.DeductionValuation
{
    /// <summary>
    /// The deductions valuation service: the engine side's valuation catalogue and the user's
    /// items kept in the return (IDeductionsValuationInterface, registered by the engine side).
    /// </summary>
    public class DeductionsValuationService : IDeductionsValuationInterface
    {
        private static readonly DeductionsValuationService myInstance = new DeductionsValuationService();

        private DeductionsValuationService()
        {
        }

        public static DeductionsValuationService Instance
        {
            get { return myInstance; }
        }

        private static IDeductionsValuationInterface Engine
        {
            get { return Ioc.Resolve<IDeductionsValuationInterface>(); }
        }

        public ICollection<DeductionValuationData> GetChildren(int categoryId)
        {
            return Engine.GetChildren(categoryId);
        }

        public ICollection<DeductionValuationData> Lookup(string token)
        {
            return Engine.Lookup(token);
        }

        public ICollection<DeductionsUserData> GetUserData(int refid)
        {
            return Engine.GetUserData(refid);
        }

        public bool UpdateDetails(ICollection<DeductionsUserData> details)
        {
            return Engine.UpdateDetails(details);
        }

        public void Close()
        {
            Engine.Close();
        }

        public string GetHeaderText(string id)
        {
            return Engine.GetHeaderText(id);
        }

        /// <summary>The handler the engine calls when the interview asks for the valuation dialog; null removes it.</summary>
        public void RegisterValuationRetrievalHandler(RetreiveValuationsHandler callback)
        {
            Engine.RegisterValuationRetrievalHandler(callback);
        }
    }
}
