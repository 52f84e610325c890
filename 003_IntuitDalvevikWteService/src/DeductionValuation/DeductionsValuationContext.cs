/*
 * Wraps a single context string with value equality, so two instances compare equal when their
 * strings match and the hash agrees with that equality.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.DeductionValuation
{
    public struct DeductionsValuationContext
    {
        string myContext;

        public string Context
        {
            get { return myContext; }
            set { myContext = value; }
        }

        public override bool Equals(Object obj)
        {
            // See if null
            if (obj == null)
            {
                return false;
            }

            // See if it is the correct type
            if (!(obj.GetType().Equals(typeof(DeductionsValuationContext))))
            {
                return false;
            }

            // compare contexts for equality
            if (this.myContext == null && ((DeductionsValuationContext)obj).myContext == null)
            {
                // Two default instances, both holding a null string, count as equal.
                return true;
            }
            // When only one side is null the result is false; otherwise string equality is exact
            // and case-sensitive.
            if (this.myContext == null || !this.myContext.Equals(((DeductionsValuationContext)obj).myContext))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null context hashes to 0, which matches the rule that two nulls are equal.
        /// </summary>
        public override int GetHashCode()
        {
            return myContext == null ? 0 : myContext.GetHashCode();
        }

        /// <summary>
        /// Both operators go through Equals, so the argument is boxed and the same null rules
        /// apply.
        /// </summary>
        public static bool operator ==(DeductionsValuationContext obj1, DeductionsValuationContext obj2)
        {
            return obj1.Equals(obj2);
        }

        public static bool operator !=(DeductionsValuationContext obj1, DeductionsValuationContext obj2)
        {
            return !obj1.Equals(obj2);
        }
    }
}
