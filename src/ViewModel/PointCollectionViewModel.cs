using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
	/// <summary>
	/// Mirrors a PointCollection as PointViewModels. While CanReCalcPosition is true, it shifts the
	/// points so the smallest X and Y are 0 and carries that offset in Position. Maximum is kept at
	/// Position plus Size.
	/// </summary>
	public class PointCollectionViewModel : ObservableCollection<PointViewModel>
	{
		#region Properties
		/// <summary>
		/// Top Parent (RegionView | RegionViewModel)
		/// </summary>
		public object Parent { get; set; }
		/// <summary>
		/// Minimale Position
		/// </summary>
		public PointViewModel Position { get; private set; }
		/// <summary>
		/// Maximale Position
		/// </summary>
		public PointViewModel Maximum { get; private set; }
		/// <summary>
		/// Größe des Bereiches
		/// </summary>
		public PointViewModel Size { get; private set; }
		/// <summary>
		/// Single Point collection.  Required because we want to know when the other points have been changed.
		/// </summary>
		private PointCollection _NOTUSE_Model;
		/// <summary>
		/// Underlying Model
		/// </summary>
		public PointCollection Model
		{
			set
			{
				if (_NOTUSE_Model == value)
					return;

				if (_NOTUSE_Model != null)
					_NOTUSE_Model.Changed -= Model_Changed;

				// Assign value
				_NOTUSE_Model = value;

				// Initialize; a null model has nothing to sync.
				if (value != null)
					Model_Changed(null, null);

				if (value != null)
					value.Changed += Model_Changed;
			}
			get
			{
				return _NOTUSE_Model;
			}
		}

		/// <summary>
		/// Bereiche sollen nicht immer verschoben werden.
		/// </summary>
		public bool CanReCalcPosition { get; set; }
		#endregion

		#region Constructor
		public PointCollectionViewModel(PointCollection model)
			: this()
		{
			Model = model;

			ReCalcPosition();
			ReCalcSize();
		}

		public PointCollectionViewModel() :
			base()
		{
			this.CanReCalcPosition = true;

			// This runs before Position, Maximum and Size exist. It only works because the new
			// collection is empty, so no InsertItem and no ReCalcSize happens yet.
			this.Model = new PointCollection();
			this.Position = new PointViewModel(new Point());
			this.Maximum = new PointViewModel(new Point());
			this.Size = new PointViewModel(new Point());

			_ignorePositionChange = false;

			// Events
			this.Position.PropertyChanged += new PropertyChangedEventHandler(PositionChanged);
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Syncs by index: existing view models are reused, missing ones are appended and extras
		/// are removed from the end. A model of 5 points over 3 items updates 3 and adds 2.
		/// </summary>
		protected virtual void Model_Changed(object sender, EventArgs e)
		{
			for (int i = 0; i < this.Model.Count; i++)
			{
				Point p = this.Model[i];

				if (this.Count <= i)
					this.Add(new PointViewModel(p));
				else
					this[i].Model = p;
			}

			while (this.Count > this.Model.Count)
			{
				this.RemoveAt(this.Count - 1);
			}
		}

		/// <summary>
		/// Override to Assign the View as Parent of PointViewModel.
		/// </summary>
		/// <param name="index">Index</param>
		/// <param name="item">PointViewModel</param>
		protected override void InsertItem(int index, PointViewModel item)
		{
			base.InsertItem(index, item);

			// Assign the View as Parent
			item.Parent = this;
			item.PropertyChanged += new PropertyChangedEventHandler(Item_PropertyChanged);

			ReCalcSize();
		}
		/// <summary>
		/// Override to remove the its parent.
		/// </summary>
		/// <param name="index">index to remove</param>
		protected override void RemoveItem(int index)
		{
			PointViewModel e = this[index];

			base.RemoveItem(index);

			e.PropertyChanged -= new PropertyChangedEventHandler(Item_PropertyChanged);
			// Clear the Parent
			e.Parent = null;

			// The remaining points give Position and Size anew, in the order of Item_PropertyChanged.
			ReCalcPosition();
			ReCalcSize();
		}

		#endregion

		#region Methods
		/// <summary>
		/// Change to any Item.  X or Y--> Recalc Position and Size
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">PropertyChanged</param>
		void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "X":
				case "Y":
					// Position comes first because ReCalcSize reads the already shifted points.
					ReCalcPosition();
					ReCalcSize();
					break;
			}
		}

		/// <summary>
		/// Set while ReCalcPosition moves points, so X/Y changes raised by those moves return early
		/// instead of shifting again.
		/// </summary>
		private bool _ignorePositionChange;

		/// <summary>
		/// Die Region neu anordnen.  Links/Oben immer 0
		/// </summary>
		private void ReCalcPosition()
		{
			// Poisition darf nicht geändert werden. Without points there is no minimum to shift
			// by, and Position stays as it is.
			if (_ignorePositionChange || !CanReCalcPosition || this.Count == 0)
				return;

			// Points (20,30), (120,30), (20,130) give x=20, y=30. They become (0,0), (100,0),
			// (0,100) and Position grows by (20,30).
			double x = int.MaxValue;
			double y = int.MaxValue;

			foreach (PointViewModel p in this)
			{
				x = Math.Min(x, p.X);
				y = Math.Min(y, p.Y);
			}

			_ignorePositionChange = true;

			foreach (PointViewModel p in this)
			{
				p.Move(-x, -y);
			}

			_ignorePositionChange = false;

			// Position takes the shift, so the absolute location stays the same. A second run
			// finds a minimum of 0 and changes nothing.
			this.Position.X += x;
			this.Position.Y += y;
		}

		/// <summary>
		/// Only Position is watched here; Size changes update Maximum directly in ReCalcSize.
		/// </summary>
		void PositionChanged(object sender, PropertyChangedEventArgs e)
		{
			// Neu anordnen
			switch (e.PropertyName)
			{
				case "X":
				case "Y":
					ReCalcMaximum();
					break;
			}
		}

		/// <summary>
		/// Berechne das Maximum anhand der Position und der Größe.
		/// </summary>
		private void ReCalcMaximum()
		{
			Maximum.X = Position.X + Size.X;
			Maximum.Y = Position.Y + Size.Y;
		}

		/// <summary>
		/// Nachdem die Position neu informiert wurde,
		/// muss nach der Größe des Bereiches prüfen.
		/// </summary>
		private void ReCalcSize()
		{
			// Size is the largest coordinate, which equals the extent only while the points start
			// at 0. In the example above Size is (100,100). Without points Size is (0,0).
			double maxX = this.Count == 0 ? 0 : int.MinValue;
			double maxY = this.Count == 0 ? 0 : int.MinValue;

			foreach (PointViewModel p in this)
			{
				maxX = Math.Max(maxX, p.X);
				maxY = Math.Max(maxY, p.Y);
			}

			this.Size.X = maxX;
			this.Size.Y = maxY;
			this.Maximum.X = Position.X + Size.X;
			this.Maximum.Y = Position.Y + Size.Y;
		}
		#endregion
	}
}
