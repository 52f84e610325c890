namespace Intuit.Dalvevik.Wte.InterviewControlLibrary
{
    using System.Drawing;

    /// <summary>
    /// The library's image resources. The original images were not shipped, so each one is a
    /// blank placeholder of its size.
    /// </summary>
    internal class InterviewControl
    {
        private static Bitmap searchImage;

        /// <summary>
        /// Gets the search image shown beside the FI search box.
        /// </summary>
        internal static Bitmap Search_Image
        {
            get
            {
                if (searchImage == null)
                {
                    searchImage = new Bitmap(22, 22);
                }

                return searchImage;
            }
        }
    }
}
