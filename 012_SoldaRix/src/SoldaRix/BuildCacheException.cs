/*
 * Exception that carries a message plus read-only File, Line and ErrorNumber properties. Its only
 * constructor takes just the message, so File and Line return null and ErrorNumber returns zero.
 */
using System;

namespace SoldaRix
{
    public class BuildCacheException : Exception
    {
        private int myErrorNumber;

        private string myFile;

        private string myLine;

        public BuildCacheException(string message)
            : base(message)
        {
        }

        public string File
        {
            get
            {
                return myFile;
            }
        }

        public string Line
        {
            get
            {
                return myLine;
            }
        }

        public int ErrorNumber
        {
            get
            {
                return myErrorNumber;
            }
        }
    }
}
