/*
 * Reads and writes one application's server-logging mode and metrics flags as columns of its
 * `Application` row, found by application ID. Two private helpers build each statement, putting
 * the column name into the SQL text and passing the ID as a parameter. Every typed getter and
 * setter goes through them. `GetLastServerCheck` instead joins `DeliveryTarget`, whose
 * `LastServerCheck` the catalog sync updates, and accepts only targets that are not unregistered.
 */
using System;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess
{
   /// <summary>
   /// The application's server-logging mode, its metrics-sending flags and the time of its last
   /// check with the server.
   /// </summary>
   internal partial class DeliveryTargetDataAccessor
   {
      /// <summary>
      /// Only the application ID is passed as a parameter. The column name becomes part of the SQL,
      /// and every caller passes a fixed column literal.
      /// </summary>
      private object GetApplicationValue(String applicationId, String column)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         return mPersistenceHelper.ExecuteNonTransactedScalar(
            "SELECT " + column + " FROM Application WHERE ApplicationId = @p0;", applicationId);
      }

      /// <summary>
      /// An unknown ID matches no row, so the UPDATE changes nothing.
      /// </summary>
      private void SetApplicationValue(String applicationId, String column, object value)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         mPersistenceHelper.ExecuteNonQuery(
            "UPDATE Application SET " + column + " = @p0 WHERE ApplicationId = @p1;", value, applicationId);
      }

      internal ServerLoggingMode GetServerLoggingMode(String applicationId)
      {
         // Mirrors the setter, which writes the enum name. Parsing ignores case.
         return (ServerLoggingMode)Enum.Parse(typeof(ServerLoggingMode), (String)GetApplicationValue(applicationId, "ServerLoggingMode"), true);
      }

      internal void SetServerLoggingMode(String applicationId, ServerLoggingMode mode)
      {
         SetApplicationValue(applicationId, "ServerLoggingMode", mode.ToString());
      }

      internal Boolean? GetIsMetricsSender(String applicationId)
      {
         // The column is nullable, and null is kept as its own state.
         // `RegistrationManager.Register` treats that state as "not yet drawn".
         return (Boolean?)GetApplicationValue(applicationId, "IsMetricsSender");
      }

      internal void SetIsMetricsSender(String applicationId, Boolean? isMetricsSender)
      {
         // Passing null writes SQL NULL, which puts the application back to undecided.
         SetApplicationValue(applicationId, "IsMetricsSender", isMetricsSender);
      }

      internal Boolean GetIsSendingEnabled(String applicationId)
      {
         // An unboxing cast, so the stored value must be a non-null boolean.
         return (Boolean)GetApplicationValue(applicationId, "IsSendingEnabled");
      }

      internal void SetIsSendingEnabled(String applicationId, Boolean enabled)
      {
         SetApplicationValue(applicationId, "IsSendingEnabled", enabled);
      }

      internal Boolean GetSendAllFailures(String applicationId)
      {
         return (Boolean)GetApplicationValue(applicationId, "SendAllFailures");
      }

      internal void SetSendAllFailures(String applicationId, Boolean sendAllFailures)
      {
         SetApplicationValue(applicationId, "SendAllFailures", sendAllFailures);
      }

      internal Int32 GetSamplePercent(String applicationId)
      {
         // Read as a percentage chance. With 25, `Register` picks `Next(100)` values 0 to 24,
         // which is 25 of the 100 possible values.
         return (Int32)GetApplicationValue(applicationId, "SamplePercent");
      }

      internal void SetSamplePercent(String applicationId, Int32 samplePercent)
      {
         SetApplicationValue(applicationId, "SamplePercent", samplePercent);
      }

      /// <summary>The last check with the server for the application itself, in local time.</summary>
      internal DateTime? GetLastServerCheck(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         // Unlike the value getters, this joins on `Unregistered = 0`. An application that is
         // unregistered or unknown yields no row and throws.
         var rows = mPersistenceHelper.ExecuteNonTransactedReader(
            "SELECT dt.LastServerCheck FROM DeliveryTarget AS dt, Application AS a " +
            " WHERE dt.Id = a.DeliveryTargetId AND dt.Unregistered = 0 AND a.ApplicationId = @p0;", applicationId);
         if (rows.Count == 0)
         {
            throw new ApplicationNotRegisteredException(applicationId);
         }
         // A null column means no check has been recorded. `ToLocalTime` on a value whose kind is
         // not set treats it as UTC, so a stored 12:00 reads 14:00 at UTC+2.
         return rows[0][0] == null ? (DateTime?)null : ((DateTime)rows[0][0]).ToLocalTime();
      }
   }
}
