namespace QUAREFEN.Repository
{
    /// <summary>
    /// Ein <see cref="RepositoryViewModel{TModel, TViewModel}"/>, dessen Ansicht die Oberfläche sortieren kann.
    /// </summary>
    public class SortableRepositoryViewModel<TModel, TViewModel> : RepositoryViewModel<TModel, TViewModel>
        where TModel : class
        where TViewModel : RepositoryItemViewModel<TModel>, new()
    {
        public SortableRepositoryViewModel(IRepository repository)
            : base(repository)
        {
        }
    }
}
