// Stand-in for Unity's UnityEngine.SystemInfo: this machine's facts; the unique id is stable per machine.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string s_Id;

        public static string deviceName => Environment.MachineName;

        public static string deviceModel
        {
            get
            {
                try
                {
                    const string dmi = "/sys/class/dmi/id/product_name";
                    if (File.Exists(dmi))
                    {
                        string model = File.ReadAllText(dmi).Trim();
                        if (model.Length > 0) return model;
                    }
                }
                catch (Exception) { }
                return Environment.OSVersion.Platform + " PC";
            }
        }

        /// Handheld when Application.platform is a phone's, else Desktop.
        public static DeviceType deviceType =>
            Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ? DeviceType.Handheld : DeviceType.Desktop;

        /// A hash of the machine id (or the machine and user names where there is none): the same on every launch.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                string source = null;
                foreach (string p in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                {
                    try { if (File.Exists(p)) { source = File.ReadAllText(p).Trim(); if (source.Length > 0) break; } }
                    catch (Exception) { }
                }
                if (string.IsNullOrEmpty(source)) source = Environment.MachineName + "/" + Environment.UserName;
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(source));
                return s_Id = Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        /// What Unity reports when it runs without a graphics device.
        public static string graphicsDeviceName => "Null Device";
    }
}
