using Intuit.Dalvevik.Wte.Service.Interview.Screens;


namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    ///  Helper methods used when creating the Bookmark for a screen.
    /// </summary>
    public class BookmarkHelper
    {
        /// can be any prime number.
        private static readonly int myMultiplier = 89;

        /// <summary>
        /// Returns the hash value based on the UseForHash attribute of the screen
        /// </summary>
        /// <param name="useForHash">The artificially created string.</param>
        /// <returns>the return hash code (if the string is empty, the hash code is 0)</returns>
        public static int GetHashFromString(string useForHash)
        {
            // A null string throws here when Length is read; an empty string skips the block and
            // returns 0.
            int hashValue = 0;
            int lengthOfString = useForHash.Length;
            if (lengthOfString > 0)
            {
                // Only the first and last characters and the length feed the hash, so strings that
                // share those three collide.
                char first = useForHash[0];
                char last = useForHash[lengthOfString - 1];
                int firstAndlength = (int)first + lengthOfString;
                // Example for "ab" (first 97, last 98, length 2): 89 * (97 + 2) + 98 + 2 = 8911.
                hashValue = (myMultiplier * firstAndlength + last) + lengthOfString;
            }
            return hashValue;
        }
    }
}
