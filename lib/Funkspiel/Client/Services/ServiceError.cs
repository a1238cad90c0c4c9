namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Fehler eines Dienstaufrufs. Jeder Wert außer <see cref="None"/> und <see cref="OnOtherServer"/>
    /// hat einen gleichnamigen Text in den Ressourcen des Programms.
    /// </summary>
    public enum ServiceError
    {
        None = 0,
        OnOtherServer,
        NotActivated,
        ConnectionFailed,
        ServerUnavailable,
    }
}
