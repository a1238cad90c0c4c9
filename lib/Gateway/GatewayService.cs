using System;
using QUAREFEN.Stubs;

namespace QUAREFEN.Gateway.Service
{
    /// <summary>
    /// Fragt beim Gateway nach, ob ein Spielserver erreichbar ist.
    /// </summary>
    public class GatewayService
    {
        /// <summary>
        /// Ruft den Zustand des Servers <paramref name="id"/> ab
        /// </summary>
        public GatewayInfo Get(Guid id)
        {
            GatewayServer gateway = GatewayServer.Instance;
            return new GatewayInfo(gateway.IsOnline(id), gateway.Message);
        }
    }
}
