using QUAREFEN.Funkspiel.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace QUAREFEN.Funkspiel.View
{
    /// <summary>
    /// Ein View, das mehrere Regionen auf einem Canvas anzeigt.
    /// Im Grunde nichts anderes als ein ItemsControl, das allerdings nicht die gewünschte 
    /// Funktionalität aufwies.
    /// </summary>
    public partial class RegionCollectionView : UserControl
    {
        /// <summary>
        /// Dependency Property für die ItemSource der RegionCollectionView.
        /// </summary>
        public static DependencyProperty ItemsSourceProperty = DependencyProperty.RegisterAttached("ItemsSource",
            typeof(IList<RegionViewModel>), typeof(RegionCollectionView),
            new PropertyMetadata((d, e) =>
                (d as RegionCollectionView).OnItemsSourceChanged(e.OldValue as INotifyCollectionChanged)));

        #region Properties

        /// <summary>
        /// Gibt den ItemsSource, der als IList gecastet wird, zurück oder legt ihn fest.
        /// </summary>
        public IList<RegionViewModel> ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as IList<RegionViewModel>; }
            set { SetValue(ItemsSourceProperty, value); }
        }

        #endregion

        /// <summary>
        /// Initialisiert eine neue RegionCollectionView.
        /// </summary>
        public RegionCollectionView()
        {
            InitializeComponent();
            // IsSelecting is static, so this view receives selections from every RegionView, not
            // only its own children. It listens only while loaded, so a discarded view lets go.
            Loaded += (sender, e) => RegionView.IsSelecting += RegionView_IsSelecting;
            Unloaded += (sender, e) => RegionView.IsSelecting -= RegionView_IsSelecting;

            DataContextChanged += RegionCollectionView_DataContextChanged;
        }

        private void RegionCollectionView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The canvas is handed to the view model each time the DataContext becomes a
            // RegionCollectionViewModel.
            if (DataContext is RegionCollectionViewModel)
            {
                (DataContext as RegionCollectionViewModel).View = Canvas;
            }
        }

        /// <summary>
        /// Wird beim Ändern der ItemSource ausgeführt.
        /// </summary>
        /// <param name="oldItems">Die bisherige ItemSource</param>
        private void OnItemsSourceChanged(INotifyCollectionChanged oldItems)
        {
            // The regions of the previous list leave the canvas, and its changes are no longer
            // followed.
            if (oldItems != null)
                oldItems.CollectionChanged -= ItemsSource_CollectionChanged;
            Canvas.Children.Clear();

            // A list that does not raise CollectionChanged is ignored entirely, and none of its
            // regions are shown.
            if (!(ItemsSource is INotifyCollectionChanged))
                return;

            (ItemsSource as INotifyCollectionChanged).CollectionChanged += ItemsSource_CollectionChanged;
            // Items already present are added once here. Later additions arrive through
            // CollectionChanged.
            InsertItems(ItemsSource as IList);
        }

        /// <summary>
        /// Wird ausgeführt, falls der ItemSource selbst sich ändert.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove are mirrored on the canvas, and Reset (e.g. Clear) shows the list anew.
            // Replace and Move leave it unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    InsertItems(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveItems(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    Canvas.Children.Clear();
                    InsertItems(ItemsSource as IList);
                    break;
            }
        }

        /// <summary>
        /// Fügt die Items der KolllectionChanged zum Canvas hinzu.
        /// </summary>
        /// <param name="items"></param>
        private void InsertItems(IList items)
        {
            foreach (object o in items)
            {
                if (o is RegionViewModel)
                {
                    // Items that are not RegionViewModels are skipped. Left and Top follow
                    // Position, so Position (40, 25) places the region 40 units right and 25 units
                    // down.
                    RegionView region = new RegionView();

                    RegionViewModel rvm = o as RegionViewModel;
                    region.DataContext = rvm;
                    Canvas.Children.Add(region);
                    region.SetBinding(Canvas.LeftProperty, new Binding("Position.X") { Source = rvm});
                    region.SetBinding(Canvas.TopProperty, new Binding("Position.Y") { Source = rvm });
                }
            }
        }

        /// <summary>
        /// Entfernt die Items der KollectionChanged aus dem Canvas.
        /// </summary>
        /// <param name="items"></param>
        private void RemoveItems(IList items)
        {
            foreach (object o in items)
            {
                RegionViewModel pvm = o as RegionViewModel;
                if(pvm != null)
                {
                    // Every child of the canvas must be a RegionView for this cast. The break
                    // stops after the first match, which also avoids changing Children while
                    // enumerating it.
                    foreach(RegionView pv in Canvas.Children)
                    {
                        if(pv.DataContext == pvm)
                        {
                            Canvas.Children.Remove(pv);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DeselectAll raises this event with null, which clears the selected item.
        /// </summary>
        private void RegionView_IsSelecting(RegionViewModel region)
        {
            (DataContext as RegionCollectionViewModel).SelectedItem = region;
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The Grid and the Canvas both handle this press, and each one deselects every region.
            RegionView.DeselectAll();
        }
    }
}
