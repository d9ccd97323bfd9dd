using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace ALVOTECCourseLiving.Utils
{
    public static class DeviceInfoHelper
    {
        /// <summary>
        /// A stable id of this machine: MD5 of its name and the addresses of its network cards.
        /// </summary>
        public static string DeviceId
        {
            get
            {
                var macs = NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()).OrderBy(m => m);
                using (var md5 = MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + string.Join(",", macs)))).Replace("-", "");
            }
        }
    }
}
