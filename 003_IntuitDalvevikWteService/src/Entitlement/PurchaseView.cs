/*
 * Shows the items for sale in a checked list and sends the checked ones to
 * EntitlementPresenter.Purchase when Buy is pressed. Each entry is labelled with the item's
 * description, plus the state id for a StateItem, and the price EntitlementService gives for it. A
 * paid purchase closes the dialog with OK. An unpaid one keeps it open, shows a message and lets
 * the user leave. Response holds the reply of the last attempt for the caller to read after the
 * dialog closes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Purchase dialog: lists the items with their prices; Buy sends the purchase to the commerce
    /// service and closes only when it was paid. With selectable items the user ticks the ones to buy.
    /// </summary>
    public class PurchaseView : Form
    {
        private readonly IList<ICommerceItem> myItems;
        private readonly CheckedListBox itemList = new CheckedListBox();
        private readonly Label statusLabel = new Label();
        private readonly Button buyButton = new Button();
        private readonly Button cancelButton = new Button();
        /// <summary>
        /// Starts as a new EntitlementResponse, so Response is not null when the dialog is
        /// cancelled before any Buy.
        /// </summary>
        private EntitlementResponse myResponse = new EntitlementResponse();

        public PurchaseView(IList<ICommerceItem> items, bool selectable, bool forceSelection)
        {
            myItems = items;
            Text = "Purchase";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(420, 260);

            itemList.SetBounds(12, 12, 396, 150);
            itemList.CheckOnClick = true;
            // When items are not selectable the list is disabled and every entry is added already
            // checked (the second Add argument is !selectable), so Buy takes all of them.
            itemList.Enabled = selectable;
            foreach (ICommerceItem item in items)
            {
                string name = item is StateItem ? item.Description + " " + ((StateItem)item).StateId : item.Description;
                string price = EntitlementService.Instance.GetSingleItemPrice(item);
                // An empty price leaves the price off: "Deluxe" with price "39.99" becomes "Deluxe
                // $39.99", with "" just "Deluxe".
                itemList.Items.Add(price.Length > 0 ? name + "   $" + price : name, !selectable);
            }

            statusLabel.SetBounds(12, 170, 396, 40);
            buyButton.Text = "Buy";
            buyButton.SetBounds(236, 222, 80, 26);
            buyButton.Click += delegate { Buy(); };
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds(328, 222, 80, 26);
            cancelButton.DialogResult = DialogResult.Cancel;
            // With forceSelection both Cancel and the title-bar close are removed, so the user
            // must buy; Buy turns them back on after a failed payment.
            cancelButton.Enabled = !forceSelection;
            ControlBox = !forceSelection;

            Controls.AddRange(new Control[] { itemList, statusLabel, buyButton, cancelButton });
            AcceptButton = buyButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The commerce reply of the last Buy; not entitled until a purchase was paid.
        /// </summary>
        public EntitlementResponse Response
        {
            get { return myResponse; }
        }

        private void Buy()
        {
            List<ICommerceItem> chosen = new List<ICommerceItem>();
            // Checked indices are list positions, which match positions in myItems because the
            // entries were added in the same order.
            foreach (int index in itemList.CheckedIndices)
                chosen.Add(myItems[index]);
            // With nothing checked only a hint is shown and the commerce service is not called.
            if (chosen.Count == 0)
            {
                statusLabel.Text = "Select what you want to buy.";
                return;
            }
            myResponse = EntitlementPresenter.Purchase(chosen);
            if (myResponse.Entitled)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            statusLabel.Text = "The payment was not received, so the purchase is not complete.";
            // After a failed payment the user can leave even when the dialog was forced.
            cancelButton.Enabled = true;
            ControlBox = true;
        }
    }
}
