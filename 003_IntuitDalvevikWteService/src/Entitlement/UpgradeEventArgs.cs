using System;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Event arguments for upgrade for tax season
    /// All for TY year
    /// </summary>
    public class UpgradeEventArgs : EventArgs
    {
        /// <summary>
        /// Backing store for TargetUpgrade property
        /// </summary>
        private VariantConst.EditionNames myTargetUpgrade;

        /// <summary>
        /// Backing store for UpgradePath property
        /// </summary>
        private string myUpgradePath = string.Empty;

        /// <summary>
        /// Constructor for event arguments
        /// </summary>
        /// <param name="targetUpgrade">Target upgrade edition</param>
        public UpgradeEventArgs(VariantConst.EditionNames targetUpgrade)
        {
            // This overload leaves the upgrade path as string.Empty, never null, so consumers can
            // tell that no specific path was requested.
            myTargetUpgrade = targetUpgrade;
        }

        /// <summary>
        /// Constructor for event arguments with specific upgrade path
        /// </summary>
        /// <param name="targetUpgrade">Target upgrade edition</param>
        /// <param name="upgradePath">Upgrade path</param>
        public UpgradeEventArgs(VariantConst.EditionNames targetUpgrade, string upgradePath)
        {
            myTargetUpgrade = targetUpgrade;
            // The two-argument constructor and the setter store the path as given, so a null
            // passed here replaces the empty default with null.
            myUpgradePath = upgradePath;
        }

        /// <summary>
        /// Gets or sets target upgrade edition
        /// </summary>
        public VariantConst.EditionNames TargetUpgrade
        {
            get { return myTargetUpgrade; }
            set { myTargetUpgrade = value; }
        }

        /// <summary>
        /// Gets or sets upgrade path
        /// </summary>
        public string UpgradePath
        {
            get
            {
                return myUpgradePath;
            }

            set
            {
                myUpgradePath = value;
            }
        }
    }
}
