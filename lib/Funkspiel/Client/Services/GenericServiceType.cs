namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Die Art einer Liste am Server. Änderungen werden an alle Dienste derselben Art verteilt.
    /// </summary>
    public enum GenericServiceType
    {
        Vehicle = 0,
        User,
        Keyword,
        Group,
        Mission,
        State,
        LstState,
        Warning,
    }
}
