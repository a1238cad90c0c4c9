/*
 * Lists the user rights as an enum whose members take consecutive values from 0 (General) to 37
 * (ShowLogFile), 38 members in all.
 */
namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Ein Recht eines Benutzers. Die Einstellungen binden die Namen (Enum.TryParse).
    /// </summary>
    public enum Right
    {
        /// <summary>
        /// General is set to 0 explicitly, so it is also default(Right); each later member is one
        /// more than the one before, so inserting or reordering members renumbers every member
        /// after it, while their names stay the same.
        /// </summary>
        General = 0,
        UserManager,
        UserOverview,
        AllowToChangeEveryPassword,
        ChangePassword,
        MissionOverview,
        DeleteMission,
        ManageMissionTexts,
        MapOverview,
        MapView,
        MapModification,
        ManageMapPage,
        ManageWarnings,
        HydrantAdd,
        BattleCodeModification,
        GroupOverview,
        KeywordOverview,
        VehicleOverview,
        ViewVehicles,
        ViewCommunication,
        HardwareRead,
        HardwareWrite,
        HardwareManager,
        ConnectionManager,
        GeberHardware,
        MelderHardware,
        ConceptFMS,
        ConceptDME,
        ConceptRespiration,
        SetupTeamspeakSettings,
        SetupStates,
        SetupMissions,
        SetupAudioFiles,
        SetupFilemanager,
        SetupHome,
        SetupRespiration,
        Weather,
        ShowLogFile,
    }
}
