/*
 * Builds one AddPointAreaViewModel for each edge of a closed ring of PointViewModels, each area
 * owning four corner points placed around the segment between its two endpoints. The collection
 * follows add and remove events on the source point collection, and its InsertItem and RemoveItem
 * overrides relink neighbouring areas so that each area's P2 equals the next area's P1, wrapping
 * from the last area to the first. Each area listens to PropertyChanged on both endpoints and
 * recomputes its corners whenever either one changes. InsertNewPoint adds a point to the source
 * collection, and the resulting CollectionChanged event creates the matching area here.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;

namespace QUAREFEN.Funkspiel.ViewModel
{
    /// <summary>
    /// Ring of edge areas kept in step with Model; Model must not be null because its
    /// CollectionChanged is subscribed in the constructor.
    /// </summary>
    public class AddPointAreaCollectionViewModel : ObservableCollection<AddPointAreaViewModel>
    {
        public PointCollectionViewModel Model { get; set; }

        public AddPointAreaCollectionViewModel(PointCollectionViewModel points)
        {
            this.Model = points;

            PointViewModel first = null;
            // `last` holds the very first point of the sequence, while `first` trails one step
            // behind as the previously visited point.
            PointViewModel last = null;

            foreach (var point in points)
            {
                if (last == null)
                    last = point;

                if (first != null)
                    this.Add(new AddPointAreaViewModel(first, point));

                first = point;
            }

            // This adds the closing pair (last visited, first point), so points A, B and C give
            // (A,B), (B,C) and (C,A) before InsertItem relinks them; a single point A gives (A,A),
            // and an empty collection gives no area.
            if (first != null && last != null)
                this.Add(new AddPointAreaViewModel(first, last));

            points.CollectionChanged += this.points_CollectionChanged;
        }

        void points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored; Replace, Move and Reset leave the areas unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var index = e.NewStartingIndex;

                PointViewModel p = null;
                // When there are no areas yet, the new point pairs with Model[0], which exists
                // because the point has already been inserted.
                if (this.Count == 0){
                    p = this.Model[0];
                }
                else if (index == 0) {
                    p = this[0].P1;
                }
                else {
                    p = this[index - 1].P2;
                }

                foreach (var newItem in e.NewItems) {
                    // Each new area starts as (new point, p); InsertItem then overwrites the
                    // neighbours' endpoints so the ring stays closed.
                    this.Insert(index, new AddPointAreaViewModel(newItem as PointViewModel, p));
                    index++;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // One area is removed at the old index for each removed point, since area i starts
                // at point i.
                foreach (var oldItem in e.OldItems)
                    this.RemoveAt(e.OldStartingIndex);
            }
        }

        protected override void InsertItem(int index, AddPointAreaViewModel item)
        {
            // The base insert runs first so that Count and the neighbour indices already include
            // the new item.
            base.InsertItem(index, item);
            item.Parent = this;

            // Index 0 wraps to the last area: the area before the new one must end where the new
            // one starts.
            if (index == 0)
                this[this.Count - 1].P2 = item.P1;
            else
                this[index - 1].P2 = item.P1;

            // If the item is last, the first area is the one that follows it, so its P1 takes the
            // new item's P2.
            if (index == this.Count-1)
                this[0].P1 = item.P2;
            else
                this[index+1].P1 = item.P2;
        }

        /// <summary>
        /// Closes the gap left by the removed area. Removing the first or last area relinks the
        /// last area's end to the first area's start. The removed area lets go of its points.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            // Clearing P1 and P2 through the setters detaches the PropertyChanged handlers, so the
            // removed area no longer reacts to point moves.
            this[index].Parent = null;
            this[index].P1 = null;
            this[index].P2 = null;
            base.RemoveItem(index);

            if (this.Count == 0)
                return;

            // index == Count means the last area was removed; in both wrap cases the new last area
            // is joined to the first.
            if (index == this.Count || index == 0)
                this[this.Count - 1].P2 = this[0].P1;
            else
                this[index - 1].P2 = this[index].P1;
        }
    }

    /// <summary>
    /// Quadrilateral-like marker around one edge: its four Points are moved by ReCalc relative to
    /// P1, P2 and size.
    /// </summary>
    public class AddPointAreaViewModel
    {
        /// <summary>
        /// Distance used both along the edge and sideways when placing corners; the default is 5.
        /// </summary>
        private Double size = 5d;

        private PointViewModel _NOTUSE_P1;
        public PointViewModel P1
        {
            get { return this._NOTUSE_P1; }
            set
            {
                // Returning on the same value avoids subscribing the handler twice to one point.
                if (this._NOTUSE_P1 == value) {
                    return;
                }

                if (this._NOTUSE_P1 != null)
                    this._NOTUSE_P1.PropertyChanged -= this.p_PropertyChanged;

                this._NOTUSE_P1 = value;

                if (this._NOTUSE_P1 != null)
                    this._NOTUSE_P1.PropertyChanged += this.p_PropertyChanged;

                this.ReCalc();
            }
        }
        private PointViewModel _NOTUSE_P2;
        public PointViewModel P2
        {
            get { return this._NOTUSE_P2; }
            set
            {
                if (this._NOTUSE_P2 == value) {
                    return;
                }

                if (this._NOTUSE_P2 != null)
                    this._NOTUSE_P2.PropertyChanged -= this.p_PropertyChanged;

                this._NOTUSE_P2 = value;

                if (this._NOTUSE_P2 != null)
                    this._NOTUSE_P2.PropertyChanged += this.p_PropertyChanged;


                this.ReCalc();
            }
        }

        public AddPointAreaCollectionViewModel Parent { get; set; }

        public PointCollectionViewModel Points { get; private set; }

        /// <summary>
        /// Four placeholder points are created once and then only moved, so Points always has
        /// exactly four entries.
        /// </summary>
        public AddPointAreaViewModel(PointViewModel p1, PointViewModel p2, Double size = 5d)
        {
            this.size = size;
            this.Points = new PointCollectionViewModel();
            this.Points.Parent = this;
            this.Points.CanReCalcPosition = false;

            for (var ia = 0; ia < 4; ia++)
                this.Points.Add(new PointViewModel(0, 0));

            this.P1 = p1;
            this.P2 = p2;
        }

        private void p_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.ReCalc();
        }

        private void ReCalc()
        {
            // Corners stay where they are until both endpoints are set.
            if (this.P1 == null || this.P2 == null)
                return;

            var p1 = new Vector(this.P1.X, this.P1.Y);
            var p2 = new Vector(this.P2.X, this.P2.Y);

            var n = p2 - p1;
            n.Normalize();

            var n1 = RotationHelper.RotateVector(90d, n);
            var n2 = RotationHelper.RotateVector(-90d, n);

            // With P1=(0,0), P2=(10,0) and size 5, n=(1,0), so p3 and p4 lie at (5,0) plus 5 times
            // the two RotateVector results.
            var p3 = p1 + (n * this.size) + (n1 * this.size);
            var p4 = p1 + (n * this.size) + (n2 * this.size);

            // The direction is reversed so the two corners near P2 are stepped inward from P2
            // toward P1.
            n = p1 - p2;
            n.Normalize();
            n1 = RotationHelper.RotateVector(90d, n);
            n2 = RotationHelper.RotateVector(-90d, n);

            var p5 = p2 + (n * this.size) + (n1 * this.size);
            var p6 = p2 + (n * this.size) + (n2 * this.size);

            this.Points[0].MoveTo(p3.X, p3.Y);
            this.Points[1].MoveTo(p4.X, p4.Y);
            this.Points[2].MoveTo(p5.X, p5.Y);
            this.Points[3].MoveTo(p6.X, p6.Y);
        }

        /// <summary>
        /// P2's Parent must be a PointCollectionViewModel; inserting at P2's index puts the new
        /// point between P1 and P2 in ring order.
        /// </summary>
        public void InsertNewPoint(Point point)
        {
            var points = this.P2.Parent as PointCollectionViewModel;

            points.Insert(points.IndexOf(this.P2), 
                          new RegionPointViewModel(point));
        }

        public override string ToString()
        {
            return String.Format("({0};{1})", this.P1, this.P2);
        }
    }
}
