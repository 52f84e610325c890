// Stand-in for the outside client business-logic library (…Esd.Client.BusinessLogic.Specific.*):
// content download (file groups over HTTP from the update server), the metrics message sender, and
// the proxy of the update service's shared-downloads cache.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Net;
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

    /// Downloads the files of file groups. A background download job would keep its partly fetched
    /// files in a folder under the application's store ("Jobs/<job id>").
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

        private volatile bool mCancel;

        public void CancelAsync()
        {
            mCancel = true;
        }

        /// Fetches every missing file from the package's content address (ContentNetworkBaseUri +
        /// LocalPath, http or file) into its folder; a file arrives under its name only when complete.
        public void DownloadFileGroupsUsingHttpClient(out bool userCanceled)
        {
            userCanceled = false;
            long total = 0, done = 0;
            foreach (FileGroup group in mFileGroups)
            {
                foreach (FileReferenceData file in group.Content.FileReferences ?? new FileReferenceData[0]) total += file.FileSize;
            }
            DateTime start = DateTime.Now;
            var buffer = new byte[65536];
            foreach (FileGroup group in mFileGroups)
            {
                foreach (FileReferenceData file in group.Content.FileReferences ?? new FileReferenceData[0])
                {
                    string local = Path.Combine(group.Directory, file.LocalPath);
                    if (File.Exists(local))
                    {
                        done += file.FileSize;
                        continue;
                    }
                    Uri remote = new Uri(new Uri(group.Content.ContentNetworkBaseUri.TrimEnd('/') + "/"), file.LocalPath);
                    long fileBytes = 0;
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(local));
                        using (WebResponse response = WebRequest.Create(remote).GetResponse())
                        using (Stream input = response.GetResponseStream())
                        using (Stream output = File.Create(local + ".part"))
                        {
                            int read;
                            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                if (mCancel)
                                {
                                    userCanceled = true;
                                    break;
                                }
                                output.Write(buffer, 0, read);
                                fileBytes += read;
                                OnProgress(done + fileBytes, total, start);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        File.Delete(local + ".part");
                        WebException web = e as WebException;
                        throw new DownloadException("Failed to download " + remote + ": " + e.Message, e)
                        {
                            ErrorCode = web == null ? (int?)null : (int)web.Status,
                            BytesTransferred = done + fileBytes,
                            RemoteName = remote.ToString(),
                            LocalName = local
                        };
                    }
                    if (userCanceled)
                    {
                        File.Delete(local + ".part");
                        return;
                    }
                    File.Move(local + ".part", local);
                    done += file.FileSize;
                }
            }
        }

        private void OnProgress(long done, long total, DateTime start)
        {
            var handler = DownloadProgressChanged;
            if (handler == null || total <= 0) return;
            double seconds = (DateTime.Now - start).TotalSeconds;
            TimeSpan? remaining = done > 0 ? TimeSpan.FromSeconds(seconds * (total - done) / done) : (TimeSpan?)null;
            handler(this, new DownloadContentProgressChangedEventArgs((int)Math.Min(100, done * 100 / total), remaining));
        }

        /// Background transfers (BITS) are a Windows service that this host does not have; the
        /// callers then download over HTTP.
        private static DownloadException NoBackgroundTransfers()
        {
            return new DownloadException("Background transfers are not available on this host.");
        }

        public void DownloadContentInForeground(string storeDirectory, string jobId, bool demoteOnCancel, out bool userCanceled)
        {
            throw NoBackgroundTransfers();
        }

        public void DownloadContentInForeground(string storeDirectory, bool demoteOnCancel, out bool userCanceled)
        {
            throw NoBackgroundTransfers();
        }

        public void DownloadExistingJobInForeground(string storeDirectory, bool demoteOnCancel, out bool userCanceled)
        {
            throw NoBackgroundTransfers();
        }

        /// No background job runs on this host, so none has a status (null).
        public bool? FinalizeBackgroundJob(string storeDirectory, out Exception downloadException)
        {
            downloadException = null;
            return null;
        }

        public void GetJobProgress(string storeDirectory, out int percentDownloaded, out TimeSpan? estimatedTimeRemaining)
        {
            percentDownloaded = 0;
            estimatedTimeRemaining = null;
        }

        /// The share of the declared bytes whose files are already in place.
        public void GetDownloadEstimate(out int percentDownloaded, out TimeSpan? estimatedTimeRemaining)
        {
            long total = 0, present = 0;
            foreach (FileGroup group in mFileGroups)
            {
                foreach (FileReferenceData file in group.Content.FileReferences ?? new FileReferenceData[0])
                {
                    total += file.FileSize;
                    if (File.Exists(Path.Combine(group.Directory, file.LocalPath))) present += file.FileSize;
                }
            }
            percentDownloaded = total == 0 ? 100 : (int)(present * 100 / total);
            estimatedTimeRemaining = present == total ? TimeSpan.Zero : (TimeSpan?)null;
        }
    }

    /// Sends metrics events to the metrics server: the events as XML in an HTTP POST.
    public class MessageManager
    {
        public void SendEventsToServer(string storeDirectory, string serverUrl, Events events, string channelId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(serverUrl, "serverUrl");
            var types = new List<Type>();
            foreach (Type type in typeof(Events).Assembly.GetTypes())
            {
                if (type.Namespace == typeof(Events).Namespace && type.IsClass && !type.IsAbstract) types.Add(type);
            }
            var body = new MemoryStream();
            new System.Xml.Serialization.XmlSerializer(typeof(Events), types.ToArray()).Serialize(body, events);
            Uri url = new Uri(serverUrl);
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml";
            if (channelId != null) request.Headers["X-Channel-Id"] = channelId;
            try
            {
                using (Stream stream = request.GetRequestStream()) body.WriteTo(stream);
                request.GetResponse().Close();
            }
            catch (WebException e)
            {
                var response = e.Response as HttpWebResponse;
                throw new HttpException(e.Message, url, response == null ? (HttpStatusCode?)null : response.StatusCode, e.Status);
            }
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
