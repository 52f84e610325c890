using System;
using System.Collections.Generic;

namespace SoldaRix
{
    /// <summary>
    /// The bytes of the native data vectors, kept by the vector's native address.
    /// </summary>
    public class ManagedDataVectorManager
    {
        private static readonly ManagedDataVectorManager myInstance = new ManagedDataVectorManager();
        private readonly Dictionary<nuint, byte[]> myVectors = new Dictionary<nuint, byte[]>();

        public static ManagedDataVectorManager Instance
        {
            get { return myInstance; }
        }

        /// <summary>
        /// The vector keeps its own copy of the bytes.
        /// </summary>
        public void Assign(nuint vector, byte[] data)
        {
            lock (myVectors)
            {
                myVectors[vector] = data == null ? new byte[0] : (byte[])data.Clone();
            }
        }

        /// <summary>
        /// A copy of the vector's bytes; a vector never assigned is empty.
        /// </summary>
        public byte[] ToByteArray(nuint vector)
        {
            byte[] data;
            lock (myVectors)
            {
                return myVectors.TryGetValue(vector, out data) ? (byte[])data.Clone() : new byte[0];
            }
        }
    }
}
