using System;
using System.Collections;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Repository
{
    /// <summary>
    /// Ein Eintrag eines <see cref="RepositoryViewModel{TModel, TViewModel}"/>: das ViewModel eines Modells
    /// der Liste.
    /// </summary>
    /// <typeparam name="T">Der Typ des Modells</typeparam>
    public class RepositoryItemViewModel<T> : GenericViewModel<T>, IDisposable
    {
        public RepositoryItemViewModel()
        {
            DeleteCommand = new Command(p => Delete());
        }

        public RepositoryItemViewModel(T model)
            : base(model)
        {
            DeleteCommand = new Command(p => Delete());
        }

        /// <summary>
        /// Die Liste (das RepositoryViewModel), zu der der Eintrag gehört; null, solange er in keiner ist
        /// </summary>
        public IList Repository { get; set; }

        /// <summary>
        /// Führt <see cref="Delete"/> aus.
        /// </summary>
        public Command DeleteCommand { get; private set; }

        /// <summary>
        /// Entfernt den Eintrag (und damit sein Modell) aus seiner Liste.
        /// </summary>
        public virtual void Delete()
        {
            if (Repository != null)
            {
                Repository.Remove(this);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gibt die Ressourcen des Eintrags frei.
        /// </summary>
        /// <param name="disposing">True beim Aufruf über <see cref="Dispose()"/></param>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
