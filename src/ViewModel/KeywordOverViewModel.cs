/*
 * Ribbon tab for editing keywords. The base HyperCacheRibbonTabViewModel supplies Service,
 * AutoSave, actionGroup and the isActivated flag. KeywordList is taken from GlobalRepositoryCache
 * on the first Activate. The New command adds an empty keyword with a fresh id, Save writes the
 * whole repository, and Refresh reloads the list through the service.
 */
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using QUAREFEN.Funkspiel.Model;
using QUAREFEN.Repository;
using QUAREFEN.Workspace.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class KeywordOverViewModel : HyperCacheRibbonTabViewModel<KeywordService>
    {
        #region Eigenschaften

        /// <summary>
        /// Die Liste für die zu konfigurierenden Items
        /// </summary>
        public KeywordRepositoryViewModel KeywordList
        {
            get;
            private set;
        }

        /// <summary>
        /// Command um ein neues Item hinzuzufügen
        /// </summary>
        public Command NewKeywordCommand
        {
            get;
            private set;
        }

        #endregion

        #region Konstruktor

        public KeywordOverViewModel()
            : base()
        {
            DisplayName = "Stichwörter";

            NewKeywordCommand = new Command((param) =>
                {
                    AddEmpty();
                });
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Fügt ein leeres Item ein
        /// </summary>
        private void AddEmpty()
        {
            // When the model is not a KeywordRepository, nothing is added.
            if (KeywordList.Model is KeywordRepository)
            {
                Keyword keyword = (KeywordList.Model as KeywordRepository).AddEmpty();

                // The id comes from the service after the repository creates the item, so the new
                // keyword carries it before any save.
                keyword.Id = Service.GetNewId();

                if (AutoSave) //Bei manueller Speicherung nicht hier speichern!
                {
                    Service.Save(keyword);
                }
            }
        }

        #endregion

        #region Überschreibungen

        protected override void Save()
        {
            // The base save runs first, then the whole repository, including new and edited
            // keywords, is passed to the service.
            base.Save();

            if (KeywordList.Model is KeywordRepository)
            {
                Service.Save(KeywordList.Model as KeywordRepository);
            }
        }

        protected override void InitializeTab()
        {
            base.InitializeTab();

            //Neues Item
            var btn = new RibbonButton();
            btn.Label = "Neues Stichwort";
            btn.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/new_big.png"));
            btn.Command = NewKeywordCommand;
            // actionGroup is created by base.InitializeTab, so that call must come first.
            actionGroup.Items.Add(btn);
        }

        public override void Activate()
        {
            if (isActivated)
            {
                return;
            }

            base.Activate();

            // Assigned only on the first activation; later calls return early above.
            KeywordList = GlobalRepositoryCache.KeywordViewModel;
        }

        protected override void Refresh()
        {
            // The returned list is not used here.
            Service.GetList(true);
        }

        #endregion
    }
}
