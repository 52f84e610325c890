// Stand-in for the outside client business-logic library (…Esd.Client.BusinessLogic.Specific.*):
// content download (file groups, download jobs), the metrics message sender, and the proxy of the
// update service's shared-downloads cache.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Events = Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics.Events;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
    /// A folder and the files of a package that go into it.
    public class FileGroup
    {
        public FileGroup(string directory, FileContentData content)
        {
            Directory = directory;
            Content = content;
        }

        public string Directory { get; private set; }
        public FileContentData Content { get; private set; }
    }

    public class DownloadContentProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public DownloadContentProgressChangedEventArgs(int progressPercentage, TimeSpan? estimatedTimeRemaining)
            : this(progressPercentage, estimatedTimeRemaining, null)
        {
        }

        public DownloadContentProgressChangedEventArgs(int progressPercentage, TimeSpan? estimatedTimeRemaining, string description)
            : base(progressPercentage, null)
        {
            EstimatedTimeRemaining = estimatedTimeRemaining;
            Description = description;
        }

        public TimeSpan? EstimatedTimeRemaining { get; private set; }
        public string Description { get; private set; }
    }

    [Serializable]
    public class DownloadException : Exception
    {
        public DownloadException(string message) : base(message) { }
        public DownloadException(string message, Exception inner) : base(message, inner) { }
        protected DownloadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// The download's own error code, if it has one.
        public int? ErrorCode { get; set; }
        public long BytesTransferred { get; set; }
        /// The URL of the file that failed.
        public string RemoteName { get; set; }
        /// The local path of the file that failed.
        public string LocalName { get; set; }
    }

    [Serializable]
    public class UnknownDownloadException : DownloadException
    {
        public UnknownDownloadException(string message) : base(message) { }
        protected UnknownDownloadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// Downloads the files of file groups. A background download job is a folder under the
    /// application's store ("Jobs/<job id>") holding the files fetched so far.
    public class FileManager
    {
        private readonly string mApplicationId;
        private readonly List<FileGroup> mFileGroups;
        private readonly string mJobId;

        public FileManager(string applicationId, List<FileGroup> fileGroups)
        {
            mApplicationId = applicationId;
            mFileGroups = fileGroups;
        }

        public FileManager(string applicationId, string jobId)
        {
            mApplicationId = applicationId;
            mJobId = jobId;
        }

        public event EventHandler<DownloadContentProgressChangedEventArgs> DownloadProgressChanged;

        private static string JobDirectory(string storeDirectory, string jobId)
        {
            return Path.Combine(Path.Combine(storeDirectory, "Jobs"), jobId);
        }

        /// True while any file of the groups is missing from its folder.
        public bool IsDownloadNeeded
        {
            get
            {
                foreach (FileGroup group in mFileGroups ?? new List<FileGroup>())
                {
                    foreach (FileReferenceData file in group.Content.FileReferences ?? new FileReferenceData[0])
                    {
                        if (!File.Exists(Path.Combine(group.Directory, file.LocalPath))) return true;
                    }
                }
                return false;
            }
        }

        public string GenerateNewJobId()
        {
            return Guid.NewGuid().ToString();
        }

        /// Drops the job's partly fetched files; the job no longer exists afterwards.
        public void CancelBackgroundDownloadJob(string storeDirectory)
        {
            string dir = JobDirectory(storeDirectory, mJobId);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        public void CancelAsync() { }

        public void DownloadFileGroupsUsingHttpClient(out bool userCanceled)
        {
            throw new NotSupportedException("The update server stand-in is not part of this build.");
        }

        public void DownloadContentInForeground(string storeDirectory, string jobId, bool demoteOnCancel, out bool userCanceled)
        {
            throw new NotSupportedException("The update server stand-in is not part of this build.");
        }

        public void DownloadContentInForeground(string storeDirectory, bool demoteOnCancel, out bool userCanceled)
        {
            throw new NotSupportedException("The update server stand-in is not part of this build.");
        }

        public void DownloadExistingJobInForeground(string storeDirectory, bool demoteOnCancel, out bool userCanceled)
        {
            throw new NotSupportedException("The update server stand-in is not part of this build.");
        }

        public bool? FinalizeBackgroundJob(string storeDirectory, out Exception downloadException)
        {
            throw new NotSupportedException("The update server stand-in is not part of this build.");
        }

        public void GetJobProgress(string storeDirectory, out int percentDownloaded, out TimeSpan? estimatedTimeRemaining)
        {
            throw new NotSupportedException("The update server stand-in is not part of this build.");
        }

        public void GetDownloadEstimate(out int percentDownloaded, out TimeSpan? estimatedTimeRemaining)
        {
            throw new NotSupportedException("The update server stand-in is not part of this build.");
        }
    }

    /// Sends metrics events to the metrics server.
    public class MessageManager
    {
        public void SendEventsToServer(string storeDirectory, string serverUrl, Events events, string channelId)
        {
            throw new NotSupportedException("The metrics server stand-in is not part of this build.");
        }
    }
}

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip
{
    [Serializable]
    public class InvalidSignatureException : Exception
    {
        public InvalidSignatureException(string message, string fileName) : base(message)
        {
            FileName = fileName;
        }

        protected InvalidSignatureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public string FileName { get; private set; }
    }
}

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    /// Proxy of the update service's shared-downloads cache. The service of this host is a plain
    /// stand-in: it is there and takes the notice that a setting changed.
    public class CachedFileClientServiceProxy
    {
        public bool Available
        {
            get { return true; }
        }

        public void HandleSharedDownloadSettingUpdated(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
        }
    }
}
