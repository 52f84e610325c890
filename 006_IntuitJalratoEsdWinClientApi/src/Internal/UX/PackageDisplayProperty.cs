/*
 * Describes how one update package is shown in the UI: its component id, title, summary, icon and
 * whether the release notes link is visible. The icon is kept as a byte array rather than an Icon
 * object. It is encoded with Icon.Save when set and decoded through the Icon TypeConverter
 * whenever it is read, so instances stay binary-serializable and every read returns a fresh Icon.
 * Clone and the icon helpers share the log-and-wrap error handling used across the API.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.UX
{
    [Serializable]
    public class PackageDisplayProperty : ICloneable
    {
        private string mComponentId;
        private string mTitle;
        private string mSummary;
        private byte[] mIconBytes;
        /// <summary>
        /// Only the private serialization constructor relies on this default, because every public
        /// constructor assigns the field explicitly.
        /// </summary>
        private bool mReleaseNotesLinkVisible = true;

        private static readonly ApiLogger mLog = ApiLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Needed for serialization
        /// </summary>
        private PackageDisplayProperty() { }

        public PackageDisplayProperty(string componentId, string title, string summary, bool releaseNotesLinkVisible)
            : this(componentId, title, summary, releaseNotesLinkVisible, null)
        {
        }

        /// <summary>
        /// In the icon-only form, title and summary stay null because constructors skip the
        /// non-empty check that the Title setter applies; the release notes link stays visible.
        /// </summary>
        public PackageDisplayProperty(string componentId, Icon icon)
            : this(componentId, null, null, true, icon)
        {
        }

        public PackageDisplayProperty(string componentId, string title, string summary, bool releaseNotesLinkVisible, Icon icon)
        {
            mComponentId = componentId;
            mTitle = title;
            mSummary = summary;
            mReleaseNotesLinkVisible = releaseNotesLinkVisible;
            mIconBytes = GetBytesFromIcon(icon);
        }

        /// <summary>
        /// A null icon returns null, so assigning null to Icon stores no bytes. Otherwise the icon
        /// is written in .ico format to a memory stream and the buffer is copied out.
        /// </summary>
        private byte[] GetBytesFromIcon(Icon icon)
        {
            try
            {
                if (icon == null) return null;

                byte[] iconBytes;

                using (MemoryStream ms = new MemoryStream())
                {
                    icon.Save(ms);

                    iconBytes = ms.ToArray();
                }

                return iconBytes;
            }
            catch (Exception e)
            {
                mLog.Error(e);
                if (!(e is BaseException))
                    throw new GeneralException(e.Message, e);
                throw;
            }
        }

        private Icon GetIconFromBytes(byte[] iconBytes)
        {
            try 
            {
                // A null buffer maps back to a null Icon, mirroring GetBytesFromIcon.
                if (iconBytes == null) return null;

                // The Icon converter accepts a byte array, so each call builds a new Icon; changes
                // made to it never reach the stored bytes.
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(Icon));
                return (Icon) converter.ConvertFrom(iconBytes);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                if (!(ex is BaseException))
                    throw new GeneralException(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the component id of the update package.
        /// </summary>
        public string ComponentId
        {
            get { return mComponentId; }
        }


        /// <summary>
        /// Gets or sets the title of the update package. 
        /// </summary>
        public string Title
        {
            get { return mTitle; }
            set
            {
                try
                {
                    SetTitle(value);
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
        /// Unlike Summary, Title is checked through ParamValidator, but only on the setter path, so
        /// a null title from a constructor is still possible.
        /// </summary>
        internal void SetTitle(string value)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(value, "Title");

            mTitle = value;
        }

        /// <summary>
        /// Gets or sets the summary of the update package. 
        /// </summary>
        public string Summary
        {
            get { return mSummary; }
            set { mSummary = value; }
        }

        /// <summary>
        /// Gets or sets whether the link to display the release notes in the browser is visible.
        /// </summary>
        public bool ReleaseNotesLinkVisible
        {
            get { return mReleaseNotesLinkVisible; }
            set { mReleaseNotesLinkVisible = value; }
        }

        /// <summary>
        /// Gets or sets the Icon for the update package.
        /// </summary>
        public Icon Icon
        {
            // Each read decodes the bytes into a separate Icon object; to change the stored icon,
            // assign a new one.
            get { return GetIconFromBytes(mIconBytes); }
            set { mIconBytes = GetBytesFromIcon(value); }
        }

        public PackageDisplayProperty Clone()
        {
            try
            {
                // The icon is decoded here and re-encoded by the constructor, so the clone owns
                // its own byte array rather than sharing mIconBytes.
                Icon iconClone = GetIconFromBytes(mIconBytes);
                PackageDisplayProperty clone = new PackageDisplayProperty(
                    mComponentId, mTitle, mSummary, mReleaseNotesLinkVisible, iconClone);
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
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
