/*
 * Ribbon sub-view for mission settings. On Activate it builds a ribbon group with a save button
 * once, adds the group to Tab, and loads the mission text and repository mode from
 * ConfigurationService. Deactivate removes the group again, and Save writes both values back. Tab
 * must be set before Activate is called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls.Ribbon;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class MissionSetupViewModel : WorkspaceViewModel, IRibbonTabSubViewModel
    {
        /// <summary>
        /// Created on the first Activate and reused afterwards, so Deactivate and Activate move the
        /// same group in and out of Tab.
        /// </summary>
        private RibbonGroup actionGroup;

        private string _NOTUSE_MissionText;
        public string MissionText
        {
            get { return _NOTUSE_MissionText; }
            set
            {
                if (_NOTUSE_MissionText == value) {
                    return;
                }

                _NOTUSE_MissionText = value;
                OnPropertyChanged("MissionText");
            }
        }

        public Command SaveCommand { get; private set; }

        /// <summary>
        /// Service dealing with the configuration.
        /// </summary>
        public ConfigurationService Service
        {
            // Resolved from ServiceFactory on every access rather than cached.
            get { return ServiceFactory.Get<ConfigurationService>(); }
        }

        private bool _NOTUSE_IsSimpleMode;
        /// <summary>
        /// Loaded as the opposite of IsComplexMode, but only this flag is saved.
        /// </summary>
        public bool IsSimpleMode
        {
            get { return _NOTUSE_IsSimpleMode; }
            set
            {
                if (_NOTUSE_IsSimpleMode == value) {
                    return;
                }

                _NOTUSE_IsSimpleMode = value;
                OnPropertyChanged("IsSimpleMode");
            }
        }

        private bool _NOTUSE_IsComplexMode;
        public bool IsComplexMode
        {
            get { return _NOTUSE_IsComplexMode; }
            set
            {
                if (_NOTUSE_IsComplexMode == value) {
                    return;
                }

                _NOTUSE_IsComplexMode = value;
                OnPropertyChanged("IsComplexMode");
            }
        }

        public MissionSetupViewModel()
        {
            // The command ignores its parameter and always saves both settings.
            this.SaveCommand = new Command(p => Save());
        }

        private void InitializeTab()
        {
            this.actionGroup = new RibbonGroup();
            this.actionGroup.Header = "Aktionen";

            var save = new RibbonButton();
            save.Label = "Speichern";
            save.LargeImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/brariZo;component/Resources/Images/save_big.png", UriKind.Absolute));
            save.Command = this.SaveCommand;

            this.actionGroup.Items.Add(save);
        }


        public void Activate()
        {
            if (this.actionGroup == null)
                this.InitializeTab();

            // A NullReferenceException follows if Tab has not been assigned yet.
            this.Tab.Items.Add(this.actionGroup);

            // Load the info
            this.MissionText = this.Service.Get(ConfigurationKey.MissionText);
            // Only the exact case-sensitive text "True" means simple mode; null, "true" or any
            // other value gives complex mode.
            this.IsSimpleMode = Boolean.TrueString.Equals(this.Service.Get(ConfigurationKey.IsSimpleRepository));
            this.IsComplexMode = !this.IsSimpleMode;
        }

        public void Deactivate()
        {
            this.Tab.Items.Remove(this.actionGroup);
        }

        public RibbonTab Tab { get; set; }
        public LstWindowViewModel LstViewModel { get; set; }
        public RibbonView RibbonView { get; set; }

        private void Save()
        {
            this.Service.Set(ConfigurationKey.MissionText, this.MissionText);
            // bool.ToString writes "True" or "False", which matches the comparison in Activate.
            this.Service.Set(ConfigurationKey.IsSimpleRepository, this.IsSimpleMode.ToString());
        }
    }
}
