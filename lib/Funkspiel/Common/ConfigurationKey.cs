namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Die Schlüssel der Konfiguration auf dem Server
    /// </summary>
    public enum ConfigurationKey
    {
        Alarm = 0,
        DME_SND,
        Fms,
        FmsKey,
        KeySound,
        StateSound,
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
        RespirationSound,
    }
}
