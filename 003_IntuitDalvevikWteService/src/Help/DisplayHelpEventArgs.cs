/*
 * Event arguments for a help request that name the help type and the screen, plus a popup flag
 * that starts false.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    public class DisplayHelpEventArgs : EventArgs
    {
        public DisplayHelpEventArgs()
        {
            PopupHelp = false;
        }

        public HelpType Type
        {
            get { return myHelpType; }
            set { myHelpType = value; }
        }
        /// <summary>
        /// Unset, so Type holds its enum's zero value until assigned.
        /// </summary>
        private HelpType myHelpType;

        public string ScreenId
        {
            get { return myScreenId; }
            set { myScreenId = value; }
        }
        private string myScreenId;

        public bool PopupHelp
        {
            get { return myPopupHelp; }
            set { myPopupHelp = value; }
        }
        private bool myPopupHelp = false;
    }
}
