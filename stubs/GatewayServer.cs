// Stand-in for the gateway server that tells a client whether its game server is online.
// Online, with no message, while the game server stand-in runs.
using System;

namespace QUAREFEN.Stubs
{
    /// <summary>
    /// Der Gateway-Server
    /// </summary>
    public class GatewayServer
    {
        private static readonly GatewayServer instance = new GatewayServer();

        private GatewayServer()
        {
        }

        public static GatewayServer Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Die Meldung, die das Gateway mitgibt; null, solange ihm keine gegeben wurde
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// True, wenn der Spielserver <paramref name="serverId"/> läuft
        /// </summary>
        public bool IsOnline(Guid serverId)
        {
            GameServer server = GameServer.Instance;
            return server.IsRunning && server.Id == serverId;
        }
    }
}
