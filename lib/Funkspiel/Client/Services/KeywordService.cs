using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Der Dienst für die Stichwörter
    /// </summary>
    public class KeywordService : GenericService<Keyword, KeywordRepository>
    {
        public KeywordService()
            : base(GenericServiceType.Keyword)
        {
        }
    }
}
