/*
 * Keeps a static list of region points and snaps a point's absolute coordinates to those of nearby
 * points. A point joins the shared AllPoints list when it gets a Parent and leaves it when Parent
 * is set to null. Snap therefore compares only against points that currently belong to a
 * collection. Holding either Alt key skips snapping.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QUAREFEN.Funkspiel.ViewModel
{
	#region internal class RegionPointViewModel : PointViewModel
	internal class RegionPointViewModel : PointViewModel
	{
		#region public static List<RegionPointViewModel> AllPoints
		public static List<RegionPointViewModel> AllPoints = new List<RegionPointViewModel>();
		#endregion

		#region public override PointCollectionViewModel Parent { get; set; }
		public override PointCollectionViewModel Parent
		{
			get { return base.Parent; }
			// The base parent is stored first and then list membership is updated; the Contains
			// check keeps a point from being listed twice when it is given a parent again.
			set
			{
				base.Parent = value;
				if (value == null)
				{
					AllPoints.Remove(this);
				}
				else
				{
					if (!AllPoints.Contains(this)) AllPoints.Add(this);
				}
			}
		}
		#endregion

		#region public RegionPointViewModel() : this(new Point())
		public RegionPointViewModel()
			: this(new Point())
		{

		}
		#endregion

		#region public RegionPointViewModel(Point model) : base(model)
		public RegionPointViewModel(Point model)
			: base(model)
		{

		}
		#endregion

		#region public RegionPointViewModel(double x, double y) : this(new Point(x,y))
		public RegionPointViewModel(double x, double y)
			: this(new Point(x, y))
		{

		}
		#endregion

		public void Snap()
		{
			if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
				return;
			foreach (var pt in AllPoints)
			{
				if (pt == this)
					continue;
				// Each axis is tested on its own against every other point, with a threshold of
				// less than 10. For example, AbsoluteX 103 next to a point at 95 becomes 95, and a
				// later match in the list can overwrite an earlier one.
				if (System.Math.Abs(AbsoluteX - pt.AbsoluteX) < 10)
					AbsoluteX = pt.AbsoluteX;
				if (System.Math.Abs(AbsoluteY - pt.AbsoluteY) < 10)
					AbsoluteY = pt.AbsoluteY;
			}
		}
	}
	#endregion
}
