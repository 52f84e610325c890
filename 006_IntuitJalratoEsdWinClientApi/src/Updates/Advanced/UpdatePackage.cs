/*
 * Serves as the abstract base for update packages. It keeps the update metadata as UpdateInfoData
 * and exposes its type, importance and selection type as enums parsed by name with case ignored.
 * Each public member logs entry and any error, wraps exceptions that are not BaseException in a
 * GeneralException, and rethrows BaseException unchanged. Hide passes the package to
 * DataAccessor.HideUpdate.
 */
using System;
using System.Reflection;
using System.ComponentModel;

using Intuit.Jalrato.Esd.WinClient.Api.Internal.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    public abstract class UpdatePackage : Installer, IUpdateInfo, IInstallerInfo
    {
        /// <summary>
        /// Code that assigns this field directly skips the checks in the UpdateInfo setter.
        /// </summary>
        internal UpdateInfoData mUpdateInfo;

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        protected UpdatePackage()
        {}

        internal UpdateInfoData UpdateInfo
        {
            get { return mUpdateInfo; }
            set
            {
                // Rejects a null record, and also a record whose three parsed strings are null or
                // empty, so such data fails on assignment. Text that names no enum member still
                // passes here and fails only when read.
                ParamValidator.CheckIsNotNull(value, "UpdateInfo");
                ParamValidator.CheckIsNotNullOrEmptyString(value.Importance, "Importance");
                ParamValidator.CheckIsNotNullOrEmptyString(value.Type, "Type");
                ParamValidator.CheckIsNotNullOrEmptyString(value.OptionalUpdateSelectionType, "OptionalUpdateSelectionType");
                mUpdateInfo = value;
            }
        }

        public UpdateType UpdateType
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    // A Type string naming no UpdateType member makes Enum.Parse throw
                    // ArgumentException. Callers see it as a GeneralException with the same
                    // message and the original as its inner exception.
                    return (UpdateType)Enum.Parse(typeof(UpdateType), mUpdateInfo.Type, true);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (!(e is BaseException))
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    // The bare throw keeps the original stack trace of an API exception.
                    throw;
                }
            }
        }

        public UpdateImportance Importance
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    return (UpdateImportance)Enum.Parse(typeof(UpdateImportance), mUpdateInfo.Importance, true);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (!(e is BaseException))
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    throw;
                }
            }
        }

        public OptionalUpdateSelectionType OptionalUpdateSelectionType
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    return (OptionalUpdateSelectionType)Enum.Parse(typeof(OptionalUpdateSelectionType), mUpdateInfo.OptionalUpdateSelectionType, true);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (!(e is BaseException))
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    throw;
                }
            }
        }

        public void Hide()
        {
            try
            {
                mLog.Method(MethodInfo.GetCurrentMethod());
                DataAccessor.HideUpdate(this);
            }
            catch (Exception e)
            {
                mLog.Error(e);
                if (!(e is BaseException))
                {
                    throw new GeneralException(e.Message, e);
                }
                throw;
            }
        }

        /// <summary>
        /// Private, so subclasses such as MicrosoftPatchSetUpdatePackage declare their own logger.
        /// DeclaringType resolves to UpdatePackage here.
        /// </summary>
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
	}
}
