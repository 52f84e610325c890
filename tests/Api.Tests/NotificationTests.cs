/*
 * Each test registers its own application through Store, so the rows it adds are the only ones
 * that query sees. The first two tests insert notification rows into that application's database
 * and read them back through NotificationManagerModel, changing their read state. The last test
 * builds catalog records in memory with Catalog and passes them straight to DataConverter.Convert
 * without storing them.
 */
using System;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion;
using Intuit.Jalrato.Esd.WinClient.Api.Notifications;
using Xunit;

// Notifications built from catalog rows and their per-user read state, and the catalog
// conversion per package type that they rest on.
public class NotificationTests
{
    [Fact]
    public void NotificationsAreListedAndMarkedReadAndUnread()
    {
        string appId = Store.Register();
        Store.AddPackage(appId, DeliveryPackageType.NotificationPackage, "Welcome");
        var model = new NotificationManagerModel(appId);
        // The row just added has never been marked, so it counts as unread.
        Assert.True(model.AreUnreadNotificationsAvailable);

        NotificationPackage notification = Assert.Single(model.GetNotificationsFromLocalMachine(NotificationReadStatus.Unread));
        Assert.Equal("Welcome", notification.Subject);
        // The importance is stored as the string "High" in the NotificationData that
        // Store.AddPackage serializes, and comes back here as the enum value.
        Assert.Equal(NotificationImportance.High, notification.Importance);
        // The checks after this call go through the model as well as the package, so the read
        // state must be visible beyond this one object.
        notification.MarkAsRead();

        Assert.True(notification.IsRead);
        Assert.False(model.AreUnreadNotificationsAvailable);
        Assert.Single(model.GetNotificationsFromLocalMachine(NotificationReadStatus.Read));
        // Marking it unread again moves the same single notification back under the Unread filter.
        notification.MarkAsUnread();
        Assert.False(notification.IsRead);
        Assert.Single(model.GetNotificationsFromLocalMachine(NotificationReadStatus.Unread));
    }

    [Fact]
    public void ReadStateIsPerUserOnlyForUserNotifications()
    {
        string appId = Store.Register();
        // The fourth argument becomes NotificationData.RecipientType: "User" for this row and
        // "PerMachine" for the next.
        Store.AddPackage(appId, DeliveryPackageType.NotificationPackage, "ForUser", "User");
        Store.AddPackage(appId, DeliveryPackageType.NotificationPackage, "ForMachine", "PerMachine");
        foreach (NotificationPackage n in new NotificationManagerModel(appId).GetNotificationsFromLocalMachine(NotificationReadStatus.ReadOrUnread))
        {
            n.MarkAsRead();
            // The test switches the accessor to another user id after marking the notification
            // read. It expects only the PerMachine notification to still read as read, so the user
            // notification's read state belongs to the user who set it.
            n.DataAccessor.SetMockCurrentUserUniqueId("S-1-22-1-4242");
            Assert.Equal(n.Subject == "ForMachine", n.IsRead);
        }
    }

    [Fact]
    public void CatalogDataBecomesThePackageOfItsType()
    {
        // AddPackage returns the DeliveryPackageData it serialized into the row, and that object
        // is reused here as converter input.
        var notification = Store.AddPackage(Store.Register(), DeliveryPackageType.NotificationPackage, "N");
        Assert.IsType<NotificationPackage>(DataConverter.Convert(notification, "A"));

        var patchSet = Catalog(DeliveryPackageType.MicrosoftPatchSetUpdatePackage);
        // The patch XML's UpdatedVersion text "1.2" is expected back as Version(1, 2) in the
        // single meta info entry.
        patchSet.MicrosoftPatchSet = new MicrosoftPatchSetData
        {
            MicrosoftPatches = new[] { new MicrosoftPatchData { PatchFileName = "p.msp", PatchXml =
                "<MsiPatch PatchGUID='{11111111-1111-1111-1111-111111111111}'><TargetProduct><TargetProductCode>{22222222-2222-2222-2222-222222222222}</TargetProductCode><UpdatedVersion>1.2</UpdatedVersion></TargetProduct></MsiPatch>" } }
        };
        var patches = Assert.IsType<MicrosoftPatchSetUpdatePackage>(DataConverter.Convert(patchSet, "A"));
        Assert.Equal(new Version(1, 2), Assert.Single(patches.MicrosoftPatchMetaInfoList).UpdatedVersion);

        var installerSet = Catalog(DeliveryPackageType.MicrosoftInstallerSetUpdatePackage);
        installerSet.MicrosoftInstallerSet = new MicrosoftInstallerSetData
        {
            MicrosoftInstallers = new[] { new MicrosoftInstallerData { InstallerFileName = "p.msi", ProductCode = "{3}", ProductVersion = "2.0" } }
        };
        // The product code is expected back unchanged from the installer data.
        var installers = Assert.IsType<MicrosoftInstallerSetUpdatePackage>(DataConverter.Convert(installerSet, "A"));
        Assert.Equal("{3}", Assert.Single(installers.Products).ProductCode);

        // Catalog accepts any type string. This test expects Convert to throw for a type it has no
        // package class for.
        Assert.Throws<UnsupportedDeliveryPackageTypeException>(() => DataConverter.Convert(Catalog("FolderSyncSetUpdatePackage"), "A"));
    }

    /// <summary>
    /// The record has the fields that every conversion above reads, and it is never written to a
    /// database. Its two file references, p.msp and p.msi, match the file names in the patch and
    /// installer sets. The target name "A" is the same value the tests pass as Convert's second
    /// argument.
    /// </summary>
    static DeliveryPackageData Catalog(string type)
    {
        return new DeliveryPackageData
        {
            DeliveryPackageType = type, Domain = "TEST", InternalName = "U", MajorVersion = 1, PublishingPhase = "Live",
            MinimumSupportedClientVersion = "1.0",
            DeliveryTarget = new DeliveryTargetData { Domain = "TEST", Name = "A", Version = "1.0" },
            UpdateInfo = new UpdateInfoData { Type = "Update", Importance = "Critical", OptionalUpdateSelectionType = "Selected" },
            InstallerInfo = new InstallerInfoData { RequiresComputerRestart = "No", Summary = new LocalizedText[0] },
            FileContent = new FileContentData { FileReferences = new[] {
                new FileReferenceData { LocalPath = "p.msp", FileSize = 10 }, new FileReferenceData { LocalPath = "p.msi", FileSize = 20 } } },
        };
    }
}
