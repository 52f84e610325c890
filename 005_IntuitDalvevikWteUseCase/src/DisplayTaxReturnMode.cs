namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Enumeration of different tax return display modes.
    /// </summary>
    public enum DisplayTaxReturnMode
    {
        /// <summary>
        /// Invalid tax return mode
        /// </summary>
        Invalid = 0,
        /// <summary>
        /// No display mode set
        /// </summary>
        None = 1,
        /// <summary>
        /// Interview Only view mode (Tax Return Assistant)
        /// </summary>
        Interview = 2,
        /// <summary>
        /// Forms Only view mode
        /// </summary>
        Forms = 3,
        /// <summary>
        /// Split View of Interview view and Forms view
        /// </summary>
        Split = 4,
        /// <summary>
        /// A newly created return
        /// </summary>
        NewReturn = 5,
        /// <summary>
        /// The return's data was updated (transfer)
        /// </summary>
        UpdatedData = 6,
        /// <summary>
        /// Topic list view mode
        /// </summary>
        TopicList = 7,
    }
}
