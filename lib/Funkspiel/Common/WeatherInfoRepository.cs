using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Das Wetter der nächsten Tage, ein Eintrag je Tag (heute zuerst)
    /// </summary>
    public class WeatherInfoRepository : EntityRepository<WeatherInfo>
    {
    }
}
