/*
 * Exposes a warning's title, text, publisher and state by passing each straight through to the
 * Warning model. When it is built with the parameterless constructor, it also offers the
 * selectable states from the global cache.
 */
using System.Collections.Generic;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.ViewModel
{
	#region public class WarningViewModel : SortableRepositoryItemViewModel<Warning>
	public class WarningViewModel : SortableRepositoryItemViewModel<Warning>
	{
		#region public string Title
		public string Title
		{
			get
			{
				return Model.Title;
			}
			set
			{
				Model.Title = value;
			}
		}
		#endregion

		#region public string Text
		public string Text
		{
			get
			{
				return Model.Text;
			}
			set
			{
				Model.Text = value;
			}
		}
		#endregion

		#region public string Publisher
		public string Publisher
		{
			get
			{
				return Model.Publisher;
			}
			set
			{
				Model.Publisher = value;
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
				// Writes straight to the model; no change event is raised here.
				Model.State = value;
			}
		}
		#endregion

		#region public List<WarningState> AllStates
		public List<WarningState> AllStates
		{
			get;
			private set;
		}
		#endregion

		#region public WarningViewModel()
		public WarningViewModel()
		{
			Model = new Warning();
			AllStates = GlobalRepositoryCache.WarningStates;
		}
		#endregion

		#region public WarningViewModel(int region)
		public WarningViewModel(int region)
		{
			// Creates the model for the given region Id; AllStates is filled only by the
			// parameterless constructor.
			Model = new Warning(region);
		}
		#endregion
	}
	#endregion
}
