// Stand-in for the outside framework's configuration manager (…Dalvevik.Map.ConfigManager).
// A configuration named N is the XML file "N.Config" in the program folder; every element with a
// "key" attribute is one setting, its value the "value" attribute, else its inner XML (child
// elements) or text. %NAME% environment variables in values are expanded (see EvaluatingStrategy).
// A file whose root says userWritable="true" gets the user's changes from, and stores them to,
// the same name under <application data>/<ProductFamily macro>/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Security;

namespace Intuit.Dalvevik.Map
{
    public class ConfigManager
    {
        /// <summary>
        /// Key of the general settings (an XML value of Item elements) in a configuration.
        /// </summary>
        public const string ConfigSettingsKey = "Intuit.Dalvevik.Map.ConfigSettings";

        /// <summary>
        /// appSettings key of the program's .config file that lists the signed configuration files
        /// (file names separated by ';', relative to that file).
        /// </summary>
        public const string SignedConfigFilesKey = "SignedConfigFiles";

        private static readonly ConfigManager ourInstance = new ConfigManager();
        private static readonly Dictionary<string, Configuration> ourCache = new Dictionary<string, Configuration>(StringComparer.OrdinalIgnoreCase);

        public static ConfigManager Instance
        {
            get { return ourInstance; }
        }

