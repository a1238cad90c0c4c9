using System.Collections.ObjectModel;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Workspace.Model
{
    /// <summary>
    /// Verwaltet die geöffneten Arbeitsbereiche.
    /// </summary>
    public class WorkspaceManager
    {
        public WorkspaceManager()
        {
            WorkspaceList = new ObservableCollection<WorkspaceViewModel>();
        }

        /// <summary>
        /// Die Arbeitsbereiche in der Reihenfolge ihres Hinzufügens
        /// </summary>
        public ObservableCollection<WorkspaceViewModel> WorkspaceList { get; private set; }

        /// <summary>
        /// Fügt einen Arbeitsbereich hinten an.
        /// </summary>
        public void Add(WorkspaceViewModel workspace)
        {
            WorkspaceList.Add(workspace);
        }
    }
}
