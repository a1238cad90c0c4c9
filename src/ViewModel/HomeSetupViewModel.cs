/*
 * Lets the user edit the home page caption and text. Activate adds a ribbon group with a Save
 * button, created on the first call, and loads both values from ConfigurationService. SaveCommand
 * writes them back, and Deactivate removes the group again. Tab must be set before Activate or
 * Deactivate is called.
 */
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Workspace.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class HomeSetupViewModel : WorkspaceViewModel, IRibbonTabSubViewModel
    {
        public ConfigurationService Service
        {
            get
            {
                // Fetched from ServiceFactory on every access rather than cached.
                return ServiceFactory.Get<ConfigurationService>();
            }
        }

        /// <summary>
        /// Befehl zum Sdpeichern der änderungen
        /// </summary>
        public Command SaveCommand
        {
            get;
            private set;
        }


        public HomeSetupViewModel()
            : base()
        {
            SaveCommand = new Command((p) =>
            {
                Save();
            });
        }

        /// <summary>
        /// Created on the first Activate and reused, so the same group object is added to and
        /// removed from Tab each time.
        /// </summary>
        private RibbonGroup actionGroup;

        private void InitializeTab()
        {
            actionGroup = new RibbonGroup();
            actionGroup.Header = "Aktionen";

            //Speichern
            var btn = new RibbonButton();
            btn.Label = "Speichern";
            btn.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/save_big.png"));
            btn.Command = SaveCommand;
            actionGroup.Items.Add(btn);
        }

        public string Caption
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }

        private void Save()
        {
            // Writes the current values as they are, including null if they were never loaded.
            Service.Set(ConfigurationKey.HomePageCaption, Caption);
            Service.Set(ConfigurationKey.HomePageText, Text);
        }

        public void Activate()
        {
            if (actionGroup==null)
            {
                InitializeTab();
            }

            Tab.Items.Add(actionGroup);

            // Loaded on each activation, which replaces any unsaved edits from an earlier visit.
            Caption = Service.Get(ConfigurationKey.HomePageCaption);
            Text = Service.Get(ConfigurationKey.HomePageText);
        }

        public void Deactivate()
        {
            // Removes the group added in Activate, leaving the tab for the next view.
            Tab.Items.Remove(actionGroup);
        }

        public RibbonTab Tab
        {
            get;
            set;
        }

        public LstWindowViewModel LstViewModel
        {
            get;
            set;
        }

        public RibbonView RibbonView
        {
            get;
            set;
        }
    }
}
