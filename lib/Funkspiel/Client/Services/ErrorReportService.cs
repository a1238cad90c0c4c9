using System;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Meldet Fehler an den Server.
    /// </summary>
    public class ErrorReportService : BaseService
    {
        /// <summary>
        /// Meldet einen Fehler mit seiner Ausnahme (die auch null sein darf)
        /// </summary>
        public void Report(string message, Exception exception)
        {
            Server.ReportError(exception == null ? message : message + Environment.NewLine + exception);
        }
    }
}
