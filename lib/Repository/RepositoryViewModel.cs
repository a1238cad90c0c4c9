using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using QUAREFEN.Workspace;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Repository
{
    /// <summary>
    /// Die Liste der ViewModels zu einer Liste von Modellen (<see cref="IRepository"/>). Sie spiegelt
    /// die Modelle in derselben Reihenfolge: kommt ein Modell hinzu, entsteht ein Eintrag
    /// (<c>new TViewModel()</c> mit gesetztem <c>Model</c>), fällt eines weg, verschwindet sein Eintrag.
    /// Was über diese Liste hinzugefügt oder entfernt wird, ändert die Modellliste ebenso.
    /// Jedes Einfügen und Entfernen läuft über <see cref="InsertItem"/> und <see cref="RemoveItem"/>.
    /// </summary>
    /// <typeparam name="TModel">Der Typ der Modelle</typeparam>
    /// <typeparam name="TViewModel">Der Typ der Einträge</typeparam>
    public class RepositoryViewModel<TModel, TViewModel> : ViewModelBase, IList, IEnumerable<TViewModel>, INotifyCollectionChanged, ICollectionViewFactory
        where TModel : class
        where TViewModel : RepositoryItemViewModel<TModel>, new()
    {
        private readonly List<TViewModel> items = new List<TViewModel>();

        private IRepository _NOTUSE_Model;

        private ICollectionView _NOTUSE_CollectionView;

        /// <summary>
        /// Ein über diese Liste eingefügter Eintrag, der für sein Modell verwendet wird, statt einen
        /// neuen zu erzeugen
        /// </summary>
        private TViewModel pendingItem;

        public RepositoryViewModel(IRepository repository)
        {
            Model = repository;
        }

        /// <summary>
        /// Wird ausgelöst, wenn sich die Einträge ändern.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #region Eigenschaften

        /// <summary>
        /// Die Liste der Modelle. Beim Setzen werden die Einträge neu aufgebaut.
        /// </summary>
        public IRepository Model
        {
            get { return _NOTUSE_Model; }
            set
            {
                if (_NOTUSE_Model == value)
                {
                    return;
                }

                if (_NOTUSE_Model != null)
                {
                    _NOTUSE_Model.CollectionChanged -= Model_CollectionChanged;
                    _NOTUSE_Model.PropertyChanged -= Model_PropertyChanged;
                }

                _NOTUSE_Model = value;

                if (value != null)
                {
                    value.CollectionChanged += Model_CollectionChanged;
                    value.PropertyChanged += Model_PropertyChanged;
                }

                Reload();
                OnPropertyChanged("Model");
            }
        }

        /// <summary>
        /// Die Anzahl der Einträge
        /// </summary>
        public int Count
        {
            get { return items.Count; }
        }

        public TViewModel this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>
        /// Die Ansicht der Liste, die das aktuelle Element führt. Es ist dieselbe, die WPF für die Liste
        /// verwendet (<see cref="ICollectionViewFactory"/>), so folgt sie der Auswahl der Oberfläche.
        /// </summary>
        public ICollectionView CollectionView
        {
            get
            {
                if (_NOTUSE_CollectionView == null)
                {
                    // Die Ansicht gehört dem Thread der Oberfläche.
                    GlobalDispatcher.InvokeIfRequired(() => _NOTUSE_CollectionView = RepositoryCollectionView.Create(this));
                    _NOTUSE_CollectionView.CurrentChanged += CollectionView_CurrentChanged;
                }

                return _NOTUSE_CollectionView;
            }
        }

        /// <summary>
        /// Der aktuelle Eintrag der <see cref="CollectionView"/>, oder null
        /// </summary>
        public TViewModel Current
        {
            get { return CollectionView.CurrentItem as TViewModel; }
            set { CollectionView.MoveCurrentTo(value); }
        }

        /// <summary>
        /// Die Stelle des aktuellen Eintrags, -1 ohne aktuellen Eintrag. Eine Stelle hinter dem letzten
        /// Eintrag wählt den letzten.
        /// </summary>
        public int CurrentIndex
        {
            get { return CollectionView.CurrentPosition; }
            set { CollectionView.MoveCurrentToPosition(Math.Max(-1, Math.Min(value, Count - 1))); }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)items).SyncRoot; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object IList.this[int index]
        {
            get { return items[index]; }
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Fügt ein Modell oder einen Eintrag hinten an (über <see cref="Insert"/>).
        /// </summary>
        /// <returns>Die Stelle des neuen Eintrags</returns>
        public int Add(object value)
        {
            int index = Count;
            Insert(index, value);
            return index;
        }

        /// <summary>
        /// Fügt ein Modell (<typeparamref name="TModel"/>) oder einen Eintrag (<typeparamref name="TViewModel"/>)
        /// an der Stelle ein; das Modell kommt an dieselbe Stelle der Modellliste.
        /// </summary>
        public virtual void Insert(int index, object value)
        {
            var viewModel = value as TViewModel;
            if (viewModel != null)
            {
                pendingItem = viewModel;
                try
                {
                    Model.Insert(index, viewModel.Model);
                }
                finally
                {
                    pendingItem = null;
                }
            }
            else if (value is TModel)
            {
                Model.Insert(index, value);
            }
            else
            {
                throw new ArgumentException("invalid type", "value");
            }
        }

        /// <summary>
        /// Entfernt ein Modell oder den Eintrag eines Modells (auch ein ViewModel desselben Modells aus
        /// einer anderen Liste) aus der Modellliste und damit aus dieser Liste.
        /// </summary>
        public void Remove(object value)
        {
            var viewModel = value as RepositoryItemViewModel<TModel>;
            var model = viewModel != null ? viewModel.Model : value as TModel;
            if (model != null)
            {
                Model.Remove(model);
            }
        }

        public void RemoveAt(int index)
        {
            Model.RemoveAt(index);
        }

        /// <summary>
        /// Leert die Modellliste und damit diese Liste.
        /// </summary>
        public void Clear()
        {
            Model.Clear();
        }

        public bool Contains(object value)
        {
            return IndexOf(value) >= 0;
        }

        public int IndexOf(object value)
        {
            var viewModel = value as TViewModel;
            return viewModel == null ? -1 : items.IndexOf(viewModel);
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        public IEnumerator<TViewModel> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        ICollectionView ICollectionViewFactory.CreateView()
        {
            return CollectionView;
        }

        /// <summary>
        /// Fügt den Eintrag an der Stelle ein und meldet ihn der Liste zugehörig. Jedes Einfügen läuft hier durch.
        /// </summary>
        protected virtual void InsertItem(int index, TViewModel item)
        {
            item.Repository = this;
            items.Insert(index, item);

            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        /// <summary>
        /// Entfernt den Eintrag. Jedes Entfernen läuft hier durch.
        /// </summary>
        protected virtual void RemoveItem(TViewModel item)
        {
            int index = items.IndexOf(item);
            if (index < 0)
            {
                return;
            }

            items.RemoveAt(index);
            if (item.Repository == this)
            {
                item.Repository = null;
            }

            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Der Eintrag für ein Modell: der gerade über <see cref="Insert"/> übergebene, sonst ein neuer.
        /// </summary>
        private TViewModel CreateItem(TModel model)
        {
            if (pendingItem != null && ReferenceEquals(pendingItem.Model, model))
            {
                var item = pendingItem;
                pendingItem = null;
                return item;
            }

            return new TViewModel { Model = model };
        }

        private void InsertModels(int index, IList models)
        {
            if (index < 0)
            {
                index = Count;
            }

            foreach (TModel model in models)
            {
                InsertItem(index++, CreateItem(model));
            }
        }

        private void RemoveModels(int index, IList models)
        {
            foreach (TModel model in models)
            {
                TViewModel item = null;
                if (index >= 0 && index < Count && Equals(items[index].Model, model))
                {
                    item = items[index];
                }
                else
                {
                    item = items.Find(i => Equals(i.Model, model));
                }

                if (item != null)
                {
                    RemoveItem(item);
                }
            }
        }

        /// <summary>
        /// Baut alle Einträge aus der Modellliste neu auf.
        /// </summary>
        private void Reload()
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                RemoveItem(items[i]);
            }

            if (Model != null)
            {
                InsertModels(0, Model);
            }
        }

        /// <summary>
        /// Überträgt eine Änderung der Modellliste auf die Einträge, im Thread der Oberfläche.
        /// </summary>
        private void Model_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            GlobalDispatcher.InvokeIfRequired(() =>
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        InsertModels(e.NewStartingIndex, e.NewItems);
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        RemoveModels(e.OldStartingIndex, e.OldItems);
                        break;

                    case NotifyCollectionChangedAction.Replace:
                        RemoveModels(e.OldStartingIndex, e.OldItems);
                        InsertModels(e.NewStartingIndex, e.NewItems);
                        break;

                    case NotifyCollectionChangedAction.Move:
                        var item = items[e.OldStartingIndex];
                        items.RemoveAt(e.OldStartingIndex);
                        items.Insert(e.NewStartingIndex, item);
                        OnPropertyChanged("Item[]");
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, e.NewStartingIndex, e.OldStartingIndex));
                        break;

                    default:
                        Reload();
                        break;
                }
            });
        }

        /// <summary>
        /// Gibt die Änderungen der Modellliste (etwa "IsLoading") als eigene weiter; "Count" und "Item[]"
        /// meldet die Liste selbst, sobald ihre Einträge nachgezogen sind.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Count" && e.PropertyName != "Item[]")
            {
                OnPropertyChanged(e.PropertyName);
            }
        }

        private void CollectionView_CurrentChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("Current");
            OnPropertyChanged("CurrentIndex");
        }

        #endregion
    }
}
