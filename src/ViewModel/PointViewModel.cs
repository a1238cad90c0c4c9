/*
 * Wraps a WPF Point as a bindable view model whose X and Y are relative to a parent collection.
 * Point is a struct, so each coordinate setter replaces Model with a new Point and raises
 * PropertyChanged only when the value really changes. The absolute coordinates add or subtract the
 * parent's Position, so Parent must be set before they are used. Move and MoveTo go through X and
 * Y so that listeners are notified.
 */
using System.ComponentModel;
using System.Windows;

namespace QUAREFEN.Funkspiel.ViewModel {
    public class PointViewModel : INotifyPropertyChanged {
        private PointCollectionViewModel _NOTUSE_Parent;

        public Point Model { get; set; }

        public virtual PointCollectionViewModel Parent {
            get {return _NOTUSE_Parent;}
            set {
				if (_NOTUSE_Parent == value) {
					return;
				}
				_NOTUSE_Parent = value;
			}
        }

        public double X {
			get {return Model.X;}
			set {
				// NaN becomes 0, so an incoming NaN counts as no change when X is already 0.
				value = double.IsNaN(value) ? 0.0 : value;
				if (Model.X == value) {
					return;
				}
				Model = new Point(value, Model.Y);
				OnPropertyChanged("X");
			}
        }

        public double Y {
			get {return Model.Y;}
			set {
				value = double.IsNaN(value) ? 0.0 : value;
				if (Model.Y == value) {
					return;
				}
				Model = new Point(Model.X, value);
				OnPropertyChanged("Y");
			}
        }

        public double AbsoluteX {
            // With parent Position (10,5) and X 3, AbsoluteX is 13, and setting AbsoluteX to 20
            // stores X as 17.
            get {return Parent.Position.X + X;}
			set {X = value - Parent.Position.X;}
        }

        public double AbsoluteY {
            get {return Parent.Position.Y + Y;}
			set {Y = value - Parent.Position.Y;}
        }

        public PointViewModel()
            : this(new Point()) {
        }

		public PointViewModel(Point model) {
            Model = model;
		}

		public PointViewModel(double x, double y)
            : this(new Point(x, y)) {
        }

        public void Move(double xOffset, double yOffset) {
            // Each axis is set on its own, so one move can raise two notifications, X before Y.
            X += xOffset;
            Y += yOffset;
        }

        public void MoveTo(double x, double y) {
            X = x;
            Y = y;
        }

        public void MoveTo(PointViewModel point) {
            X = point.X;
            Y = point.Y;
        }

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName) {
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
