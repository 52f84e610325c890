using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using System.Xml;

namespace Intuit.Jalrato.Esd.WinClient.Api
{
   /// <summary>
   /// Describes a descriptor that controls the settings of a ProblemReporter.
   /// </summary>
   [Serializable]
   public class ProblemReporterSettingsDescriptor : ICloneable
   {
      private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

      string mDestination;
      string mAlternateDestination;

      #region Constructors

      /// <summary>
      /// Kept for InitializeFromXml, which fills the fields one by one afterwards.
      /// </summary>
      private ProblemReporterSettingsDescriptor()
      {
      }

      /// <summary>
      /// Creates an instance of the <see cref="ProblemReporterSettingsDescriptor"/> class using the required <see cref="Destination"/> parameter.
      /// </summary>
      /// <param name="destination">The URL of the destination of problem reports.  It must not be null or empty.</param>
      public ProblemReporterSettingsDescriptor(string destination)
      {
         try
         {
            // The logger records the call and its arguments on entry.
            mLog.Method(MethodInfo.GetCurrentMethod(), destination);

            SetDestination(destination);
         }
         catch(Exception e)
         {
            mLog.Error(e);
            // Failures that are not BaseException get wrapped in GeneralException, so callers deal
            // with a single exception family. BaseException is thrown again with its stack kept.
            if(!(e is BaseException))
            {
               throw new GeneralException(e.Message, e);
            }
            throw;
         }
      }

      /// <summary>
      /// Creates an instance of the <see cref="ProblemReporterSettingsDescriptor"/> class using the required <see cref="Destination"/> parameter and an optional <see cref="AlternateDestination"/> parameter.
      /// </summary>
      /// <param name="destination">The URL of the destination of problem reports.  It must not be null or empty.</param>
      /// <param name="alternateDestination">The URL of an alternate destination of problem reports.  This destination is only used if there is a problem sending reports to the primary <see cref="Destination"/>.  It must not be an empty string.</param>
      public ProblemReporterSettingsDescriptor(string destination, string alternateDestination)
      {
         try
         {
            mLog.Method(MethodInfo.GetCurrentMethod(), destination, alternateDestination);

            SetDestination(destination);
            // Set after the destination, so an invalid primary destination fails first.
            SetAlternateDestination(alternateDestination);
         }
         catch(Exception e)
         {
            mLog.Error(e);
            if(!(e is BaseException))
            {
               throw new GeneralException(e.Message, e);
            }
            throw;
         }
      }
      #endregion Constructors

      #region Properties

      /// <summary>
      /// Gets or sets the Destination URL to which currently defined problem reports will be transmitted.
      /// It must not be null or empty.
      /// </summary>
      public string Destination
      {
         get
         {
            mLog.Method(MethodInfo.GetCurrentMethod());

            return mDestination;
         }
         set
         {
            try
            {
               mLog.Method(MethodInfo.GetCurrentMethod(), value);

               SetDestination(value);
            }
            catch(Exception e)
            {
               mLog.Error(e);
               if(!(e is BaseException))
               {
                  throw new GeneralException(e.Message, e);
               }
               throw;
            }
         }
      }

      /// <summary>
      /// Internal setter that neither logs nor wraps, for callers that already run inside a try
      /// block.
      /// </summary>
      internal void SetDestination(string value)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(value, "Destination");
         mDestination = value;
      }

      /// <summary>
      /// Gets or sets the URL of the alternate destination.  This destination is only used if there is a problem sending reports to
      /// the primary <see cref="Destination"/>.  It must not be an empty string.
      /// </summary>
      public string AlternateDestination
      {
         get
         {
            mLog.Method(MethodInfo.GetCurrentMethod());

            return mAlternateDestination;
         }
         set
         {
            try
            {
               mLog.Method(MethodInfo.GetCurrentMethod(), value);

               SetAlternateDestination(value);
            }
            catch(Exception e)
            {
               mLog.Error(e);
               if(!(e is BaseException))
               {
                  throw new GeneralException(e.Message, e);
               }
               throw;
            }
         }
      }

      internal void SetAlternateDestination(string value)
      {
         // Null is allowed and means there is no alternate. Only the empty string is rejected.
         if(value == "")
         {
            throw new ArgumentOutOfRangeException("value", "AlternateDestination can not be an empty string.");
         }
         mAlternateDestination = value;
      }
      #endregion Properties

      /// <summary>
      /// Node order sets the assignment order, and a repeated node overwrites the earlier value. If
      /// the Destination node is missing, Destination is left null even though the public contract
      /// forbids that.
      /// </summary>
      internal static ProblemReporterSettingsDescriptor InitializeFromXml(XmlNode root)
      {
         ProblemReporterSettingsDescriptor retVal = new ProblemReporterSettingsDescriptor();
         foreach(XmlNode node in root.ChildNodes)
         {
            if(node.NodeType == XmlNodeType.Comment)
            {
               mLog.Debug(String.Format(CultureInfo.InvariantCulture, "Ignoring comment: '{0}'", node.InnerText));
               continue;
            }
            switch(node.Name)
            {
               case "Destination":
                  // Goes through the property, so an empty value throws a wrapped exception out of
                  // the load.
                  retVal.Destination = node.InnerText;
                  break;
               case "AlternateDestination":
                  retVal.AlternateDestination = node.InnerText;
                  break;
               default:
                  // Unknown nodes get logged and skipped instead of stopping the load.
                  mLog.Error(String.Format(CultureInfo.InvariantCulture, "Invalid node: '{0}', value: '{1}'.", node.Name, node.InnerText));
                  break;
            }
         }
         return retVal;
      }

      /// <summary>
      /// Returns a memberwise copy of this <see cref="ProblemReporterSettingsDescriptor"/> object.
      /// </summary>
      /// <returns>A copy of this <see cref="ProblemReporterSettingsDescriptor"/> object.</returns>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public object Clone()
      {
         try
         {
            mLog.Method(MethodInfo.GetCurrentMethod());

            // Goes through the validating constructor, so a descriptor whose Destination was never
            // set cannot be cloned.
            return new ProblemReporterSettingsDescriptor(mDestination, mAlternateDestination);
         }
         catch(Exception e)
         {
            mLog.Error(e);
            if(!(e is BaseException))
            {
               throw new GeneralException(e.Message, e);
            }
            throw;
         }
      }
   }
}
