namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Woher die Wetterdaten stammen
    /// </summary>
    public enum WeatherMode
    {
        Automatic = 0,
        Local,
        Custom,
    }
}
