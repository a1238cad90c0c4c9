namespace QUAREFEN.Gateway.Service
{
    /// <summary>
    /// Die Antwort des Gateways zu einem Spielserver
    /// </summary>
    public class GatewayInfo
    {
        public GatewayInfo(bool isOnline, string message)
        {
            IsOnline = isOnline;
            Message = message;
        }

        /// <summary>
        /// True, wenn der Server erreichbar ist
        /// </summary>
        public bool IsOnline { get; private set; }

        /// <summary>
        /// Die Meldung des Gateways
        /// </summary>
        public string Message { get; private set; }
    }
}
