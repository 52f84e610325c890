using System;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// result that is returned when someone searches UDM for content
    /// </summary>
    [Serializable()]
    public class SearchItem
    {
        /// <summary>
        /// content found 
        /// </summary>
        public string Description
        {
            get { return myDescription; }
            set { myDescription = value;}
        }
        private string myDescription;
        /// <summary>
        /// associated OutlineItem
        /// </summary>
        public OutlineItem Item
        {
            get { return myOutlineItem; }
            set { myOutlineItem = value; }
        }
        private OutlineItem myOutlineItem;
    }
}
