/*
 * Wraps a Region model and exposes its id, name and warning state. Assigning Model builds a
 * RegionPointCollectionViewModel over the region's points, and setting Points in turn creates a
 * matching AddPointAreas collection. Position, Maximum and Size are read through that point
 * collection, so they need Points to be set. Warnings for every region come from one shared
 * repository: each region filters it down to its own Id through FilteredWarnings and raises
 * WarningText whenever the repository changes. IsSelected, Angle and IsFixed are kept only in this
 * view model, not in the model.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{

	#region public class RegionViewModel : GenericViewModel<Region>
	[DebuggerDisplay("RegionViewModel: {Name}")]
	public class RegionViewModel : GenericViewModel<Region>
	{
		#region public int Id { get; set; }
		public int Id
		{
			get
			{
				return Model.Id;
			}
			set
			{
				Model.Id = value;
			}
		}
		#endregion

		#region public RegionCollectionViewModel Parent { get; set; }
		public RegionCollectionViewModel Parent { get; set; }
		#endregion

		#region public PointViewModel Position { get; set; }
		public PointViewModel Position
		{
			get
			{
				return Points.Position;
			}
			set
			{
				// Hands the new value to MoveTo on the existing position point instead of
				// replacing that object.
				Points.Position.MoveTo(value);
			}
		}
		#endregion

		#region public PointViewModel Maximum { get; }
		public PointViewModel Maximum
		{
			get { return Points.Maximum; }
		}
		#endregion

		#region public PointViewModel Size { get; }
		public PointViewModel Size
		{
			get { return Points.Size; }
		}
		#endregion

		#region public override Region Model
		public override Region Model
		{
			get
			{
				return base.Model;
			}
			set
			{
				// The base model is stored before Points is rebuilt. Each non-null Region gets a
				// fresh point collection whose Parent is this region; a null Region clears Points,
				// and the Points setter then builds AddPointAreas over null.
				base.Model = value;
				if (value != null)
				{
					Points = new RegionPointCollectionViewModel(value.Points);
					Points.Parent = this;
				}
				else
					Points = null;
			}
		}
		#endregion

		#region public string Name
		public string Name
		{
			get
			{
				return Model.Name;
			}
			set
			{
				Model.Name = value;
			}
		}
		#endregion

		#region public bool IsSelected
		bool _NOTUSE_IsSelected = false;
		public bool IsSelected
		{
			get
			{
				return _NOTUSE_IsSelected;
			}
			set
			{
				if (_NOTUSE_IsSelected == value) return;
				_NOTUSE_IsSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}
		#endregion

		#region public PointCollectionViewModel Points
		PointCollectionViewModel _NOTUSE_Points = null;
		public PointCollectionViewModel Points
		{
			get
			{
				return _NOTUSE_Points;
			}
			private set
			{
				if (_NOTUSE_Points == value) return;
				_NOTUSE_Points = value;
				OnPropertyChanged("Points");
				// A new AddPointAreas wrapper is created for every different collection, so the
				// two always stay paired; assigning the same instance again returns early and
				// keeps the old areas.
				AddPointAreas = new AddPointAreaCollectionViewModel(Points);
			}
		}
		#endregion

		#region public AddPointAreaCollectionViewModel AddPointAreas
		AddPointAreaCollectionViewModel _NOTUSE_AddPointAreas = null;
		public AddPointAreaCollectionViewModel AddPointAreas
		{
			get
			{
				return _NOTUSE_AddPointAreas;
			}
			private set
			{
				if (_NOTUSE_AddPointAreas == value) return;
				_NOTUSE_AddPointAreas = value;
				OnPropertyChanged("AddPointAreas");
			}
		}
		#endregion

		#region public WarningState State
		public WarningState State
		{
			get
			{
				return Model.State;
			}
			set
			{
				Model.State = value;
				OnPropertyChanged("State");
			}
		}
		#endregion

		#region public double Angle
		double _NOTUSE_Angle = 0d;
		public double Angle
		{
			get
			{
				return _NOTUSE_Angle;
			}
			set
			{
				if (_NOTUSE_Angle == value) return;
				_NOTUSE_Angle = value;
				OnPropertyChanged("Angle");
			}
		}
		#endregion

		#region public bool IsFixed
		bool _NOTUSE_IsFixed = false;
		public bool IsFixed
		{
			get
			{
				return _NOTUSE_IsFixed;
			}
			set
			{
				if (_NOTUSE_IsFixed == value) return;
				_NOTUSE_IsFixed = value;
				OnPropertyChanged("IsFixed");
			}
		}
		#endregion

		#region public RegionViewModel() : this(new Region(string.Empty))
		public RegionViewModel()
			: this(new Region(string.Empty))
		{

		}
		#endregion

		#region public RegionViewModel(Region model) : base(model)
		public RegionViewModel(Region model) : base(model)
		{
			// All regions share the one cached warning repository and subscribe to it weakly, so
			// WarningText refreshes on any change and a discarded region can still be collected.
			Warnings = GlobalRepositoryCache.WarningViewModel;
			CollectionChangedEventManager.AddHandler(Warnings, Warnings_CollectionChanged);
			// Setting State writes to the model and raises State. The constructor always replaces
			// whatever state the given Region carried with WarningState(0).
			State = new WarningState(0);
		}
		#endregion

		#region protected override void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
		protected override void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.Model_PropertyChanged(sender, e);
			// A State change on the model is also announced as StateColor, so bindings that derive
			// a color from the state refresh.
			if (e.PropertyName == "State")
				OnPropertyChanged("StateColor");
		}
		#endregion

		#region public string WarningText
		public string WarningText
		{
			get
			{
				// The count comes from the filtered view, so reading WarningText also resets that
				// view's filter to the current Id. For example, if three warnings exist and one
				// matches this Id, the singular text is returned.
				if (FilteredWarnings.Count == 0)
					return String.Format("Es sind keine Warnungen für {0} vorhanden:", Name);
				if (FilteredWarnings.Count == 1)
					return String.Format("Es ist 1 Warnung für {0} vorhanden:", Name);
				return String.Format("Es sind {0} Warnungen für {1} vorhanden:", FilteredWarnings.Count, Name);
			}
		}
		#endregion

		#region internal WarningRepositoryViewModel Warnings
		internal WarningRepositoryViewModel Warnings
		{
			get;
			set;
		}
		#endregion

		#region public ListCollectionView FilteredWarnings
		ListCollectionView _NOTUSE_FilteredWarnings = null;
		public ListCollectionView FilteredWarnings
		{
			get
			{
				// Each region has its own view over Warnings, so other regions' filters do not
				// change it; each read sets its filter to this region's current Id. The filter holds
				// the Id, not the region, since the repository holds the view.
				if (_NOTUSE_FilteredWarnings == null)
					_NOTUSE_FilteredWarnings = new ListCollectionView(Warnings);
				var warnings = _NOTUSE_FilteredWarnings;
				var id = Id;
				// Assigning Filter makes the view evaluate the whole repository again, so every
				// read of FilteredWarnings refilters all warnings against the Id captured just
				// above.
				warnings.Filter = warning => (warning as WarningViewModel).Model.Region == id;
				return warnings;
			}
		}
		#endregion

		#region private void Warnings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		private void Warnings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Any add, remove or reset in the shared repository raises WarningText on every
			// subscribed region, whether or not the warning belongs to it; the getter then
			// recounts through the filter.
			OnPropertyChanged("WarningText");
		}
		#endregion
	}
	#endregion
}
