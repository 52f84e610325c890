namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Stores Key to KeyValue mapping.  
    /// Optionally, for use as a 'landing' target, stores a map to another key. 
    /// </summary>
    public class KeyValueMap
    {
        /// <summary>
        /// Stores name of key
        /// </summary>
        private string myKey;

        /// <summary>
        /// Stores key value
        /// </summary>
        private string myKeyValue;

        /// <summary>
        /// Stores optional target key
        /// </summary>
        private string myTargetKey;

        /// <summary>
        /// Stores optional target key value
        /// </summary>
        private string myTargetKeyValue;

        /// <summary>
        /// Creates key mapping
        /// </summary>
        /// <param name="userKey">Key from user's return</param>
        /// <param name="userKeyValue">Key value from user's return</param>
        /// <param name="userTargetKey">equivalent target key in product</param>
        public KeyValueMap(string userKey, string userKeyValue, string userTargetKey)
        {
            // TargetKeyValue is not a constructor parameter and stays null until set separately,
            // which matches its role as the optional part of the landing target.
            Key = userKey;
            KeyValue = userKeyValue;
            TargetKey = userTargetKey;
        }

        /// <summary>
        /// Gets or sets Key from user's return
        /// </summary>
        public string Key
        {
            // Each property is a plain pass-through with no validation, so empty or duplicate keys
            // are allowed.
            get { return myKey; }
            set { myKey = value; }
        }

        /// <summary>
        /// Gets or sets KeyValue from user's return
        /// </summary>
        public string KeyValue
        {
            get { return myKeyValue; }
            set { myKeyValue = value; }
        }

        /// <summary>
        /// Gets or sets equivalent target key in product
        /// </summary>
        public string TargetKey
        {
            get { return myTargetKey; }
            set { myTargetKey = value; }
        }

        /// <summary>
        /// Gets or sets target key the product
        /// </summary>
        public string TargetKeyValue
        {
            get { return myTargetKeyValue; }
            set { myTargetKeyValue = value; }
        }
    }
}
