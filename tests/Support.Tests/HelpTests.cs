/*
 * Tests the help service as the help controller uses it. One HelpService instance holds the event
 * handlers, while separate instances ask for topics, so the counters show that a request made on
 * any instance reaches the controller. Newly built HelpDialog and HelpPopup windows are then
 * checked for the topic's address in a LinkLabel. A second test reads a menu item's destination
 * from configuration by XPath, with a fallback value.
 */
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Help;
using Xunit;

namespace Support.Tests
{
    public class HelpTests
    {
        /// <summary>
        /// As the help controller: it listens to a HelpService, while the callers ask other
        /// instances for topics; the windows it creates show the topic's configured address.
        /// </summary>
        [Fact]
        public void HelpTopicsOpenTheDialogAndThePopup()
        {
            // Handlers go on this instance only, and the DisplayHelp calls below use new
            // instances, so any change in the counts shows that the request reached this
            // controller.
            IHelpService controllerService = new HelpService();
            int dialogs = 0, popups = 0, popupCloses = 0;
            controllerService.CreateHelpDialog += (s, e) => dialogs++;
            controllerService.CreateHelpPopup += (s, e) => popups++;
            controllerService.CloseHelpPopup += (s, e) => popupCloses++;

            new HelpService().DisplayHelp(HelpType.User, "scr30100", false);
            // A request with the popup flag false is expected to raise the dialog event and also
            // the popup-close event, so the counts go from 0,0,0 to 1,0,1.
            Assert.Equal(new[] { 1, 0, 1 }, new[] { dialogs, popups, popupCloses });
            using (HelpDialog dialog = new HelpDialog())
            {
                // The window is built after the request, so the topic must outlive the instance
                // that asked for it; the link sits inside the window's only Panel.
                Assert.Contains("http://127.0.0.1:8712/help/scr30100", dialog.Controls.OfType<Panel>().Single().Controls.OfType<LinkLabel>().Select(l => l.Text));
            }

            new HelpService().DisplayHelp(HelpType.Online, "itoc", true);
            // The popup request adds only a popup: 1,0,1 becomes 1,1,1, with no second dialog and
            // no second close.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { dialogs, popups, popupCloses });
            using (HelpPopup popup = new HelpPopup())
            {
                Assert.Contains("http://127.0.0.1:8712/online/itoc", popup.Controls.OfType<Panel>().Single().Controls.OfType<LinkLabel>().Select(l => l.Text));
            }
        }

        [Fact]
        public void HelpMenuItemResolvesItsAddressThroughTheConfiguration()
        {
            Assert.Equal("http://127.0.0.1:8712/expert", ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration,
                "Intuit.Dalvevik.Wte.Service.Help.NavMenuContent", "//Item[@Text='Ask a Tax Expert']/@Destination", "not found"));
            // No Item has this Text, so the supplied default is returned.
            Assert.Equal("not found", ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration,
                "Intuit.Dalvevik.Wte.Service.Help.NavMenuContent", "//Item[@Text='Nothing']/@Destination", "not found"));
        }
    }
}
