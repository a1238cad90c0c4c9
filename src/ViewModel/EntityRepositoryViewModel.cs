/*
 * Adds two things to a sortable repository view model: an IsLoading flag stored on the underlying
 * EntityRepository, and a lookup of an item by entity id.
 */
namespace QUAREFEN.Funkspiel.ViewModel
{
    using System;
    using QUAREFEN.Funkspiel.Common;
    using QUAREFEN.Repository;


    internal class EntityRepositoryViewModel<TModel, TViewModel> : SortableRepositoryViewModel<TModel, TViewModel>
        where TViewModel : RepositoryItemViewModel<TModel>, new()
        where TModel : EntityBase
    {

        #region Konstruktoren

        public EntityRepositoryViewModel(IRepository repository)
            : base(repository) {}

        #endregion

        #region Eigenschaften

        public Boolean IsLoading
        {
            // Model must be an EntityRepository<TModel>; any other repository makes this cast
            // throw InvalidCastException.
            get { return ((EntityRepository<TModel>)Model).IsLoading; }
            set { ((EntityRepository<TModel>)Model).IsLoading = value; }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Scans the items in order and returns the first whose model has the given id, or null
        /// when none matches.
        /// </summary>
        public TViewModel GetById(Int32 id)
        {
            foreach(var item in this)
            {
                var itemId = item.Model.Id;
                if(itemId.Equals(id))
                    return item;
            }

            return default(TViewModel);
        }

        #endregion

    }

}
