/*
 * Base for workspaces shown as ribbon tabs: the main window assigns Tab and LstViewModel and
 * listens to IsSelectedChanged to make the selected one current. Tab setup runs through
 * InitializeTab, guarded by isTabInitialized both in the Tab setter and in Activate, so it happens
 * once. Activate and Deactivate only track isActivated here; subclasses extend them.
 */
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class LstWindowWorkspaceViewModel : WorkspaceViewModel
    {
        private bool _NOTUSE_IsSelected;
        private RibbonTab _NOTUSE_Tab;

        protected bool isActivated;
        protected bool isTabInitialized;

        public bool IsSelected
        {
            get { return _NOTUSE_IsSelected; }
            set
            {
                // IsSelectedChanged is raised only on a real change, after the property
                // notification.
                if (_NOTUSE_IsSelected == value) return;
                _NOTUSE_IsSelected = value;
                OnPropertyChanged("IsSelected");
                OnIsSelectedChanged();
            }
        }

        public virtual RibbonTab Tab
        {
            get { return _NOTUSE_Tab; }
            set
            {
                if (_NOTUSE_Tab == value) return;
                _NOTUSE_Tab = value;
                // Only a non-null tab triggers setup, and only while setup has not yet run.
                if (value != null && !isTabInitialized) InitializeTab();
            }
        }

        public virtual LstWindowViewModel LstViewModel { get; set; }

        /// <summary>
        /// Overrides call the base to set the flag; without it every Tab assignment or Activate
        /// would run setup again.
        /// </summary>
        protected virtual void InitializeTab()
        {
            isTabInitialized = true;
        }

        public virtual void Activate()
        {
            if (Tab != null && !isTabInitialized) InitializeTab();
            isActivated = true;
        }

        public virtual void Deactivate()
        {
            isActivated = false;
        }

        public delegate void IsSelectedChangedEventHandler(LstWindowWorkspaceViewModel sender);
        public event IsSelectedChangedEventHandler IsSelectedChanged;
        protected void OnIsSelectedChanged()
        {
            if (IsSelectedChanged != null)
                IsSelectedChanged(this);
        }

        public virtual void OnClosed()
        {
        }

        /// <summary>
        /// Moves focus to the next element and then back to the one focused before, so the focused
        /// ribbon element loses and regains focus; Tab must be inside a window.
        /// </summary>
        protected void ResetFocusForRibbonButton()
        {
            IInputElement focusedElement = FocusManager.GetFocusedElement(Window.GetWindow(Tab));
            if (focusedElement is FrameworkElement)
                (focusedElement as FrameworkElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            if (focusedElement != null)
                focusedElement.Focus();
        }
    }
}
