using System;
using System.ComponentModel;
using System.Reflection;

using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Content;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Notifications
{
    /// <summary>
    /// Represents an update package that can be notified. These packages contain a message to show 
    /// to users in an application as well as a set of actions that can be acted upon to fix a 
    /// potential problem related to an update.
    /// </summary>
    public class NotificationPackage : DeliveryPackage, INotification
    {
        #region Fields

        private string mSubject;

        private NotificationSensitivity mSensitivity;

        /// <summary>
        /// Defaults used when no setter is called: per-machine recipient and normal importance. To,
        /// From and Body start empty, while Subject starts null until SetSubject is called.
        /// </summary>
        private NotificationRecipientType mRecipientType = NotificationRecipientType.PerMachine;

        private string mTo = "";

        private string mFrom = "";

        private string mBody = "";

        private NotificationImportance mImportance = NotificationImportance.Normal;

        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Construction

        /// <summary>
        /// Constructs an instance of the NotificationPackage class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NotificationPackage() 
        {}
        #endregion

        #region Properties

        /// <summary>
        /// The type of recipient that this notification targets.
        /// </summary>
        public NotificationRecipientType RecipientType 
        {
            get { return this.mRecipientType; }
            set { this.mRecipientType = value; }
        }
        
        /// <summary>
        /// The recipient of this notification.
        /// </summary>
        /// <remarks>
        /// Gets a string that contains the recipent whose value is to be retrieved.
        /// </remarks>
        public string To
        {
            get { return this.mTo; }
        }

        /// <summary>
        /// Set the "To" value.
        /// </summary>
        internal void SetTo(string value)
        {
            // To, From and Subject may be set to empty but never to null. Body must be non-empty.
            ParamValidator.CheckIsNotNull(value, "To");
            this.mTo = value;
        }
        
        /// <summary>
        /// The sender of this notification.
        /// </summary>
        /// <remarks>
        /// Gets a string that contains the sender whose value is to be retrieved.
        /// </remarks>
        public string From
        {
            get { return this.mFrom; }
        }

        /// <summary>
        /// Set the "From" value.
        /// </summary>
        internal void SetFrom(string value)
        {
            ParamValidator.CheckIsNotNull(value, "From");
            this.mFrom = value;
        }
        
        /// <summary>
        /// The subject of this notification.
        /// </summary>
        /// <remarks>
        /// Gets a string that contains the subject whose value is to be retrieved.
        /// </remarks>
        public string Subject
        {
            get { return this.mSubject; }
        }

        /// <summary>
        /// Set the "Subject" value.
        /// </summary>
        internal void SetSubject(string value)
        {
            ParamValidator.CheckIsNotNull(value, "Subject");
            this.mSubject = value;
        }
        
        /// <summary>
        /// The body of this notification.
        /// </summary>
        /// <remarks>
        /// Gets a string that contains the body whose value is to be retrieved.
        /// </remarks>
        public string Body
        {
            get { return this.mBody; }
        }

        /// <summary>
        /// Set the "Body" value.
        /// </summary>
        internal void SetBody(string value)
        {
            // Stricter than the other setters: an empty body is rejected.
            ParamValidator.CheckIsNotNullOrEmptyString(value, "Body");
            this.mBody = value;
        }
        
        /// <summary>
        /// The importance of this notification.
        /// </summary>
        public NotificationImportance Importance 
        {
            get { return this.mImportance; }
            set { this.mImportance = value; }
        }
        
        /// <summary>
        /// The sensitivity of this notification.
        /// </summary>
        public NotificationSensitivity Sensitivity
        {
            get { return this.mSensitivity; }
            set { this.mSensitivity = value; }
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Marks this notification as read.
        /// </summary>
        public void MarkAsRead()
        {
            // All public members wrap errors the same way. Library BaseExceptions are rethrown as
            // they are, and any other exception is logged and wrapped in GeneralException, so
            // callers only see the library's exception types.
            try
            {
                this.DataAccessor.MarkAsRead(this);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);

                if (ex is BaseException == false)
                {
                    throw new GeneralException(ex.Message, ex);
                }
                else
                {
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Determines whether the caller has previously marked this notification as read.
        /// </summary>
        public bool IsRead
        {
            get 
            {
                try
                {
                    // Read state comes from the data accessor on each call. It is not cached in
                    // this object, so it reflects changes made through other instances.
                    return this.DataAccessor.IsNotificationRead(this);
                }
                catch(Exception ex)
                {
                    mLog.Error(ex);

                    if(ex is BaseException == false)
                    {
                        throw new GeneralException(ex.Message, ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }
        
        /// <summary>
        /// Marks this notification as unread.
        /// </summary>
        public void MarkAsUnread()
        {
            try
            {
                this.DataAccessor.MarkAsUnread(this);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);

                if (ex is BaseException == false)
                {
                    throw new GeneralException(ex.Message, ex);
                }
                else
                {
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Deleting a notification is not supported; this method always fails.
        /// </summary>
        public void Delete()
        {
            try
            {
                // Always throws. The NotImplementedException is wrapped, so callers receive a
                // GeneralException.
                throw new NotImplementedException();
            }
            catch (Exception ex)
            {
                mLog.Error(ex);

                if (ex is BaseException == false)
                {
                    throw new GeneralException(ex.Message, ex);
                }
                else
                {
                    throw;
                }
            }
        }
        #endregion
    }
}
