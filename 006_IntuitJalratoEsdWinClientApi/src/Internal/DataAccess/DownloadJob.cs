/*
 * Holds one download job as a plain internal record: the delivery package, a job id, a start time,
 * and a finish time that stays null until set.
 */
using System;
using Intuit.Jalrato.Esd.WinClient.Api.Content;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess
{
    internal class DownloadJob
    {
        internal DownloadJob()
        {
        }
        
        internal DeliveryPackage DeliveryPackage { get; set; }
        internal DateTime StartDateTime { get; set; }
        internal DateTime? FinishDateTime { get; set; }
        internal string JobId { get; set; }
    }
}
