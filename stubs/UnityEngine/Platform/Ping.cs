// Stand-in for Unity's UnityEngine.Ping: a real ICMP ping started at construction; Ping.AddressOverride, when set, is pinged instead of the named address.
using System;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Ping
    {
        /// When set, every Ping goes to this address instead of the one the code names (e.g. "127.0.0.1").
        public static string AddressOverride { get; set; }

        volatile bool m_IsDone;
        volatile int m_Time = -1;

        public Ping(string address)
        {
            ip = string.IsNullOrEmpty(AddressOverride) ? address : AddressOverride;
            Task.Run(Send);
        }

        async Task Send()
        {
            try
            {
                using (var ping = new System.Net.NetworkInformation.Ping())
                {
                    var reply = await ping.SendPingAsync(ip, 4000);
                    if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                    {
                        m_Time = (int)reply.RoundtripTime;
                        m_IsDone = true;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Ping " + ip + ": " + (e.InnerException?.Message ?? e.Message));
            }
        }

        /// The address pinged.
        public string ip { get; }
        /// True once a reply has come back; a ping that gets none never completes.
        public bool isDone => m_IsDone;
        /// The round trip in milliseconds, -1 until a reply.
        public int time => m_Time;
    }
}
