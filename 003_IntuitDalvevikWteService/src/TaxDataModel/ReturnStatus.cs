/*
 * Serializable status for one return: its group template and two filing flags.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    [Serializable()]
    public class ReturnStatus
    {
        public GroupTemplate Template { get; set; }
        public bool EFiled { get; set; }
        public bool EFiledPaid { get; set; }
    }
}