        public static IBaseConfiguration GetConfiguration(string name)
        {
            lock (ourCache)
            {
                Configuration config;
                if (!ourCache.TryGetValue(name, out config))
                {
                    config = Configuration.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".Config"), name);
                    ourCache[name] = config;
                }
                return config;
            }
        }

        public static string GetString(string name, string key, string defaultValue)
        {
            return GetConfiguration(name).GetString(key, defaultValue);
        }

        public static void SetString(string name, string key, string value)
        {
            IBaseConfiguration config = GetConfiguration(name);
            config.SetString(key, value);
            Instance.StoreConfiguration(name, config);
        }

        public static bool GetBoolean(string name, string key, bool defaultValue)
        {
            return GetConfiguration(name).GetBoolean(key, defaultValue);
        }

        public static void SetBoolean(string name, string key, bool value)
        {
            IBaseConfiguration config = GetConfiguration(name);
            config.SetBoolean(key, value);
            Instance.StoreConfiguration(name, config);
        }

        /// <summary>
        /// The setting's value is an XML document; returns the value of the first node the XPath
        /// selects, or the default when the setting, the node or valid XML is missing.
        /// </summary>
        public static string GetStringUsingXPath(string name, string key, string xpath, string defaultValue)
        {
            string xml = GetString(name, key, null);
            if (string.IsNullOrEmpty(xml))
            {
                return defaultValue;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                XmlNode node = doc.SelectSingleNode(xpath);
                if (node == null)
                {
                    return defaultValue;
                }
                return node.NodeType == XmlNodeType.Element ? node.InnerText : node.Value;
            }
            catch (XmlException ex)
            {
                Logger.Instance().Error("Setting " + key + " of " + name + " is not XML: " + ex.Message);
                return defaultValue;
            }
        }

        /// <summary>
        /// Checks the signature of every configuration file that the program's .config file lists
        /// and caches their settings. Throws InvalidSignatureException on the first bad file.
        /// </summary>
        public static void CacheSignedAppConfigFiles(string appConfigFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(appConfigFile);
            XmlAttribute list = doc.SelectSingleNode("/configuration/appSettings/add[@key='" + SignedConfigFilesKey + "']/@value") as XmlAttribute;
            if (list == null)
            {
                return;
            }
            FileSignatureHandler verifier = new FileSignatureHandler();
            string folder = Path.GetDirectoryName(Path.GetFullPath(appConfigFile));
            foreach (string entry in list.Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string file = Path.Combine(folder, entry.Trim());
                verifier.VerifySignature(file);
                string name = Path.GetFileNameWithoutExtension(file);
                lock (ourCache)
                {
                    ourCache[name] = Configuration.Load(file, name);
                }
            }
        }

        /// <summary>
        /// Makes the given settings the configuration's and writes them to the user's copy when the
        /// configuration is user-writable.
        /// </summary>
        public void StoreConfiguration(string name, IBaseConfiguration config)
        {
            Configuration configuration = config as Configuration;
            if (configuration == null)
            {
                throw new ArgumentException("not a configuration of this manager", "config");
            }
            lock (ourCache)
            {
                ourCache[name] = configuration;
            }
            configuration.Store();
        }

        /// <summary>
        /// One loaded configuration.
        /// </summary>
        private class Configuration : IBaseConfiguration
        {
            private readonly Dictionary<string, string> mySettings = new Dictionary<string, string>();
            private readonly Dictionary<string, string> myChanges = new Dictionary<string, string>();
            private string myUserFile;

            internal static Configuration Load(string file, string name)
            {
                Configuration config = new Configuration();
                if (!File.Exists(file))
                {
                    return config;
                }
                XmlElement root = ReadRoot(file);
                Read(root, config.mySettings);
                if (root.GetAttribute("userWritable") == "true")
                {
                    config.myUserFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        PathFinder.GetMacro("ProductFamily") ?? "Map", name + ".Config");
                    if (File.Exists(config.myUserFile))
                    {
                        Read(ReadRoot(config.myUserFile), config.myChanges);
                    }
                }
                return config;
            }

            private static XmlElement ReadRoot(string file)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);
                    return doc.DocumentElement;
                }
                catch (XmlException ex)
                {
                    throw new ConfigInvalidException("The configuration file " + file + " cannot be read.", ex);
                }
            }

            private static void Read(XmlElement root, Dictionary<string, string> settings)
            {
                foreach (XmlElement element in root.SelectNodes("//*[@key][not(ancestor::*[@key])]"))
                {
                    string value = element.HasAttribute("value") ? element.GetAttribute("value")
                        : (element.SelectSingleNode("*") != null ? element.InnerXml : element.InnerText);
                    settings[element.GetAttribute("key")] = value;
                }
            }

            public string GetString(string key, string defaultValue)
            {
                lock (mySettings)
                {
                    string value;
                    if (myChanges.TryGetValue(key, out value) || mySettings.TryGetValue(key, out value))
                    {
                        return Environment.ExpandEnvironmentVariables(value);
                    }
                    return defaultValue;
                }
            }

            public void SetString(string key, string value)
            {
                lock (mySettings)
                {
                    myChanges[key] = value;
                }
            }

            public bool GetBoolean(string key, bool defaultValue)
            {
                string value = GetString(key, null);
                bool result;
                if (value == null)
                {
                    return defaultValue;
                }
                if (!bool.TryParse(value.Trim(), out result))
                {
                    throw new ConfigInvalidException("The setting " + key + " is not true or false: " + value);
                }
                return result;
            }

            public void SetBoolean(string key, bool value)
            {
                SetString(key, value ? bool.TrueString : bool.FalseString);
            }

            public int GetInteger(string key, int defaultValue)
            {
                string value = GetString(key, null);
                int result;
                if (value == null)
                {
                    return defaultValue;
                }
                if (!int.TryParse(value.Trim(), out result))
                {
                    throw new ConfigInvalidException("The setting " + key + " is not a whole number: " + value);
                }
                return result;
            }

            public void SetInteger(string key, int value)
            {
                SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            internal void Store()
            {
                if (myUserFile == null)
                {
                    return;
                }
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("configuration");
                doc.AppendChild(root);
                lock (mySettings)
                {
                    foreach (KeyValuePair<string, string> change in myChanges)
                    {
                        XmlElement add = doc.CreateElement("add");
                        add.SetAttribute("key", change.Key);
                        add.SetAttribute("value", change.Value);
                        root.AppendChild(add);
                    }
                }
                Directory.CreateDirectory(Path.GetDirectoryName(myUserFile));
                doc.Save(myUserFile);
            }
        }
    }
}
