/*
 * Fills a NotificationPackage from the notification section of delivery package data. The override
 * passes data.Notification to a static helper. The helper copies the recipient, sender, subject
 * and body, turning each "\n" in the body into "\r\n" for Windows line breaks. It then parses the
 * importance, sensitivity and recipient-type text into enum values.
 */
using System;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion.Builders
{
   internal class NotificationBuilder : DeliveryPackageBuilder<Notifications.NotificationPackage>
   {
      #region Constructor

      internal NotificationBuilder()
      {
      }

      #endregion Constructor

      #region Protected Methods

      /// <summary>
      /// Only data.Notification is read here, so a null Notification fails inside the helper.
      /// </summary>
      protected override void BuildDerivedPackageFromData(Notifications.NotificationPackage package, Core.Portable.Definitions.DeliveryPackageData data)
      {
         BuildDerivedPackageFromNotificationData(package, data.Notification);
      }

      #endregion Protected Methods

      #region Private Methods - Derived Package

      private static void BuildDerivedPackageFromNotificationData(Notifications.NotificationPackage package, Core.Portable.Definitions.NotificationData data)
      {
         package.SetTo(data.To);
         package.SetFrom(data.From);
         package.SetSubject(data.Subject);
         package.SetBody(data.Body.Replace("\n", "\r\n"));

         // Each of the three enum fields is first checked for null or empty, then parsed by name.
         // Parsing ignores case, so any casing of a member name works, while a name that matches
         // no member makes Enum.Parse throw.
         Client.Common.Utilities.ParamValidator.CheckIsNotNullOrEmptyString(data.Importance, "Importance");
         package.Importance = (Notifications.NotificationImportance) Enum.Parse(typeof(Notifications.NotificationImportance), data.Importance.ToString(), true);

         Client.Common.Utilities.ParamValidator.CheckIsNotNullOrEmptyString(data.Sensitivity, "Sensitivity");
         package.Sensitivity = (Notifications.NotificationSensitivity) Enum.Parse(typeof(Notifications.NotificationSensitivity), data.Sensitivity.ToString(), true);

         Client.Common.Utilities.ParamValidator.CheckIsNotNullOrEmptyString(data.RecipientType, "RecipientType");
         package.RecipientType = (Notifications.NotificationRecipientType) Enum.Parse(typeof(Notifications.NotificationRecipientType), data.RecipientType.ToString(), true);

      }

      #endregion Private Methods - Derived Package

   }
}
