namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Sonderfunktion eines Status
    /// </summary>
    public enum SpecialFunction
    {
        None = 0,
        NotAlertable,
    }
}
