using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace QUAREFEN.Repository
{
    /// <summary>
    /// Eine beobachtbare Liste von Modellen, die ein <see cref="RepositoryViewModel{TModel, TViewModel}"/> spiegelt.
    /// </summary>
    public interface IRepository : IList, INotifyCollectionChanged, INotifyPropertyChanged
    {
    }
}
