// Stand-in for the native configuration-signature check (TVM.TVInterop): a program file is
// locked only when its SHA-256 digest matches the one written beside it (<file>.sha256).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace TVM
{
    public static class TVInterop
    {
        private static readonly Dictionary<string, FileStream> locks = new Dictionary<string, FileStream>(StringComparer.OrdinalIgnoreCase);

        public static bool ObtainLockingMechanism(string fileName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (locks.ContainsKey(path)) return true;
            if (!File.Exists(path) || !File.Exists(path + ".sha256")) return false;
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            string digest;
            using (SHA256 sha = SHA256.Create())
            {
                digest = BitConverter.ToString(sha.ComputeHash(file)).Replace("-", "");
            }
            if (!string.Equals(digest, File.ReadAllText(path + ".sha256").Trim(), StringComparison.OrdinalIgnoreCase))
            {
                file.Dispose();
                return false;
            }
            // The open stream is the lock: the file cannot be changed while the program runs.
            locks[path] = file;
            return true;
        }
    }
}
