using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Liste von Unwetterwarnungen
    /// </summary>
    public class WarningRepository : EntityRepository<Warning>
    {
    }
}
