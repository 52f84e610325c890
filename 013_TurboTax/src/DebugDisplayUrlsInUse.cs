using System.Text;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Map;
using System.Xml;
using Infragistics.Win.UltraWinListView;

namespace TurboTax
{
    public partial class DebugDisplayUrlsInUse : Form
    {
        // lists the urls from the Url.Config file located beside the calling assembly.
        // all the urls which can be seen in this file can be examined using this class.
        public static void ShowUrlsInUse()
        {
            DebugDisplayUrlsInUse ddu = new DebugDisplayUrlsInUse();

            // Show the dialog modally.
            ddu.ShowDialog();
        }
        public DebugDisplayUrlsInUse()
        {
            // Must run first, because it creates urlKeys, which the loop below fills.
            InitializeComponent();

            // open the Product url configuration
            Intuit.Dalvevik.Map.Base.Config.IBaseConfiguration productUrlConfiguration = Intuit.Dalvevik.Map.ConfigManager
                .GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductUrlConfiguration);

            // open the Url.Config file directly and access all the entries in this file ourselves so we have
            // easy access to the Key.
            XmlDocument doc = new XmlDocument();
            // A missing or malformed Url.Config throws here, so the dialog never opens.
            doc.Load(PathFinder.CombineWithAbsolutePathOfCallingAssembly("Url.Config"));
            XmlNodeList nodeEntries = doc.SelectNodes("/Root/ProductUrl/entry");
            if (nodeEntries == null)
                return;
            
            foreach( XmlNode xmlNodeEntry in nodeEntries)
            {
                // each entry contains a key and url 
                XmlAttribute xmlAttributeKey = xmlNodeEntry.Attributes["key"];
                // Entries without a key attribute are skipped and get no row.
                if( xmlAttributeKey != null ) 
                {
                    // The empty default means a key the running configuration cannot resolve still
                    // gets a row, with a blank URL cell.
                    UltraListViewItem ulvi = new UltraListViewItem(xmlAttributeKey.Value, 
                            new object[] { productUrlConfiguration.GetString(xmlAttributeKey.Value, "") }); 
                    urlKeys.Items.Add(ulvi);
                }
            }
        }
    }
}
