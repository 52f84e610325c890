// Stand-in for the outside kernel's configuration names (…Wte.Kernel.Config.ConfigConst). Each name
// is a configuration file "<name>.Config" beside the program (see …Map.ConfigManager).
namespace Intuit.Dalvevik.Wte.Kernel.Config
{
    public static class ConfigConst
    {
        public const string WntaConfiguration = "WntaConfiguration";
        public const string WntaPreferences = "WntaPreferences";
        public const string ProductAttributes = "ProductAttributes";
        public const string ProductUrlConfiguration = "Url";
    }
}
