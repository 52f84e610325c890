using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// The user side of the entitlement service: the callbacks that start-up registers with
    /// EntitlementService, and the purchase dialogs.
    /// </summary>
    public static class EntitlementPresenter
    {
        /// <summary>
        /// Edition name as shown in menus and titles.
        /// </summary>
        public static string EditionTitle
        {
            get
            {
                switch (EntitlementService.Instance.EntitledEdition)
                {
                    case VariantConst.EditionNames.HomeAndBusiness: return "Home & Business";
                    case VariantConst.EditionNames.SmallBusiness: return "Business";
                    case VariantConst.EditionNames.EasyStart: return "Easy Start";
                    case VariantConst.EditionNames.EditionTrialWorkInt: return "Trial";
                    default: return EntitlementService.Instance.EntitledEdition.ToString();
                }
            }
        }

        public static bool EntitlmentHandler(ICommerceItem item)
        {
            return EntitlementService.Instance.IsEntitled(item);
        }

        public static EntitlementResponse InvokePurchaseDialog(ICommerceItem item)
        {
            return InvokePurchaseDialog(new List<ICommerceItem> { item });
        }

        /// <summary>
        /// Shows the purchase dialog for the items. The answer is never null: it is entitled only
        /// when the commerce service reported the purchase paid.
        /// </summary>
        public static EntitlementResponse InvokePurchaseDialog(IList<ICommerceItem> items)
        {
            using (PurchaseView view = new PurchaseView(items, false, false))
            {
                view.ShowDialog();
                return view.Response;
            }
        }

        /// <summary>
        /// Offers the states for purchase and returns the paid state entitlements; with
        /// forceStateSelection the dialog cannot be cancelled.
        /// </summary>
        public static IList<EntitlementItem> PurchaseStatesHandler(IList<StateItem> items, bool forceStateSelection)
        {
            List<EntitlementItem> states = new List<EntitlementItem>();
            using (PurchaseView view = new PurchaseView(new List<ICommerceItem>(items), true, forceStateSelection))
            {
                view.ShowDialog();
                foreach (EntitlementItem item in view.Response.ResponseItems)
                {
                    if (item.State && item.PaymentMethod != PaymentMethod.Unpaid)
                        states.Add(item);
                }
            }
            return states;
        }

        /// <summary>
        /// Sends the items as a purchase to the commerce service's purchase address.
        /// </summary>
        internal static EntitlementResponse Purchase(IList<ICommerceItem> items)
        {
            EntitlementService service = EntitlementService.Instance;
            CommerceContext cc = service.GetGenericContextForCurrentTaxReturn();
            cc.Request = TransactionType.purchase;
            cc.RequestSubType = TransactionSubType.individual;
            cc.Items = items;
            return service.Send(service.EntitlementPurchaseURL(), cc, null);
        }

        public static EntitlementResponse PriceHandler(IList<ICommerceItem> items)
        {
            CommerceContext cc = EntitlementService.Instance.GetGenericContextForCurrentTaxReturn();
            cc.Items = items;
            return EntitlementService.Instance.GetSpecificPrices(cc);
        }

        /// <summary>
        /// Prices are read from the service's cache when a dialog opens, so nothing is kept here.
        /// </summary>
        public static void AllPricesHandler()
        {
        }

        public static void SetEntitlementHandler(EntitlementItem item)
        {
        }

        public static void TrackFilingHandler(PrepType prepType)
        {
        }

        public static void TaxReturnProjectCreatedHandler()
        {
        }

        /// <summary>
        /// Lets the user save the entitlements of the last commerce reply to a file.
        /// </summary>
        public static void InvokeSaveEntitlementsDialogHandler()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "XML files (*.xml)|*.xml";
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                using (StreamWriter writer = new StreamWriter(dialog.FileName))
                {
                    writer.WriteLine("<Entitlements>");
                    foreach (EntitlementItem item in EntitlementService.Instance.Response.ResponseItems)
                        writer.WriteLine(item.ToString());
                    writer.WriteLine("</Entitlements>");
                }
            }
        }

        public static int GetAvailableFreeStatesHandler()
        {
            return EntitlementService.Instance.GetAvailableFreeStates();
        }

        public static bool IsStateEntitled(string formSetId)
        {
            return EntitlementService.Instance.IsStateEntitled(formSetId);
        }

        /// <summary>
        /// Runs the purchase of the upgrade the arguments name; true when it was paid.
        /// </summary>
        public static bool UpgradeToHigherSku(UpgradeEventArgs args)
        {
            if (args == null)
                return false;
            UpgradeItem item = new UpgradeItem();
            item.TargetUpgrade = args.TargetUpgrade;
            if (!string.IsNullOrEmpty(args.UpgradePath))
                item.TargetUpgradePath = args.UpgradePath;
            return InvokePurchaseDialog(item).Entitled;
        }
    }
}
