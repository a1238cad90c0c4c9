/*
 * Provides the backup tab's list of Backup entries. The list is filled once in the constructor
 * with timestamps spaced about six hours apart, from a fixed start up to ten minutes before now.
 * The IRibbonTabSubViewModel members are plain properties, and activation does nothing.
 */
namespace QUAREFEN.Funkspiel.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Controls.Ribbon;
    using Common;
    using Workspace.ViewModel;


    internal class BackupViewModel : WorkspaceViewModel, IRibbonTabSubViewModel
    {

        #region Konstruktoren

        public BackupViewModel()
        {
            Backups = new ObservableCollection<Backup>();

            var firstBackup = new DateTime(2011, 10, 14, 18, 5, 31);

            var now = DateTime.Now.Subtract(new TimeSpan(0, 10, 0));
            var currentPast = firstBackup;
            var randomizer = new Random();
            while(currentPast < now)
            {
                // NextDouble times 5, truncated, gives 0 to 4, so each step adds six hours plus 40
                // to 44 seconds. An entry at 12:00:00 with offset 3 is followed by one at
                // 18:00:43.
                var offset = (int)(randomizer.NextDouble() * 5);

                Backups.Add(new Backup(currentPast));

                currentPast = currentPast.AddHours(6).AddSeconds(40 + offset);
            }

        }

        #endregion

        #region Eigenschaften

        public ObservableCollection<Backup> Backups { get; set; }

        #region IRibbonTabSubViewModel

        public RibbonTab Tab { get; set; }

        public LstWindowViewModel LstViewModel { get; set; }

        public RibbonView RibbonView { get; set; }

        #endregion

        #endregion

        #region Methoden

        #region IRibbonTabSubViewModel

        public void Activate() {}

        public void Deactivate() {}

        #endregion
        #endregion

    }
}
