// Stands in for UnityEngine.SystemInfo: a fixed description of this machine.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
    public static class SystemInfo {
        // A stable id for this machine and user (Unity gives a per-device hex string).
        public static string deviceUniqueIdentifier {
            get {
                byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
    }
}
