/*
 * Exception that holds a message together with read-only File, Line and ErrorNumber values. The
 * single constructor accepts only the message, so File and Line read as null and ErrorNumber reads
 * as zero.
 */
using System;

namespace SoldaRix
{
    public class LegacyErrorException : Exception
    {
        private int myErrorNumber;

        private string myFile;

        private string myLine;

        public LegacyErrorException(string message)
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
