/*
 * Does the same point syncing as the base class but creates RegionPointViewModel items. The base
 * constructors set Model, which calls this override, so even the first points are
 * RegionPointViewModel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace QUAREFEN.Funkspiel.ViewModel
{
	class RegionPointCollectionViewModel : PointCollectionViewModel
	{
		#region Constructor
		public RegionPointCollectionViewModel(PointCollection model)
			: base(model)
		{
		}
		#endregion

		#region Overrides
		protected override void Model_Changed(object sender, EventArgs e)
		{
			for (int i = 0; i < this.Model.Count; i++)
			{
				Point p = this.Model[i];

				if (this.Count <= i)
					this.Add(new RegionPointViewModel(p));
				else
					this[i].Model = p;
			}

			while (this.Count > this.Model.Count)
			{
				this.RemoveAt(this.Count - 1);
			}
		}
		#endregion
	}
}
