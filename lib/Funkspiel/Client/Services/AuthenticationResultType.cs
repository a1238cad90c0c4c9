namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Ergebnis einer Anmeldung am Server
    /// </summary>
    public enum AuthenticationResultType
    {
        WrongLogin = 0,
        Banned,
        OldVersion,
        LoggedIn,
    }
}
