using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml;

using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Api
{
    /// <summary>
    /// Represents the configuration information of a reporter.
    /// </summary>
    [Serializable]
    public class ReporterSettingsDescriptor : ICloneable
    {
        #region Constructors

        /// <summary>
        /// Uses the declaring type so log entries are named after this class; the static field
        /// creates a single logger shared by all instances.
        /// </summary>
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Used only by InitializeFromXml, which leaves every field null until a matching XML node
        /// sets it.
        /// </summary>
        private ReporterSettingsDescriptor()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ReporterSettingsDescriptor class.
        /// </summary>
        /// <param name="problemReporterSettingsDescriptor">
        /// The ProblemReporterSettings of the ReporterSettingsDescriptor.
        /// </param>
        /// <param name="productName">The ProductName of the ReporterSettingsDescriptor.</param>
        /// <param name="version">The Version of the ReporterSettingsDescriptor.</param>
        /// <exception cref="InvalidParameterException">
        /// Thrown when any of the configuration settings are <c>null</c>. 
        /// </exception>
        /// <exception cref="GeneralException">
        /// Thrown when the call fails for an unspecified reason.
        /// </exception>
        /// <seealso cref="ProblemReporterSettingsDescriptor"/>
        public ReporterSettingsDescriptor(ProblemReporterSettingsDescriptor problemReporterSettingsDescriptor, string productName, string version)
        {
            // Validation failures are logged and rethrown unchanged if they are already a library
            // exception; anything else is wrapped in GeneralException.
            try
            {
                SetProblemReporterSettings(problemReporterSettingsDescriptor);
                SetProductName(productName);
                SetVersion(version);
            }
            catch(Exception ex)
            {
                mLog.Error(ex);
                // The check keeps one exception type at the API boundary while keeping the
                // original as the inner exception.
                if (!(ex is BaseException))
                {
                    throw new GeneralException(ex.Message, ex);
                }
                throw;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ReporterSettingsDescriptor class.
        /// </summary>
        /// <param name="problemReporterSettingsDescriptor">
        /// The ProblemReporterSettings of the ReporterSettingsDescriptor.
        /// </param>
        /// <param name="diagnosticsReporterSettingsDescriptor">
        /// The DiagnosticsReporterSettings of the ReporterSettingsDescriptor.
        /// </param>
        /// <param name="productName">The ProductName of the ReporterSettingsDescriptor.</param>
        /// <param name="version">The Version of the ReporterSettingsDescriptor.</param>
        /// <exception cref="InvalidParameterException">
        /// Thrown when any of the configuration settings are <c>null</c>. 
        /// </exception>
        /// <exception cref="GeneralException">
        /// Thrown when the call fails for an unspecified reason.
        /// </exception>
        /// <seealso cref="ProblemReporterSettingsDescriptor"/>
        /// <seealso cref="DiagnosticsReporterSettingsDescriptor"/>
        public ReporterSettingsDescriptor(ProblemReporterSettingsDescriptor problemReporterSettingsDescriptor, DiagnosticsReporterSettingsDescriptor diagnosticsReporterSettingsDescriptor, string productName, string version)
        {
            try
            {
                SetProblemReporterSettings(problemReporterSettingsDescriptor);
                // Diagnostics settings may be null, because its setter does no null check, unlike
                // the other three values.
                SetDiagnosticsReporterSettingsDescriptor(diagnosticsReporterSettingsDescriptor);
                SetProductName(productName);
                SetVersion(version);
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

        #region ProblemReporterSettings

        /// <summary>
        /// Gets the problem reporter settings of this object.
        /// </summary>
        /// <value>A <see cref="ProblemReporterSettingsDescriptor"/> that contains the problem reporter settings.</value>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        public ProblemReporterSettingsDescriptor ProblemReporterSettings
        {
            get { mLog.Method(MethodBase.GetCurrentMethod()); return mProblemReporterSettings;}
            private set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    SetProblemReporterSettings(value);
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
        /// Sets the problem reporter settings of this object.
        /// </summary>
        /// <param name="value">A <see cref="ProblemReporterSettingsDescriptor"/> that contains the problem reporter settings.</param>
        /// <exception cref="InvalidParameterException">
        ///     Thrown when the input parameter is null.
        /// </exception>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        internal void SetProblemReporterSettings(ProblemReporterSettingsDescriptor value)
        {
            // Null is rejected here, so only InitializeFromXml, which skips this setter when the
            // node is absent, can leave the field null.
            ParamValidator.CheckIsNotNull(value, "ProblemReporterSettingsDescriptor");
            mProblemReporterSettings = value;
        }

        #endregion

        #region DiagnosticsReporterSettings

        /// <summary>
        /// Gets the diagnostics reporter settings of this object.
        /// </summary>
        /// <value>A <see cref="DiagnosticsReporterSettingsDescriptor"/> that contains the diagnostics reporter settings.</value>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        public DiagnosticsReporterSettingsDescriptor DiagnosticsReporterSettings
        {
            get { mLog.Method(MethodBase.GetCurrentMethod()); return mDiagnosticsReporterSettings;}
            private set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    SetDiagnosticsReporterSettingsDescriptor(value);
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
        /// Sets the diagnostics reporter settings of this object.
        /// </summary>
        /// <param name="value">A <see cref="DiagnosticsReporterSettingsDescriptor"/> that contains the diagnostics reporter settings.</param>
        /// <exception cref="InvalidParameterException">
        ///     Thrown when the input parameter is null.
        /// </exception>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        internal void SetDiagnosticsReporterSettingsDescriptor(DiagnosticsReporterSettingsDescriptor value)
        {
            // Null is allowed and stored as is, meaning no diagnostics reporter is configured.
            mDiagnosticsReporterSettings = value;
        }

        #endregion

        #region ProductName

        /// <summary>
        /// Gets the product name of this object.
        /// </summary>
        /// <value>A String that contains the product name.</value>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        public string ProductName
        {
            get { mLog.Method(MethodBase.GetCurrentMethod()); return mProductName;}
            set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    SetProductName(value);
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
        ///     Thrown when the input parameter is null.
        /// </exception>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        internal void SetProductName(string value)
        {
            // Empty strings are rejected as well as null.
            ParamValidator.CheckIsNotNullOrEmptyString(value, "ProductName");
            mProductName = value;
        }

        #endregion

        #region Version

        /// <summary>
        /// Gets the version of the reporter.
        /// </summary>
        /// <value>A String that contains the version string.</value>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        public string Version
        {
            get { mLog.Method(MethodBase.GetCurrentMethod()); return mVersion;}
            set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    SetVersion(value);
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
        /// Sets the version of the reporter.
        /// </summary>
        /// <value>A String that contains the version string.</value>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        internal void SetVersion(string value)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(value, "Version");
            mVersion = value;
        }

        #endregion

        #region XML Methods

        /// <summary>
        /// Initializes a new instance of the ReporterSettingsDescriptor class based on XML.
        /// </summary>
        /// <param name="root">XML that describes the ReporterSettingsDescriptor information.</param>
        internal static ReporterSettingsDescriptor InitializeFromXml(XmlNode root)
        {
            ReporterSettingsDescriptor reporterSettings = new ReporterSettingsDescriptor();
            // Child nodes are applied in document order; if an element repeats, the last one wins.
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
                    case "ProductName" :
                    {
                        // Goes through the validating property setter, so an empty ProductName
                        // element throws instead of being stored.
                        reporterSettings.ProductName = node.InnerText;
                        break;
                    }
                    case "Version":
                    {
                        reporterSettings.Version = node.InnerText;
                        break;
                    }
                    case "DiagnosticsReporterSettings":
                    {
                        reporterSettings.DiagnosticsReporterSettings = DiagnosticsReporterSettingsDescriptor.InitializeFromXml(node);
                        break;
                    }
                    case "ProblemReporterSettings":
                    {
                        reporterSettings.ProblemReporterSettings = ProblemReporterSettingsDescriptor.InitializeFromXml(node);
                        break;
                    }
                    default:
                    {
                        // Unknown elements are logged and skipped, so newer XML with extra
                        // elements still loads.
                        mLog.Error(string.Format(CultureInfo.InvariantCulture, "Invalid node: '{0}', value: '{1}'.", node.Name, node.InnerText));
                        break;
                    }
                }
            }

            // Elements that never appeared leave their fields null, even though the public
            // constructors forbid that.
            return reporterSettings;
        }

        #endregion

        #region ICloneable Implementation

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>A new <see cref="ReporterSettingsDescriptor"/> that is a copy of this object.</returns>
        /// <seealso cref="ReporterSettingsDescriptor"/>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object Clone()
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                // The same settings objects are shared rather than deep-copied.
                ReporterSettingsDescriptor copy = new ReporterSettingsDescriptor(mProblemReporterSettings, mDiagnosticsReporterSettings, mProductName, mVersion);
                return copy;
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

        #region Data Members

        private ProblemReporterSettingsDescriptor mProblemReporterSettings;
        private DiagnosticsReporterSettingsDescriptor mDiagnosticsReporterSettings;
        private string mProductName;
        private string mVersion;

        #endregion
    }
}
