using System;
using System.IO;
using TaxEngine;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// What the program keeps about return files outside them.
    /// </summary>
    public class TaxReturnService
    {
        private static readonly TaxReturnService myInstance = new TaxReturnService();

        public static TaxReturnService Instance
        {
            get { return myInstance; }
        }

        /// <summary>
        /// Forgets a return: it leaves the return lists and the recent files, and a recovery copy
        /// of it goes. The file itself stays. True when the return was listed.
        /// </summary>
        public bool DeleteReturn(string fileName, string templateId)
        {
            EngineApp engine = EngineApp.Current;
            if (engine.ActiveReturn == null && File.Exists(engine.RecoveryPath))
            {
                string original = TaxReturn.ReadInfo(engine.RecoveryPath, engine.Data).Original;
                if (!string.IsNullOrEmpty(original) && string.Equals(Path.GetFullPath(original), Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete(engine.RecoveryPath);
                }
            }
            return engine.ForgetReturn(fileName);
        }
    }
}
