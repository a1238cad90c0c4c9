using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace QUAREFEN.Repository
{
    /// <summary>
    /// Eine einfache Ansicht über einer beobachtbaren Liste, die das aktuelle Element führt. Sie nutzt
    /// nur WindowsBase und dient, wo die Ansichten von PresentationFramework fehlen (z. B. unter Mono).
    /// Filtern, Sortieren und Gruppieren bietet sie nicht.
    /// </summary>
    internal sealed class RepositoryCollectionView : ICollectionView
    {
        private readonly IList source;
        private object currentItem;
        private int currentPosition = -1;

        /// <summary>
        /// True, sobald feststeht, dass PresentationFramework nicht geladen werden kann
        /// </summary>
        private static bool noPresentationFramework;

        /// <summary>
        /// Die Ansicht für die Liste: mit WPF eine ListCollectionView (sie kann filtern und sortieren,
        /// und Aufrufer wie die Regionen erwarten diesen Typ), sonst eine <see cref="RepositoryCollectionView"/>.
        /// </summary>
        public static ICollectionView Create(IList source)
        {
            if (!noPresentationFramework)
            {
                try
                {
                    return CreateListCollectionView(source);
                }
                catch (Exception)
                {
                    noPresentationFramework = true;
                }
            }

            return new RepositoryCollectionView(source);
        }

        /// <summary>
        /// Einzige Stelle, die PresentationFramework berührt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ICollectionView CreateListCollectionView(IList source)
        {
            return new System.Windows.Data.ListCollectionView(source);
        }

        public RepositoryCollectionView(IList source)
        {
            this.source = source;
            ((INotifyCollectionChanged)source).CollectionChanged += Source_CollectionChanged;

            // Wie bei den WPF-Ansichten ist anfangs das erste Element aktuell.
            if (source.Count > 0)
            {
                currentPosition = 0;
                currentItem = source[0];
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event CurrentChangingEventHandler CurrentChanging;

        public event EventHandler CurrentChanged;

        public CultureInfo Culture { get; set; }

        public IEnumerable SourceCollection
        {
            get { return source; }
        }

        public Predicate<object> Filter
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }

        public bool CanFilter
        {
            get { return false; }
        }

        public SortDescriptionCollection SortDescriptions
        {
            get { return SortDescriptionCollection.Empty; }
        }

        public bool CanSort
        {
            get { return false; }
        }

        public bool CanGroup
        {
            get { return false; }
        }

        public ObservableCollection<GroupDescription> GroupDescriptions
        {
            get { return null; }
        }

        public ReadOnlyObservableCollection<object> Groups
        {
            get { return null; }
        }

        public bool IsEmpty
        {
            get { return source.Count == 0; }
        }

        public object CurrentItem
        {
            get { return currentItem; }
        }

        public int CurrentPosition
        {
            get { return currentPosition; }
        }

        public bool IsCurrentAfterLast
        {
            get { return currentPosition >= source.Count; }
        }

        public bool IsCurrentBeforeFirst
        {
            get { return currentPosition < 0; }
        }

        private bool IsCurrentInView
        {
            get { return currentPosition >= 0 && currentPosition < source.Count; }
        }

        public bool Contains(object item)
        {
            return source.Contains(item);
        }

        public void Refresh()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IDisposable DeferRefresh()
        {
            return new DeferRefreshHandle();
        }

        public bool MoveCurrentToFirst()
        {
            return MoveCurrentToPosition(0);
        }

        public bool MoveCurrentToLast()
        {
            return MoveCurrentToPosition(source.Count - 1);
        }

        public bool MoveCurrentToNext()
        {
            return currentPosition < source.Count && MoveCurrentToPosition(currentPosition + 1);
        }

        public bool MoveCurrentToPrevious()
        {
            return currentPosition >= 0 && MoveCurrentToPosition(currentPosition - 1);
        }

        public bool MoveCurrentTo(object item)
        {
            return MoveCurrentToPosition(item == null ? -1 : source.IndexOf(item));
        }

        /// <summary>
        /// Macht das Element an der Stelle aktuell; -1 (vor dem ersten) und Count (nach dem letzten)
        /// heben die Auswahl auf.
        /// </summary>
        public bool MoveCurrentToPosition(int position)
        {
            if (position < -1 || position > source.Count)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            var item = position >= 0 && position < source.Count ? source[position] : null;
            if (position != currentPosition || !Equals(item, currentItem))
            {
                var changing = new CurrentChangingEventArgs();
                if (CurrentChanging != null)
                {
                    CurrentChanging(this, changing);
                }

                if (changing.Cancel)
                {
                    return false;
                }

                SetCurrent(item, position);
            }

            return IsCurrentInView;
        }

        public IEnumerator GetEnumerator()
        {
            return source.GetEnumerator();
        }

        private void SetCurrent(object item, int position)
        {
            currentItem = item;
            currentPosition = position;
            if (CurrentChanged != null)
            {
                CurrentChanged(this, EventArgs.Empty);
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        /// <summary>
        /// Reicht die Änderung weiter und hält das aktuelle Element: rückt seine Stelle nach, oder
        /// wählt, wenn es entfernt wurde, das Element, das an seine Stelle tritt (sonst das letzte).
        /// </summary>
        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int position = currentPosition;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewStartingIndex >= 0 && e.NewStartingIndex <= position)
                    {
                        position += e.NewItems.Count;
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (e.OldStartingIndex >= 0 && e.OldStartingIndex < position && !e.OldItems.Contains(currentItem))
                    {
                        position -= e.OldItems.Count;
                    }

                    break;

                default:
                    // Ersetzen, Verschieben, Neu laden: das Element behalten, wo es noch da ist.
                    if (currentItem != null && source.Contains(currentItem))
                    {
                        position = source.IndexOf(currentItem);
                    }

                    break;
            }

            if (position >= source.Count)
            {
                position = source.Count - 1;
            }

            var item = position >= 0 ? source[position] : null;
            bool changed = !Equals(item, currentItem);
            currentPosition = position;
            currentItem = item;

            OnCollectionChanged(e);

            if (changed)
            {
                // Das bisherige Element ist nicht mehr da; ein Abbruch ist deshalb nicht möglich.
                if (CurrentChanging != null)
                {
                    CurrentChanging(this, new CurrentChangingEventArgs(false));
                }

                SetCurrent(item, position);
            }
        }

        /// <summary>
        /// Ohne Sortieren und Filtern gibt es nichts aufzuschieben.
        /// </summary>
        private sealed class DeferRefreshHandle : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
