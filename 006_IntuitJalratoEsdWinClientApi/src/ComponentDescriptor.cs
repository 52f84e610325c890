using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Exceptions;
using Intuit.Jalrato.Esd.Core.Specific;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api
{
    /// <summary>
    /// Represents a component of an application that shares a domain, name, and version.
    /// Examples of components include config files, executable files, shared components, and resource 
    /// files. 
    /// </summary>
    /// <seealso cref="ApplicationDescriptor"/>
    /// <seealso cref="ApplicationDescriptor"/>
    /// <seealso cref="RegistrationManager"/>
    public sealed class ComponentDescriptor : DeliveryTarget
    {
        #region Constructors

        /// <summary>
        /// One static logger per class, named after the declaring type.
        /// </summary>
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Used only by InitializeFromXml; mEnabled defaults to true and the other fields stay
        /// unset until assigned.
        /// </summary>
        private ComponentDescriptor()
        {

        }

        /// <summary>
        /// Initializes a new instance of the ComponentDescriptor class.
        /// </summary>
        /// <param name="componentId">A GUID that uniquely identifies this component.</param>
        /// <param name="domain">The domain this component to which this component belongs.</param>
        /// <param name="name">The internal name of this component.</param>
        /// <param name="displayName">The user friendly name of this component.</param>
        /// <param name="version">The version of this component.</param>
        /// <exception cref="InvalidParameterException">
        /// Thrown when either the name, domain or version are <c>null</c>. 
        /// </exception>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        public ComponentDescriptor(string componentId, string domain, string name, string displayName, string version)
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod(), componentId, domain, name, displayName, version);

                // The display name is not checked; a null value falls back to the name below.
                ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");
                ParamValidator.CheckIsNotNullOrEmptyString(domain, "domain");
                ParamValidator.CheckIsNotNullOrEmptyString(name, "name");
                ParamValidator.CheckIsNotNullOrEmptyString(version, "version");

                Domain = domain;
                Name = name;
                // Name must be assigned before this line, because SetDisplayName may read it.
                SetDisplayName((displayName != null) ? displayName : name);
                Version = version;

                mComponentId = componentId;
            }
            catch(Exception ex)
            {
                mLog.Error(ex);
                if (!(ex is BaseException))
                {
                    throw new GeneralException(ex.Message, ex);
                }
                throw;
            }
        }

        #endregion

        #region ComponentId

        /// <summary>
        /// Gets the GUID of this object.
        /// </summary>
        /// <value>A String that contains the GUID.</value>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        internal string GetComponentId()
        {
            return mComponentId;
        }

        /// <summary>
        /// Gets the GUID of this object.
        /// </summary>
        /// <value>A String that contains the GUID.</value>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        public string ComponentId
        {
            get {mLog.Method(MethodBase.GetCurrentMethod()); return GetComponentId();}
            set
                {
                    try
                    {
                        mLog.Method(MethodBase.GetCurrentMethod(), value);
                        SetComponentId(value);
                    }
                    catch(Exception ex)
                    {
                        mLog.Error(ex);
                        if (!(ex is BaseException))
                        {
                            throw new GeneralException(ex.Message, ex);
                        }
                        throw;
                    }
                }
        }

        /// <summary>
        /// Sets the guid of this component.
        /// </summary>
        /// <param name="value">A string that contains the guid to set.</param>
        internal void SetComponentId(string value)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(value, "ComponentId");
            mComponentId = value;
        }

        #endregion

        #region Enabled

        /// <summary>
        /// For internal use only.
        /// </summary>
        internal bool GetEnabled()
        {
            return mEnabled;
        }

        /// <summary>
        /// Gets whether or not this component is enabled.
        /// </summary>
        /// <remarks>Anything other than "false" indicates that this component is Enabled.</remarks>
        /// <value><b>true</b> if this component is Enabled.</value>
        public bool Enabled
        {
            get { return GetEnabled(); }
            set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    SetEnabled(value);
                }
                catch(Exception ex)
                {
                    mLog.Error(ex);
                    if (!(ex is BaseException))
                    {
                        throw new GeneralException(ex.Message, ex);
                    }
                    throw;
                }
            }
        }
        
        /// <summary>
        /// For internal use only.
        /// </summary>
        internal void SetEnabled(bool value)
        {
            mEnabled = value;
        }

        #endregion

        #region IsInstalled

        /// <summary>
        /// For internal use only.
        /// </summary>
        internal bool IsInstalled()
        {
            return IsInstalled(mComponentId);
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        internal static bool IsInstalled(string componentId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");
            // Ids shaped like a GUID, braces optional, are treated as MSI product codes and
            // checked with the installer; any other id counts as installed.
            return (GuidRegex.IsMatch(componentId)) ? // implies this component has been installed with an MSI
                MsiHelper.IsProductInstalled(componentId) : // yes
                true; // no
        }

        #endregion

        #region GuidRegex

        private static Regex mGuidRegex;

        private static Regex GuidRegex
        {
            get
            {
                // Lazy creation is not locked; two threads may each build a regex, which has no
                // effect other than the extra work.
                if(mGuidRegex == null)
                {
                    mGuidRegex = new Regex(@"^(\{){0,1}[0-9a-fA-F]{8}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{12}(\}){0,1}$", RegexOptions.Compiled);
                }
                return mGuidRegex;
            }
        }

        #endregion

        #region AutomaticUpdateSetting

        /// <summary>
        ///  Gets the automatic update setting set up for this component.
        ///  This value will override the component based or general setting for the location, if specified.
        /// </summary>
        public AutomaticUpdateSetting? AutomaticUpdateSetting
        {
            get { return mAutomaticUpdateSetting;}
            set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    SetAutomaticUpdateSetting(value);
                }
                catch(Exception ex)
                {
                    mLog.Error(ex);
                    if (!(ex is BaseException))
                    {
                        throw new GeneralException(ex.Message, ex);
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets the symbolic automatic update setting of the component descriptor.
        /// </summary>
        /// <param name="value">A symbolic automatic update setting.</param>
        internal void SetAutomaticUpdateSetting(AutomaticUpdateSetting? value)
        {
            // Null is allowed and means the component sets no override; only non-null values are
            // checked against the enum.
            if (value != null)
            {
                ParamValidator.CheckIsValidEnum(value.Value, "AutomaticUpdateSetting");
            }
            mAutomaticUpdateSetting = value;
        }
        
        #endregion

        #region DisplayName

        /// <summary>
        /// Gets the user friendly name of this object.
        /// </summary>
        /// <value>A String that contains the user friendly name.</value>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        public override string DisplayName
        {
            get { return base.DisplayName;}
            set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    SetDisplayName(value);
                }
                catch(Exception ex)
                {
                    mLog.Error(ex);
                    if (!(ex is BaseException))
                    {
                        throw new GeneralException(ex.Message, ex);
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets the product name of this object.
        /// </summary>
        /// <param name="value">A String that contains the product name.</param>
        /// <exception cref="InvalidParameterException">
        ///     Thrown when the input parameter is <c>null</c> or an empty string.
        /// </exception>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        internal override void SetDisplayName(string value)
        {
            // Null falls back to the current Name, so DisplayName is null only if Name is null
            // too.
            if (value == null)
            {
                // Need to resent the display name to the value of the name.
                base.SetDisplayName(Name);
                return;
            }
            base.SetDisplayName(value);
        }

        #endregion

        #region Xml Methods

        /// <summary>
        /// Initializes a new instance of the ComponentDescriptor class based on XML.
        /// </summary>
        /// <param name="root">XML that describes the ComponentDescriptor information.</param>
        /// <param name="domain">The domain this component to which this component belongs.</param>
        /// <param name="version">The version of this component.</param>
        internal static ComponentDescriptor InitializeFromXml(XmlNode root, string domain, string version)
        {
            // Default values;
            string componentId = null;
            string name = null;
            string displayName = null;
            // A component with no Enabled element defaults to enabled.
            bool enabled = true;
            AutomaticUpdateSetting? updateSetting = null;

            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Comment)
                {
                    // Ignore comments
                    mLog.Debug(string.Format(CultureInfo.InvariantCulture, "Ignoring comment: '{0}'", node.InnerText));
                    continue;
                }

                switch (node.Name)
                {
                    case "ComponentId" :
                    {
                        componentId = node.InnerText;
                        break;
                    }

                    case "Name":
                    {
                        name = node.InnerText;
                        break;
                    }

                    case "DisplayName":
                    {
                        displayName = node.InnerText;
                        break;
                    }

                    case "Enabled":
                    {
                        // bool.Parse accepts only "true" or "false" in any case; any other text
                        // throws a FormatException out of this method.
                        enabled = bool.Parse(node.InnerText);
                        break;
                    }
                    case "AutomaticUpdateSetting":
                    {
                        // Parsing ignores case, so "autoinstall" matches AutoInstall; unknown
                        // names throw an ArgumentException.
                        updateSetting = (AutomaticUpdateSetting)Enum.Parse(typeof(AutomaticUpdateSetting), node.InnerText, true);
                        break;
                    }
                    default:
                    {
                        mLog.Error(string.Format(CultureInfo.InvariantCulture, "Invalid node: '{0}', value: '{1}'.", node.Name, node.InnerText));
                        break;
                    }
                }
            }

            // The property setters run here, so a missing ComponentId element throws; a missing
            // DisplayName falls back to Name, which is assigned first.
            return new ComponentDescriptor()
            {
                ComponentId = componentId,
                Domain = domain,
                Name = name,
                DisplayName = displayName,
                Version = version,
                Enabled = enabled,
                AutomaticUpdateSetting = updateSetting
            };
            
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Gets whether or not a component described by the input have been registered.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="componentId">The component id.</param>
        /// <returns>
        /// <b>true</b> if this component has been registered.
        /// </returns>
        internal static bool IsRegistered(string applicationId, string componentId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

            string storageDir = ApplicationDescriptor.GetPersistentStoreDirectory(applicationId);

            DeliveryTargetDataAccessor accessor = new DeliveryTargetDataAccessor(storageDir);
            
            // Only reads the store; it does not check whether the component is installed.
            return accessor.IsDeliveryTargetRegistered(applicationId, componentId);
        }

        /// <summary>
        /// Gets the ComponentDescriptor from the store database that is identified by the input.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="componentId">The component id.</param>
        /// <returns>The ComponentDescriptor with the specified id.</returns>
        internal static ComponentDescriptor FromDatabase(string applicationId, string componentId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

            ApplicationDescriptor descriptor = ApplicationDescriptor.FromDatabase(applicationId);

            // Iterate through all components
            foreach(ComponentDescriptor candidate in descriptor.Components)
            {
                // Uses an ordinal, case-sensitive comparison, so GUIDs that differ only in case do
                // not match.
                if (candidate.GetComponentId().Equals(componentId))
                {
                    return candidate;
                }
            }
            // None found
            throw new ComponentNotRegisteredException(applicationId, componentId);
        }

        #endregion

        #region Data Members

        private string mComponentId;
        private bool mEnabled = true;
        
        private AutomaticUpdateSetting? mAutomaticUpdateSetting = null;

        #endregion
    }
}
