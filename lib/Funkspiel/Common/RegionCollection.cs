using System.Collections.Generic;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Die Regionen einer Unwetterkarte in ihrer Reihenfolge
    /// </summary>
    public class RegionCollection : List<Region>
    {
    }
}
