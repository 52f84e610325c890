// Stand-in for the outside framework's signed-file check (…Dalvevik.Map.Security). A shipped file
// is signed by the SHA-256 digest (hex) that the build writes beside it as "<file>.sha256"
// (see SignFiles.targets); a missing, unreadable or different digest fails the check.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Intuit.Dalvevik.Map.Security
{
    public class FileSignatureHandler
    {
        public const string SignatureExtension = ".sha256";

        /// <summary>
        /// Throws InvalidSignatureException unless the file's digest equals its signature file.
        /// </summary>
        public void VerifySignature(string fileName)
        {
            string signatureFile = fileName + SignatureExtension;
            if (!File.Exists(fileName) || !File.Exists(signatureFile))
            {
                throw new InvalidSignatureException("The file " + Path.GetFileName(fileName) + " is not signed.");
            }
            string expected = File.ReadAllText(signatureFile).Trim();
            if (!string.Equals(expected, ComputeDigest(fileName), StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidSignatureException("The file " + Path.GetFileName(fileName) + " has been changed since it was signed.");
            }
        }

        internal static string ComputeDigest(string fileName)
        {
            using (SHA256 sha = SHA256.Create())
            using (FileStream stream = File.OpenRead(fileName))
            {
                return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }

    public class InvalidSignatureException : Exception
    {
        public InvalidSignatureException(string message) : base(message) { }
    }
}
