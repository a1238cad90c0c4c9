namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Zustand des Dateiabgleichs
    /// </summary>
    public enum SynchronizerState
    {
        Idle = 0,
        Synchronizing,
        Finished,
        Failed,
    }
}
