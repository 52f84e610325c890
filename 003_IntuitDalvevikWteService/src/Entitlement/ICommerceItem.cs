namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Commerce items.
    /// </summary>
    public interface ICommerceItem
    {

        /// <summary>
        /// product type gets
        /// </summary>
        ProductType GetProductType { get; }
        /// <summary>
        /// description get.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Enumerator.
        /// </summary>
        System.Collections.IDictionaryEnumerator GetDictionaryEnumerator {get;}
    }
}
