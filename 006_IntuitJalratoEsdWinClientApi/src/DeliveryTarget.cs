namespace Intuit.Jalrato.Esd.WinClient.Api
{
    using System;
    using System.Text.RegularExpressions;
    using System.Globalization;
    using System.Reflection;
    using Intuit.Jalrato.Esd.Client.Common.Utilities;
    using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
    using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

    /// <summary>
    /// Represents an Active Monitoring logical entity: Program, Feature,
    /// Sub-Feature, Component or sub-Component. See User Guide to
    /// understand the particularity of how to define the name and the
    /// version of each delivery target. The following characters are not
    /// allowed: ~ 
    /// </summary>
    public abstract class DeliveryTarget
    
    {
        
        //
        // Public Properties
        // 


        /// <summary>
        /// Gets the Channel Id as expected from the server, i.e. including
        /// the Name of the Parent element.
        /// </summary>
        internal string ChannelIdFromServer
        {
            get {
                // Six parts joined by '~': domain, parent name, name, version, platform and the
                // "F" suffix. For example, domain "Acct", parent "N/A", name "Payroll", version
                // "1.2" and platform "Windows" give "Acct~N/A~Payroll~1.2~Windows~F". Parts never
                // set are null and concatenate as empty strings, leaving adjacent separators.
                return (mDomain + SEPARATOR + ParentName + SEPARATOR + mName + SEPARATOR + mVersion + SEPARATOR + mPlatform + SEPARATOR + FROM_SERVER );
            }
        }



        /// <summary>
        /// Gets the ChannelId as intended to to be send to the server, 
        /// i.e. includeing the name of the Parent element.
        /// </summary>
        internal string ChannelIdToServer
        {
            get {
                // Built the same way as ChannelIdFromServer and differs only in the final "T"
                // suffix, so the two ids for one element always share everything up to the last
                // separator. ParentName is not checked against the identifier pattern here, so
                // this class does not keep '~' out of that part.
                return (mDomain + SEPARATOR + ParentName + SEPARATOR + mName + SEPARATOR + mVersion + SEPARATOR + mPlatform + SEPARATOR + TO_SERVER);
            }
        }

        /// <summary>
        /// Gets or sets the domain. See <a href="User Guide.html">User guide</a> 
        /// for more information about the definition of channel ids.
        /// Maximum length is a total of 16 characters.
        /// </summary>
        /// <exception cref="ArgumentException">if the value is null or empty.</exception>
        /// <exception cref="ArgumentException">if the value is too long or contains wrong characters.</exception>
        public string Domain
        {
            get
            {
                return mDomain;
            }
            set
            {
                try
                {
                    // The field is assigned only after validation succeeds, so a rejected value
                    // leaves the previous domain in place.
                    CheckIsDomain(value, "Domain");
                    mDomain = value;
                }
                catch (Exception e)
                {
                    mLog.Error(e);

                    // BaseException-derived errors are rethrown unchanged after logging, keeping
                    // their original stack trace. Anything else, including the ArgumentException
                    // from the check, reaches the caller wrapped in a GeneralException whose
                    // message and inner exception come from the original.
                    if (e is BaseException)
                    {
                        throw;
                    }
                    else
                    {
                        throw new GeneralException(e.Message, e);
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the parent name.
        /// Since it is possible to uniquely identify the instance
        /// of an element only in the context of its parent, this property
        /// is very important. The way how this property works is highly
        /// intuitive:
        /// • If the element is a Program, then the ParentName is always "N/A"
        /// and can't be modified;
        /// • For a Feature, it may initially be "N/A" and the user may choose
        /// to set the ParentName;
        /// • In the case of a Sub-Feature, Component or Sub-Component, the user
        /// will first have to define its parent and then set the property
        /// ParentName accordingly.
        /// See <a href="User Guide.html">User guide</a> for more information about the
        /// definition of channel ids.
        /// The maximum length is a total of 16 characters.
        /// </summary>
        internal string ParentName
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the name. See <a href="User Guide.html">User guide</a> 
        /// for more information about the definition of channel ids.
        /// Maximum length is a total of 40 characters.
        /// </summary>
        /// <exception cref="ArgumentException">if the value is null or empty.</exception>
        /// <exception cref="ArgumentException">if the value is too long or contains wrong characters.</exception>
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                try
                {
                    // Same validate-then-assign and wrap-on-failure pattern as Domain; a failed
                    // set keeps the old name.
                    CheckIsName(value, "Name");
                    mName = value;
                }
                catch (Exception e)
                {
                    mLog.Error(e);

                    if (e is BaseException)
                    {
                        throw;
                    }
                    else
                    {
                        throw new GeneralException(e.Message, e);
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the display name. This is a friendly replacement for mainly 
        /// usage within client applications.
        /// </summary>
        /// <exception cref="ArgumentException">if the value is null or empty.</exception>
        public virtual string DisplayName
        {
            get
            {
                return mDisplayName;
            }
            set
            {
                try
                {
                    // The incoming value is logged before validation, so rejected display names
                    // also appear in the log.
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    // Validation and assignment go through the overridable SetDisplayName, so a
                    // derived class can change the rule while this setter still applies the same
                    // logging and exception wrapping.
                    SetDisplayName(value);
                }
                catch (Exception e)
                {
                    mLog.Error(e);

                    if (e is BaseException)
                    {
                        throw;
                    }
                    else
                    {
                        throw new GeneralException(e.Message, e);
                    }
                }
            }
        }

        internal virtual void SetDisplayName(string value)
        {
            // A display name only has to be non-empty. It is not limited in length or characters
            // because it never becomes part of a channel id.
            ParamValidator.CheckIsNotNullOrEmptyString(value, "DisplayName");
            mDisplayName = value;
        }
      

        /// <summary>
        /// Gets or sets the version. See <a href="User Guide.html">User guide</a> 
        /// for more information about the definition of channel ids.
        /// Maximum length is a total of 16 characters.
        /// </summary>
        /// <exception cref="ArgumentException">if the value is null or empty.</exception>
        /// <exception cref="ArgumentException">if the value is too long or contains wrong characters.</exception>
        public string Version
        {
            get
            {
                return mVersion;
            }
            set
            {
                try
                {
                    // Version follows the same validate-then-assign order as Domain and Name, so
                    // an invalid value never replaces a valid one.
                    CheckIsVersion(value, "Version");
                    mVersion = value;
                }
                catch (Exception e)
                {
                    mLog.Error(e);

                    if (e is BaseException)
                    {
                        throw;
                    }
                    else
                    {
                        throw new GeneralException(e.Message, e);
                    }
                }
            }
        }


        /// <summary>
        /// Gets the platform. See <a href="User Guide.html">User guide</a> 
        /// for more information about the definition of channel ids.
        /// </summary>
        public String Platform
        {
            get {
                // The platform is fixed to "Windows" by its initializer and has no setter, so it
                // is the same in every channel id this class builds.
                return mPlatform;
            }
        }



        //
        // Protected Constructors
        //


        /// <summary>
        /// Creates a new instance.
        /// </summary>
        protected DeliveryTarget()
        {
            
        }




        //
        // Private Methods
        //

#region checks
        /// <summary>
        /// Checks that the provided variable is a valid domain.
        /// </summary>
        /// <param name="variable">The variable to be checked.</param>
        /// <param name="variableName">The name of the variable.</param>
        /// <exception cref="ArgumentException">If "variable" is too long or contains wrong characters.</exception>
        private static void CheckIsDomain(string variable, string variableName)
        {
            // Null and empty values are rejected here before Length is read, so the length test
            // below never sees null.
            ParamValidator.CheckIsNotNullOrEmptyString(variable, variableName);

            // The length check runs first, so an over-long value is rejected without running the
            // regex. The exception message and parameter name are the only difference between the
            // domain, name and version checks.
            if ((variable.Length > MAX_DOMAIN_LENGTH) || (!IsDeliveryTargetIdentifier(variable)))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid domain: '{0}'.", new object[] { variable }), variableName);
            }
        }


        /// <summary>
        /// Checks that the provided variable is a valid name.
        /// </summary>
        /// <param name="variable">The variable to be checked.</param>
        /// <param name="variableName">The name of the variable.</param>
        /// <exception cref="ArgumentException">If "variable" is too long or contains wrong characters.</exception>
        private static void CheckIsName(string variable, string variableName)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(variable, variableName);

            // Name allows up to 40 characters, against 16 for domain and version; a name of
            // exactly 40 characters passes.
            if ((variable.Length > MAX_NAME_LENGTH) || (!IsDeliveryTargetIdentifier(variable)))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid name: '{0}'.", new object[] { variable }), variableName);
            }
        }

        /// <summary>
        /// Checks that the provided variable is a valid version.
        /// </summary>
        /// <param name="variable">The variable to be checked.</param>
        /// <param name="variableName">The name of the variable.</param>
        /// <exception cref="ArgumentException">If "variable" is too long or contains wrong characters.</exception>
        private static void CheckIsVersion(string variable, string variableName)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(variable, variableName);

            // The version uses the same character set as the other parts, so a value such as
            // "1.2.3-beta_1" passes while "1.2 beta" fails because of the space.
            if ((variable.Length > MAX_VERSION_LENGTH) || (!IsDeliveryTargetIdentifier(variable)))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid version: '{0}'.", new object[] { variable }), variableName);
            }
        }

        /// <summary>
        /// Check the validity of a delivery target identifier part.
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <returns>True if the value contains only allowed characters.</returns>
        private static Boolean IsDeliveryTargetIdentifier(string value)
        {
            // The pattern matches any character outside letters, digits, underscore, dot and
            // hyphen, so a single match makes the value invalid. Because '~' is outside that set,
            // a validated domain, name or version can never contain the separator, and the channel
            // id splits back into its parts unambiguously.
            return !sInvalidDeliveryTargetIdentifierRegex.IsMatch(value);
        }
#endregion 
       
        /// <summary>
        /// Private version of the property with the same name. This is initialized by
        /// the constructor (there is at least a default value) and changed by setter.
        /// No other usage is allowed.
        /// </summary>
        private String mDomain;
        
        /// <summary>
        /// Private version of the property with the same name. This is initialized by
        /// the constructor (there is at least a default value) and changed by setter.
        /// No other usage is allowed.
        /// </summary>
        private string mName;

        /// <summary>
        /// The display name
        /// </summary>
        private string mDisplayName;


   
        /// <summary>
        /// Private version of the property with the same name. This is initialized by
        /// the constructor (there is at least a default value) and changed by setter.
        /// No other usage is allowed.
        /// </summary>
        private string mVersion;

        /// <summary>
        /// Private version of the property with the same name. This is initialized by
        /// the constructor (there is at least a default value) and changed by setter.
        /// No other usage is allowed.
        /// </summary>
        private string mPlatform = "Windows";



        /// <summary>
        /// The object representing the current logger 
        /// </summary>
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The constant used for separate sections in the string used to
        /// make all pieces distinguished from each other.
        /// </summary>
        private const Char SEPARATOR = '~';

        /// <summary>
        /// The suffix of a channel id for messages coming from the server.
        /// </summary>
        private const string FROM_SERVER = "F";

        /// <summary>
        /// The suffix of a channel id for messages going to the server.
        /// </summary>
        private const string TO_SERVER = "T";


        /// <summary>
        /// The maximum allowed length for the domain part of the channel identifier.
        /// </summary>
        private const Int32 MAX_DOMAIN_LENGTH = 16;
        
        /// <summary>
        /// The maximum allowed length for the name part of the channel identifier.
        /// </summary>
        private const Int32 MAX_NAME_LENGTH = 40;

        /// <summary>
        /// The maximum allowed length for the version part of the channel identifier.
        /// </summary>
        private const Int32 MAX_VERSION_LENGTH = 16;

        /// <summary>
        /// Used to validate that the fields will have the right format 
        /// and can go in the string separated by the SEPARATOR 
        /// constant.
        /// </summary>
        private static readonly Regex sInvalidDeliveryTargetIdentifierRegex = new Regex("[^a-zA-Z0-9_\\.-]");

    }
}
