// Stand-in for the outside framework's object registry (…Dalvevik.Map.Factory.Ioc): one instance
// per type, found by its class or any interface it implements.
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Factory
{
    public static class Ioc
    {
        private static readonly Dictionary<Type, object> ourInstances = new Dictionary<Type, object>();

        /// <summary>
        /// Registers the instance under its class and its interfaces; a later registration of the
        /// same type replaces the earlier one.
        /// </summary>
        public static void Register(object instance)
        {
            lock (ourInstances)
            {
                ourInstances[instance.GetType()] = instance;
                foreach (Type contract in instance.GetType().GetInterfaces())
                {
                    ourInstances[contract] = instance;
                }
            }
        }

        public static T Resolve<T>()
        {
            object instance;
            lock (ourInstances)
            {
                if (!ourInstances.TryGetValue(typeof(T), out instance))
                {
                    throw new InvalidOperationException("Nothing is registered for " + typeof(T).FullName);
                }
            }
            return (T)instance;
        }

        public static T TryResolve<T>()
        {
            object instance;
            lock (ourInstances)
            {
                return ourInstances.TryGetValue(typeof(T), out instance) ? (T)instance : default(T);
            }
        }
    }
}
