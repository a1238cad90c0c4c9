using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Model;

namespace QUAREFEN.Funkspiel.ViewModel
{
    /// <summary>
    /// Repository view model that wraps each Keyword of a KeywordRepository in a KeywordViewModel
    /// through the generic base.
    /// </summary>
    class KeywordRepositoryViewModel : EntityRepositoryViewModel<Keyword, KeywordViewModel>
    {
        public KeywordRepositoryViewModel(KeywordRepository repository)
            : base(repository)
        {

        }
    }
}
