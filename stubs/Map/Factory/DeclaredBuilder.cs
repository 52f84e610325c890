// Stand-in for the outside framework's declared-object factory (…Dalvevik.Map.Factory): builds the
// object whose type a configuration setting names ("Namespace.Type, Assembly").
using System;

namespace Intuit.Dalvevik.Map.Factory
{
    public static class DeclaredBuilder
    {
        public static object ObjectFromConfig(string configName, string key)
        {
            string typeName = ConfigManager.GetString(configName, key, null);
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ConfigModuleException("The configuration " + configName + " declares no object for " + key + ".");
            }
            Type type = Type.GetType(typeName.Trim(), false);
            if (type == null)
            {
                throw new DeclaredObjectModelException("The type " + typeName + " declared for " + key + " cannot be found.", null);
            }
            try
            {
                return Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                throw new DeclaredObjectModelException("The type " + typeName + " declared for " + key + " cannot be created.", ex);
            }
        }
    }

    public class ConfigModuleException : Exception
    {
        public ConfigModuleException(string message) : base(message) { }
    }

    public class DeclaredObjectModelException : Exception
    {
        public DeclaredObjectModelException(string message, Exception inner) : base(message, inner) { }
    }
}
