/*
 * Holds the primary and optional alternate destination strings for diagnostics reporting, and
 * checks each value as it is set. Public constructors and setters log the call and hand the value
 * to internal Set methods, which do the checking. Any failure that is not a BaseException becomes
 * a GeneralException, and BaseException types are rethrown unchanged. InitializeFromXml builds an
 * instance from a configuration node's child elements through those same setters, and Clone copies
 * both values into a new instance through the two-argument constructor.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using System.Globalization;

namespace Intuit.Jalrato.Esd.WinClient.Api
{
    [Serializable]
    public class DiagnosticsReporterSettingsDescriptor: ICloneable
    {
        private string mDestination;
        private string mAlternateDestination;

        /// <summary>
        /// One logger is shared by all instances; it is obtained for the declaring type found
        /// through reflection, so no type name is hard-coded.
        /// </summary>
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// This constructor does no validation, so InitializeFromXml can start from an empty
        /// instance; if the XML has no Destination element, Destination stays null.
        /// </summary>
        private DiagnosticsReporterSettingsDescriptor() { }

        public DiagnosticsReporterSettingsDescriptor(string destination)
        {
            SetDestination(destination);
        }

        public DiagnosticsReporterSettingsDescriptor(string destination, string alternateDestination)
        {
            try
            {
                mLog.Method(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { destination, alternateDestination });
                SetDestination(destination);
                SetAlternateDestination(alternateDestination);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                // Exceptions already derived from BaseException are rethrown with their stack
                // intact. Any other type, such as the ArgumentOutOfRangeException from
                // SetAlternateDestination, is wrapped in a GeneralException that keeps the
                // original message and inner exception.
                if (!(ex is BaseException))
                    throw new GeneralException(ex.Message, ex);
                throw;
            }
        }

        public string Destination
        { 
            get
            {
                mLog.Method(System.Reflection.MethodBase.GetCurrentMethod(), new object[0]);

                return mDestination;
            }

            set
            {
                try
                {
                    mLog.Method(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { value });
                    SetDestination(value);
                }
                catch (Exception ex)
                {
                    mLog.Error(ex);
                    if (!(ex is BaseException))
                        throw new GeneralException(ex.Message, ex);
                    throw;
                }
            }
        }
        /// <summary>
        /// The field is assigned only after ParamValidator.CheckIsNotNullOrEmptyString returns, so
        /// this method is the single place that holds the Destination rule for constructors, the
        /// setter and XML loading.
        /// </summary>
        internal void SetDestination(string value)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(value, "Destination");

            mDestination = value;
        }

        public string AlternateDestination
        {
            get
            {
                mLog.Method(System.Reflection.MethodBase.GetCurrentMethod(), new object[0]);

                return mAlternateDestination;
            }

            set
            {
                try
                {
                    mLog.Method(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { value });
                    SetAlternateDestination(value);
                }
                catch (Exception ex)
                {
                    mLog.Error(ex);
                    if (!(ex is BaseException))
                        throw new GeneralException(ex.Message, ex);
                    throw;
                }
            }
        }
        /// <summary>
        /// Null is accepted and simply stores no alternate destination; only the exact value "" is
        /// refused, so a whitespace-only string passes.
        /// </summary>
        internal void SetAlternateDestination(string value)
        {
            if (value == "")
                throw new ArgumentOutOfRangeException("value", "AlternateDestination can not be an empty string.");

            mAlternateDestination = value;
        }

        internal static DiagnosticsReporterSettingsDescriptor InitializeFromXml(XmlNode root)
        {
            DiagnosticsReporterSettingsDescriptor desc = new DiagnosticsReporterSettingsDescriptor();

            // Elements are applied in document order, so a repeated Destination or
            // AlternateDestination element overwrites the earlier value. An invalid value aborts
            // the whole load with the wrapped exception from the setter.
            foreach (XmlNode node in root.ChildNodes)
            {
                // Don't error comments that are added to the XML config file...
                if (node.NodeType == XmlNodeType.Comment)
                {
                    mLog.Debug(string.Format(CultureInfo.InvariantCulture, "Ignoring comment: '{0}'", node.InnerText));
                }

                else
                {
                    switch (node.Name)
                    {
                        case "Destination":
                            desc.Destination = node.InnerText;
                            break;

                        case "AlternateDestination":
                            desc.AlternateDestination = node.InnerText;
                            break;

                        default:
                            // Unknown elements are logged and skipped, so one stray element does
                            // not stop the rest of the configuration from loading.
                            mLog.Error(string.Format(CultureInfo.InvariantCulture, "Invalid node: '{0}', value: '{1}'.", node.Name, node.InnerText));
                            break;
                    }
                }
            }

            return desc;
        }

        /// <summary>
        /// ICloneable implementation
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object Clone()
        {
            try
            {
                mLog.Method(System.Reflection.MethodBase.GetCurrentMethod(), new object[0]);

                // Strings are immutable, so copying the field references gives an independent
                // copy, and the constructor re-runs both checks.
                DiagnosticsReporterSettingsDescriptor clone = new DiagnosticsReporterSettingsDescriptor(
                                        this.mDestination, this.mAlternateDestination);
                return clone;
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                if (!(ex is BaseException))
                    throw new GeneralException(ex.Message, ex);
                throw;
            }
        }
    }
}
