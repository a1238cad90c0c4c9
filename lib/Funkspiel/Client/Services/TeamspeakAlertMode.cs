namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Art einer Meldung an den TeamSpeak-Server
    /// </summary>
    public enum TeamspeakAlertMode
    {
        /// <summary>
        /// Eine Textnachricht an den Server
        /// </summary>
        Text = 0,

        /// <summary>
        /// Eine Meldung nur an die einzelnen Benutzer (z. B. die Lagemeldung eines Einsatzes)
        /// </summary>
        PersonalOnly,
    }
}
