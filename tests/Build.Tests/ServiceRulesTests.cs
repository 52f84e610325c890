/*
 * Checks how the entitlement, commerce-request, tax-data and print types turn raw input into
 * values, with no server involved. EntitlementItem is built from alternating attribute names and
 * values, and commerce items are flattened into "key=value" strings through their dictionary
 * enumerator. Each test asserts how a given input maps onto properties, including the fallbacks
 * taken for unknown or malformed values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Xunit;

// Folder 003's rules that the entitlement, tax-data and print jobs rest on.
public class ServiceRulesTests
{
    static EntitlementItem Item(params string[] pairs)
    {
        var item = new EntitlementItem();
        // Arguments must come as name, value pairs, since each step reads pairs[i + 1] for the
        // value.
        for (int i = 0; i < pairs.Length; i += 2) item.AddAttribute(pairs[i], pairs[i + 1]);
        return item;
    }

    [Fact]
    public void EntitlementItemReadsTheReplyAttributes()
    {
        // A tt_state item reports State true with Install scope, parses complexity as a number and
        // maps a known payment method to its enum value.
        var state = Item("name", "tt_state", "state", "CA", "complexity", "3", "payment_method", "CreditCard", "tax_return_index", "2");
        Assert.True(state.State);
        Assert.False(state.StateEFile);
        Assert.Equal(EntitlementScope.Install, state.Scope);
        Assert.Equal(3, state.Complexity);
        Assert.Equal(PaymentMethod.CreditCard, state.PaymentMethod);
        Assert.Equal("2", state.ReturnIndex);
        Assert.Contains("<state>CA</state>", state.ToString());

        // Malformed values fall back: non-numeric complexity gives -1, an unknown payment method
        // gives Unpaid, and both an e-file item and a blank item get Per_return scope.
        var efile = Item("name", "tt_fed_efile", "complexity", "abc", "payment_method", "Cash");
        Assert.Equal(EntitlementScope.Per_return, efile.Scope);
        Assert.Equal(-1, efile.Complexity);
        Assert.Equal(PaymentMethod.Unpaid, efile.PaymentMethod);
        Assert.Equal(EntitlementScope.Per_return, new EntitlementItem().Scope);

        // The target sku matches its edition regardless of case ("DELUXE" gives Deluxe), and an
        // unrecognised id falls back to Basic.
        var upgrade = Item("name", "tt_upgrade", "target_sku", "DELUXE");
        Assert.Equal(VariantConst.EditionNames.Deluxe, upgrade.UpgradeIdAsNumeric);
        upgrade.UpgradeId = "unknown";
        Assert.Equal(VariantConst.EditionNames.Basic, upgrade.UpgradeIdAsNumeric);
    }

    [Fact]
    public void EntitlementResponseReadsTypeHeaderAndTtinAddress()
    {
        var response = new EntitlementResponse();
        // All three type flags start false.
        Assert.False(response.PriceResponse || response.PurchaseResponse || response.ReentitlementResponse);
        // "history" marks a reentitlement reply, while the capitalised "Price" is not taken as a
        // price reply.
        response.ResponseType = "history";
        Assert.True(response.ReentitlementResponse);
        response.ResponseType = "Price";
        Assert.False(response.PriceResponse);

        // Address keys are matched with their ttin: prefix, so "ttin:City" fills City while the
        // unprefixed "PostalCode" is ignored and PostalCode stays an empty string.
        response.AddAddressData("ttin:City", "Springfield");
        response.AddAddressData("PostalCode", "12345");
        response.AddHeaderData("ttin:FedFormsetId", "1040");
        Assert.Equal("Springfield", response.City);
        Assert.Equal("", response.PostalCode);
        Assert.Equal("1040", response.FormsetId);
    }

    static List<string> Request(ICommerceItem item)
    {
        var pairs = new List<string>();
        // The asserts compare whole lists, so they also fix the order in which the enumerator
        // yields keys.
        IDictionaryEnumerator e = item.GetDictionaryEnumerator;
        while (e.MoveNext()) pairs.Add(e.Key + "=" + e.Value);
        return pairs;
    }

    [Fact]
    public void CommerceItemsBuildTheRequestData()
    {
        var prep = new FedPrepItem { TaxReturnId = "R1" };
        prep.PrepType = PrepType.efile;
        prep.ReturnIndex = 4;
        Assert.Equal(new[] { "name=tt_fed_prep", "prep_type=efile", "tax_return_id=R1", "tax_return_index=4" }, Request(prep));
        // Passing true to the constructor selects the _ext item name.
        Assert.Equal(new[] { "name=tt_state_rt_efile_ext" }, Request(new StateRTEFileItem(true)));
        // TargetSku is sent in lower case.
        Assert.Equal(new[] { "name=tt_trial", "target_sku=deluxe" }, Request(new TrialItem { TargetSku = "Deluxe" }));
        Assert.Equal(new[] { "name=tt_pro_review", "complexity=2", "iteration=1" }, Request(new ProReviewItem { Complexity = 2, Iteration = 1 }));
    }

    [Fact]
    public void TaxHistoryAndSummaryMapFieldNumbers()
    {
        var history = new TaxHistoryData();
        // Field 1 in slot 0 holds the name. Numeric fields take either text, which is parsed as a
        // double, or a double.
        history.SetFieldValue(1, 0, "Pat");
        history.SetFieldValue(TaxHistoryYear.TotalIncomeField, 1, "1234.5");
        history.SetFieldValue(TaxHistoryYear.TotalIncomeField, 5, 99.0);
        // Text that is not a number in a numeric field must not throw.
        history.SetFieldValue(24, 5, "not a number");
        history.SetFieldValue(25, 5, 7.0);
        history.SetFilingStatus(5, "Single");
        Assert.Equal("Pat", history.Name);
        Assert.Equal(1234.5, history.GetTaxYear(1).TotalIncome);
        // Slots map to consecutive tax years: slot 5 is looked up by the year label four years
        // after slot 1's.
        Assert.Equal("2005", history.GetTaxYear(1).TaxYear);
        TaxHistoryYear newest = history.GetTaxYear("2009");
        Assert.Equal(99.0, newest.TotalIncome);
        Assert.Equal("Single", newest.FilingStatus);
        // Both a slot past the last one and a year past the last slot return null rather than
        // throwing.
        Assert.Null(history.GetTaxYear(6));
        Assert.Null(history.GetTaxYear("2010"));

        var summary = new TaxSummaryData();
        summary.SetFieldValue(2, "123-45-6789");
        // Field 17 parses into Refund. Text that is not a number for field 18 leaves BalanceDue at
        // 0, and the unknown field 99 is ignored.
        summary.SetFieldValue(17, "250.75");
        summary.SetFieldValue(18, "n/a");
        summary.SetFieldValue(20, "moved");
        summary.SetFieldValue(99, "5");
        Assert.Equal("123-45-6789", summary.SocialSecurityNumber);
        Assert.Equal(250.75, summary.Refund);
        Assert.Equal(0, summary.BalanceDue);
        Assert.Equal("moved", summary.Reason);
    }

    [Fact]
    public void TaxDataObjectsAreEqualByIdentityOnly()
    {
        var runtime = new TdmRuntime("rt") { TaxYear = "2009" };
        // Runtimes are equal by id alone, so a different TaxYear does not matter, and the
        // operators accept null on either side.
        Assert.True(runtime == new TdmRuntime("rt"));
        Assert.True((TdmRuntime)null == null);
        Assert.True(runtime != null);

        var project = new TaxReturnProject(runtime, "p1") { Name = "one", Dirty = true };
        // Projects compare by runtime id and project id only; Name and Dirty are ignored, and the
        // hash code follows the same keys.
        Assert.Equal(project, new TaxReturnProject("rt", "p1"));
        Assert.Equal(project.GetHashCode(), new TaxReturnProject("rt", "p1").GetHashCode());
        Assert.True(project != new TaxReturnProject("other", "p1"));

        var template = new GroupTemplate(runtime, "W2");
        Assert.True(template == new GroupTemplate("rt", "W2"));
        Assert.True(new GroupCopy { Address = "a", Template = template } == new GroupCopy { Address = "a", Template = new GroupTemplate("rt", "W2") });
        // Group copies compare both the address and the template, so a different template name
        // makes them unequal.
        Assert.True(new GroupCopy { Address = "a", Template = template } != new GroupCopy { Address = "a", Template = new GroupTemplate("rt", "1099") });
        Assert.True(new ContainerTemplate(runtime, "f") == new ContainerTemplate("rt", "f"));
        Assert.True(new ContainerCopy(runtime, "f/1") { Done = true } == new ContainerCopy("rt", "f/1"));
        // A copy and a template with the same id strings are still unequal, so the type itself
        // takes part in equality.
        Assert.False(new ContainerCopy("rt", "f/1").Equals(new ContainerTemplate("rt", "f/1")));
    }

    [Fact]
    public void PrintRequestAndPrinterListRules()
    {
        var request = new PrintRequestContext();
        Assert.Equal(1, request.NumCopies);
        // Zero copies is refused with ArgumentException, and the previous count of 1 is kept.
        Assert.Throws<ArgumentException>(() => request.NumCopies = 0);
        Assert.Equal(1, request.NumCopies);

        var printers = new PrinterList();
        // The default printer is null for an empty list and the first added printer otherwise, and
        // setting it to null goes back to that first printer.
        Assert.Null(printers.DefaultPrinter);
        printers.AddPrinter("first");
        printers.AddPrinter("second");
        Assert.Equal("first", printers.DefaultPrinter);
        printers.DefaultPrinter = "second";
        Assert.Equal("second", printers.DefaultPrinter);
        printers.DefaultPrinter = null;
        Assert.Equal("first", printers.DefaultPrinter);
    }
}
