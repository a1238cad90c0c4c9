/*
 * Wraps another workspace view model: it shows that workspace's display name as caption and passes
 * its close request to this wrapper's own OnRequestClose handler.
 */
using QUAREFEN.Workspace.ViewModel;
using System;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class TransparentWindowViewModel : WorkspaceViewModel
    {
        public WorkspaceViewModel Workspace
        {
            get;
            private set;
        }

        public string Caption
        {
            get
            {
                return Workspace.DisplayName;
            }
        }

        public TransparentWindowViewModel(WorkspaceViewModel viewModel)
        {
            Workspace = viewModel;
            Workspace.RequestClose += new EventHandler(OnRequestClose);
        }

        public void WaitForClose()
        {
            // Waits in the wrapped view's WaitForClose only when it implements ICloseableView;
            // otherwise returns at once.
            if (Workspace is ICloseableView)
            {
                (Workspace as ICloseableView).WaitForClose();
            }
        }
    }
}
