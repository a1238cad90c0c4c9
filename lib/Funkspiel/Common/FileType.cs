namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Art einer Datei im Dateispeicher des Servers
    /// </summary>
    public enum FileType
    {
        Other = 0,
        Wav,
        Image,
    }
}
