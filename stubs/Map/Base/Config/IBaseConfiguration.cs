// Stand-in for the outside framework's configuration interface (…Dalvevik.Map.Base.Config): one
// named set of key/value settings.
namespace Intuit.Dalvevik.Map.Base.Config
{
    public interface IBaseConfiguration
    {
        string GetString(string key, string defaultValue);
        void SetString(string key, string value);
        bool GetBoolean(string key, bool defaultValue);
        void SetBoolean(string key, bool value);
        int GetInteger(string key, int defaultValue);
        void SetInteger(string key, int value);
    }
}
