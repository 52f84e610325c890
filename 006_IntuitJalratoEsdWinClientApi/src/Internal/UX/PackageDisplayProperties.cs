/*
 * Keyed collection of package display properties, indexed by each item's ComponentId, so a
 * property can be looked up by component id and duplicate ids are rejected on add. ContainsIcons
 * scans the items for one that has an icon. Clone builds a deep copy by cloning every item into a
 * new collection.
 */
using System;
using System.Collections.ObjectModel;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.UX
{
    [Serializable]
    public class PackageDisplayProperties : KeyedCollection<string, PackageDisplayProperty>, ICloneable
    {
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public PackageDisplayProperties(): base() { }

        #region KeyedCollection<string,PackageDisplayProperty> Members
        protected override string GetKeyForItem(PackageDisplayProperty packageDisplayProperty)
        {
            // ComponentId has no setter, so an item's key cannot change after it is added.
            return packageDisplayProperty.ComponentId;
        }
        #endregion

        public bool ContainsIcons()
        {
            try
            {
                foreach (PackageDisplayProperty updatePackageProperty in this)
                {
                    // Each Icon read decodes the stored bytes into a new Icon object, so the scan
                    // stops at the first match; an empty collection returns false.
                    if (updatePackageProperty.Icon != null)
                        return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                if (!(ex is BaseException))
                    throw new GeneralException(ex.Message, ex);
                throw;
            }
        }

        public PackageDisplayProperties Clone()
        {
            try
            {
                PackageDisplayProperties clone = new PackageDisplayProperties();

                // Items is the underlying list, so the clones keep the original order and are
                // re-keyed in the new collection.
                foreach (PackageDisplayProperty updatePackageProperty in this.Items)
                {
                    clone.Add(updatePackageProperty.Clone());
                }

                return clone;
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                if (!(ex is BaseException))
                    throw new GeneralException(ex.Message, ex);
                throw;
            }
        }
            object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
