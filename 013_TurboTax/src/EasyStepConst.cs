/*
 * Names two interview XML files as relative paths under the easystep folder, plus five identifier
 * strings whose values equal their own names.
 */
namespace TurboTax
{
    //
    // Easy Step Configuration Constants
    //
    public static class EasyStepConst
    {
        public const string EP_UPGRADE_INTERVIEW = @"easystep\EP_UPGRADE_INTERVIEW.xml";

        public const string EP_UDI_IMPORT = @"easystep\EP_UDI_IMPORT.xml";
                

        public const string ImportAcctgUpgrade = "ImportAcctgUpgrade";
        public const string ImportPipUpgrade = "ImportPipUpgrade";
        public const string ImportIdoUpgrade = "ImportIdoUpgrade";
        public const string ImportEstimatedUpgrade = "ImportEstimatedUpgrade";
        public const string FormsUpgrade = "FormsUpgrade";
    }
}
