namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    /// <summary>
    /// Some delivery service constants
    /// </summary>
    public class DeliveryServiceConst
    {
        #region singleton
        /// <summary>
        /// key for the ServiceBiuilder to obtain the delivery service instance
        /// </summary>
        public const string DeliveryServiceInstance = "Intuit.Dalvevik.Wte.Service.Delivery.IDeliveryServiceInstance";
        #endregion singleton
    }
}
