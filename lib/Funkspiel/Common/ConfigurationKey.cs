namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Die Schlüssel der Konfiguration auf dem Server. Die Namen, unter denen die Aufrufer denselben
    /// Wert schreiben und lesen (die Sounds), teilen sich ihren Wert.
    /// </summary>
    public enum ConfigurationKey
    {
        Alarm = 0,
        Fms,
        FmsKey,
        HomePageCaption,
        HomePageText,
        IsSimpleRepository,
        MissionPrefix,
        MissionText,
        StatusReportCommunicationPrefix,
        StatusReportMissionPrefix,
        VehicleStateActivated,
        VehicleStatePrefix,
        Respiration,
        RespirationBottleSize,
        RespirationMaxConsumptionPerMinute,
        RespirationMaxFilling,
        RespirationMinConsumptionPerMinute,
        RespirationSaftyValue,
        DME_SND = Alarm,
        KeySound = FmsKey,
        StateSound = Fms,
        RespirationSound = Respiration,
    }
}
