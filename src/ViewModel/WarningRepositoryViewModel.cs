/*
 * Shared list of warning view models, with commands that create a warning for a region or delete
 * one.
 */
using System.Diagnostics;
using System.Windows.Input;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
	#region internal class WarningRepositoryViewModel : EntityRepositoryViewModel<Warning, WarningViewModel>
	[DebuggerDisplay("Count = {Count}")]
	internal class WarningRepositoryViewModel : EntityRepositoryViewModel<Warning, WarningViewModel>
	{
		#region public ICommand NewCommand
		public ICommand NewCommand
		{
			get;
			private set;
		}
		#endregion

		#region public ICommand DeleteCommand
		public ICommand DeleteCommand
		{
			get;
			private set;
		}
		#endregion

		#region public WarningRepositoryViewModel(WarningRepository repository) : base(repository)
		public WarningRepositoryViewModel(WarningRepository repository)
			: base(repository)
		{
			// NewCommand expects a RegionViewModel as its parameter and creates a Warning for that
			// region's Id; DeleteCommand removes the WarningViewModel passed as its parameter.
			NewCommand = new Command(p => Add(new Warning((p as RegionViewModel).Id)));
			DeleteCommand = new Command(p => Remove(p as WarningViewModel));
		}
		#endregion
	}
	#endregion
}
