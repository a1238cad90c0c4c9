namespace QUAREFEN.Repository
{
    /// <summary>
    /// Ein Eintrag eines <see cref="SortableRepositoryViewModel{TModel, TViewModel}"/>.
    /// </summary>
    /// <typeparam name="T">Der Typ des Modells</typeparam>
    public class SortableRepositoryItemViewModel<T> : RepositoryItemViewModel<T>
    {
        public SortableRepositoryItemViewModel()
        {
        }

        public SortableRepositoryItemViewModel(T model)
            : base(model)
        {
        }
    }
}
