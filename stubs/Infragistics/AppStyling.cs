// Stand-in for Infragistics.Win.AppStyling (application style libraries): the library file is
// read and kept; the plain WinForms controls draw with their own look.
namespace Infragistics.Win.AppStyling
{
    using System.Xml;

    public static class StyleManager
    {
        private static XmlDocument library;

        /// <summary>
        /// Loads the style library (.isl, XML); a missing or damaged file throws.
        /// </summary>
        public static void Load(string fileName)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            library = document;
        }
    }
}
