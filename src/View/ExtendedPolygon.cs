using QUAREFEN.Funkspiel.ViewModel;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace QUAREFEN.Funkspiel.View
{
    /// <summary>
    /// Eine Erweiterung des Polygon, welche es erlaubt, die Punkte aus einer ViewModel-Collection auszulesen.
    /// </summary>
    class ExtendedPolygon : Shape
    {
        /// <summary>
        /// Das Dependency-Property für die Points
        /// </summary>
        public static DependencyProperty PointsProperty = DependencyProperty.RegisterAttached("Points",
            typeof(PointCollectionViewModel), typeof(ExtendedPolygon),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, (d, e) =>
                (d as ExtendedPolygon).OnPointsChanged(e.OldValue as PointCollectionViewModel)));

        #region Properties

        /// <summary>
        /// Gibt die Points, die als PointCollectionViewModel gecastet werden, zurück oder legt sie fest
        /// </summary>
        public PointCollectionViewModel Points
        {
            get { return GetValue(PointsProperty) as PointCollectionViewModel; }
            set { SetValue(PointsProperty, value); }
        }

        #endregion

        /// <summary>
        /// Initialisiert die ExtendedPolygon-Komponente. Die Points-Änderungen meldet der Callback
        /// des PointsProperty, der das Polygon nicht festhält, und neu gezeichnet wird nach jeder.
        /// </summary>
        public ExtendedPolygon()
        {
        }

        /// <summary>
        /// Wird beim Ändern der Points-Eigenschaft ausgeführt.
        /// </summary>
        /// <param name="oldPoints">Die bisherigen Points</param>
        private void OnPointsChanged(PointCollectionViewModel oldPoints)
        {
            // The previous collection and its points no longer redraw this polygon.
            if (oldPoints != null)
            {
                oldPoints.CollectionChanged -= Points_CollectionChanged;
                RemovePoints(oldPoints);
            }

            // With no collection there is nothing to subscribe to, and DefiningGeometry returns an
            // empty geometry.
            if (Points == null)
                return;

            Points.CollectionChanged += Points_CollectionChanged;
            // Points already in the collection also get a handler, so moving any of them triggers
            // a redraw.
            AddPoints(Points);
        }

        private void Points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove attach or detach per-point handlers. Replace, Move and Reset
            // still cause a redraw but leave the handlers unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
                AddPoints(e.NewItems);
            if (e.Action == NotifyCollectionChangedAction.Remove)
                RemovePoints(e.OldItems);

            InvalidateVisual();
        }

        private void AddPoints(IList list)
        {
            foreach (object o in list)
            {
                // Items without INotifyPropertyChanged are still drawn, but changes to them do not
                // trigger a redraw.
                if(o is INotifyPropertyChanged)
                {
                    (o as INotifyPropertyChanged).PropertyChanged += ExtendedPolygon_PropertyChanged;
                }
            }
        }

        private void RemovePoints(IList list)
        {
            foreach (object o in list)
            {
                if (o is INotifyPropertyChanged)
                {
                    (o as INotifyPropertyChanged).PropertyChanged -= ExtendedPolygon_PropertyChanged;
                }
            }
        }

        private void ExtendedPolygon_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on any point triggers a redraw, whatever the property name is.
            InvalidateVisual();
        }

        /// <summary>
        /// Wird über die Punkte-Collection aufgefüllt.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // Create a StreamGeometry to describe the polygon.
                StreamGeometry geometry = new StreamGeometry();

                if (Points == null || Points.Count == 0)
                    return geometry;

                // Open a StreamGeometryContext that can be used to describe this StreamGeometry 
                // object's contents.
                using (StreamGeometryContext ctx = geometry.Open())
                {
                    // Begin the figure at the first point. The figure is closed, so the line
                    // back to the first point is drawn automatically.
                    ctx.BeginFigure(this.Points[0].Model, true, true);

                    // Draw a line to the next specified point.
                    for(int i = 1; i < Points.Count; i++)
                    {
                        // Each point's Model serves as the vertex. With a single point, only the
                        // start of the figure is set.
                        ctx.LineTo(Points[i].Model, true, true);
                    }
                }

                 return geometry;
            }
        }
    }
}
