/*
 * Parses key=value launch arguments into the case-insensitive Args table. Any key that names a
 * public static RoomInfo property is then copied into that property, converted to the property's
 * type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ALVOTECCourseLiving.Model
{
    /// <summary>
    /// 启动参数
    /// </summary>
    public static class Argument
    {
        public static Dictionary<string, object> Args { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reads key=value arguments into Args, and those that name a RoomInfo property into it.
        /// </summary>
        public static void Load(string[] args)
        {
            foreach (var arg in args)
            {
                // Splitting into at most two parts keeps later '=' signs in the value, so
                // userSig=a=b gives the value a=b. An argument without '=' is skipped, and a
                // repeated key keeps its last value.
                var pair = arg.Split(new[] { '=' }, 2);
                if (pair.Length == 2)
                    Args[pair[0]] = pair[1];
            }
            foreach (var property in typeof(RoomInfo).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                // Because the lookup ignores case, sdkAppId fills SdkAppId. A value that cannot
                // convert, such as roomId=abc, makes Convert.ChangeType throw out of Load.
                if (Args.TryGetValue(property.Name, out object value))
                    property.SetValue(null, Convert.ChangeType(value, property.PropertyType));
            }
        }
    }
}
