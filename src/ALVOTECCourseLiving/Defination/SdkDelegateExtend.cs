using System;
using System.Collections.Generic;

namespace ALVOTECCourseLiving.Defination
{
    /// <summary>
    /// Holds a callback handed to the SDK so that it is not collected before the SDK has called it.
    /// </summary>
    public static class SdkDelegateExtend
    {
        private static readonly HashSet<Delegate> alive = new HashSet<Delegate>();

        public static void KeepAlive(Delegate callback)
        {
            lock (alive)
                alive.Add(callback);
        }

        public static void Free(Delegate callback)
        {
            lock (alive)
                alive.Remove(callback);
        }
    }
}
