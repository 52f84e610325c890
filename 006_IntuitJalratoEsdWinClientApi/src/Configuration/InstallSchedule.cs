/*
 * Holds a fixed install time of day and a set of weekdays, and decides whether a given moment
 * falls inside that schedule. IsTimeWithinInstallSchedule first checks the weekday against the day
 * flags. It then tests a window of four minutes either side of the scheduled time on the same
 * date.
 */
using System;
using System.Reflection;
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Configuration
{
    public class InstallSchedule
    {
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private DateTime mTimeOfDay;
        private DaysOfWeek mDaysOfWeek;

        public InstallSchedule(DateTime timeOfDay, DaysOfWeek daysOfWeek)
        {
            this.mTimeOfDay = timeOfDay;
            this.mDaysOfWeek = daysOfWeek;
        }

        public DateTime TimeOfDay { get { return this.mTimeOfDay; } }

        public DaysOfWeek DaysOfWeek { get { return this.mDaysOfWeek; } }

        public override string ToString()
        {
            try
            {
                return mTimeOfDay.ToShortTimeString() + " on " + mDaysOfWeek.ToString();
            }
            catch (Exception e)
            {
                mLog.Error(e);
                // A failure is logged first. Any exception that is not already a BaseException is
                // wrapped in GeneralException, and a BaseException is rethrown with throw so its
                // stack trace is kept.
                if (!(e is BaseException))
                    throw new Exceptions.GeneralException(e.Message, e);
                else
                    throw;
            }
        }

        internal bool IsTimeWithinInstallSchedule(DateTime dateTime)
        {
            // The weekday name is parsed case-insensitively into the DaysOfWeek flags, and the AND
            // test passes only if all of that day's bits are set in the schedule.
            DaysOfWeek day = (DaysOfWeek)Enum.Parse(typeof(DaysOfWeek),
                dateTime.DayOfWeek.ToString(), true);
            if ((day & mDaysOfWeek) != day)
                return false;

            DateTime installTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day,
                mTimeOfDay.Hour, mTimeOfDay.Minute, mTimeOfDay.Second);
            // The window is inclusive at both ends: for a 02:00 schedule, 01:56 through 02:04
            // returns true and 02:05 returns false. The window is built on dateTime's own date, so
            // it does not reach back across midnight.
            DateTime min = installTime.Subtract(
                new TimeSpan(0, 4, 0));
            DateTime max = installTime.AddMinutes(4);
            if (dateTime < min)
                return false;
            if (dateTime > max)
                return false;
            else
                return true;
        }
    }
}
