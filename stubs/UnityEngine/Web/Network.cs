// Stand-in for Unity's legacy networking enums and UnityEngine.Ping (Unity is not available here). Ping sends
// a real ICMP echo on a Task; time stays -1 and isDone false until a reply comes back.
using System;
using System.Net;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum NetworkDisconnection { Disconnected = 19, LostConnection = 20 }

    public enum NetworkConnectionError
    {
        InternalDirectConnectFailed = -5, EmptyConnectTarget = -4, IncorrectParameters = -3, CreateSocketOrThreadFailure = -2,
        AlreadyConnectedToAnotherServer = -1, NoError = 0, ConnectionFailed = 15, TooManyConnectedPlayers = 18,
        RSAPublicKeyMismatch = 21, ConnectionBanned = 22, InvalidPassword = 23, NATTargetNotConnected = 69,
        NATTargetConnectionLost = 71, NATPunchthroughFailed = 73,
    }

    public sealed class Ping
    {
        /// <summary>How long one echo waits for its reply before the ping gives up (it then never completes).</summary>
        internal const int ReplyTimeoutMilliseconds = 5000;

        volatile int roundTrip = -1;
        volatile bool replied;

        public Ping(string address)
        {
            ip = address;
            if (!IPAddress.TryParse(address, out var target)) return;
            Task.Run(async () =>
            {
                try
                {
                    using (var sender = new System.Net.NetworkInformation.Ping())
                    {
                        var reply = await sender.SendPingAsync(target, ReplyTimeoutMilliseconds).ConfigureAwait(false);
                        if (reply.Status != System.Net.NetworkInformation.IPStatus.Success) return;
                        roundTrip = (int)reply.RoundtripTime;
                        replied = true;
                    }
                }
                catch (Exception) { }
            });
        }

        public string ip { get; private set; }
        public bool isDone { get { return replied; } }
        /// <summary>Round-trip time in milliseconds, or -1 while there is no reply.</summary>
        public int time { get { return replied ? roundTrip : -1; } }
    }
}
