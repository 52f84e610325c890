/*
 * Turns a DeliveryPackageData record into a finished DeliveryPackage of one concrete type. Build
 * creates the package through the new() constraint and copies the fields every package shares:
 * versions, title, domain, names, phase, optional dates, file content, locales and delivery
 * target. Only then does it call BuildDerivedPackageFromData, so a subclass such as
 * MicrosoftPatchSetUpdatePackageBuilder can already read DeliveryTarget. Any parse failure
 * propagates out of Build.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Collections.ObjectModel;

using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Intuit.Jalrato.Esd.WinClient.Api.Content;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion.Builders
{
    internal abstract class DeliveryPackageBuilder<TDeliveryPackage> : IDeliveryPackageBuilder
        where TDeliveryPackage : DeliveryPackage, new()
    {
        internal DeliveryPackageBuilder()
        {
        }

        /// <summary>
        /// The version string goes through the Version constructor, and the phase goes through
        /// Enum.Parse by name with case ignored. A malformed version, or a phase name absent from
        /// DeliveryPackagePublishingPhase, throws before the later fields are set.
        /// </summary>
        public DeliveryPackage Build(DeliveryPackageData data)
        {
            TDeliveryPackage package = new TDeliveryPackage();

            package.MinimumSupportedClientVersion = new Version(data.MinimumSupportedClientVersion);
            package.LocalizedDisplayTitle = data.DisplayTitle;
            package.SetDomain(data.Domain);
            package.SetInternalName(data.InternalName);
            package.SetMajorVersion(data.MajorVersion);
            package.SetMinorVersion(data.MinorVersion);
            package.SetPublishingPhase((DeliveryPackagePublishingPhase)Enum.Parse(typeof(DeliveryPackagePublishingPhase), data.PublishingPhase.ToString(), true));
            // Each of the three dates is optional. Null or empty leaves it unset; otherwise it is
            // parsed with invariant rules, independent of the machine's regional settings.
            if (data.PublishDateTime != null && data.PublishDateTime.Length > 0)
            {
                package.SetPublishDateTime(DateTime.Parse(data.PublishDateTime, DateTimeFormatInfo.InvariantInfo));
            }
            if (data.ValidFromDateTime != null && data.ValidFromDateTime.Length > 0)
            {
                package.SetValidFromDateTime(DateTime.Parse(data.ValidFromDateTime, DateTimeFormatInfo.InvariantInfo));
            }
            if (data.ValidToDateTime != null && data.ValidToDateTime.Length > 0)
            {
                package.SetValidToDateTime(DateTime.Parse(data.ValidToDateTime, DateTimeFormatInfo.InvariantInfo));
            }
            package.FileContent = data.FileContent;
            if (data.DefaultLocale != null)
            {
                package.SetDefaultLocale(data.DefaultLocale);
            }
            // A null or empty list leaves supported locales unset. Otherwise each name becomes a
            // CultureInfo, and one unrecognized name throws and aborts the whole build.
            if (data.SupportedLocales != null && data.SupportedLocales.Length > 0)
            {
                List<CultureInfo> cultureInfos = new List<CultureInfo>();
                for (int i = 0; i < data.SupportedLocales.Length; i++)
                {
                    cultureInfos.Add(new CultureInfo(data.SupportedLocales[i]));
                }
                package.SetSupportedLocales(new ReadOnlyCollection<CultureInfo>((IList<CultureInfo>)cultureInfos));
            }

            // Delivery target
            package.DeliveryTarget = new DeliveryTargetData();
            package.DeliveryTarget.Domain = data.DeliveryTarget.Domain;
            package.DeliveryTarget.ParentName = data.DeliveryTarget.ParentName;
            package.DeliveryTarget.Name = data.DeliveryTarget.Name;
            package.DeliveryTarget.Platform = data.DeliveryTarget.Platform;
            package.DeliveryTarget.Version = data.DeliveryTarget.Version;

            // Runs last, so the subclass sees every common field already populated.
            BuildDerivedPackageFromData(package, data);

            return package;
        }

        protected abstract void BuildDerivedPackageFromData(TDeliveryPackage package, DeliveryPackageData data);
    }
}
