/*
 * Wraps one Keyword for list editing. Each setter writes to the model and, when
 * Configuration.AutoSave is on and the model reports IsDirty, saves it through KeywordService at
 * once. Otherwise changes wait for the tab-level save in KeywordOverViewModel. Icon reflects the
 * model's ChangeState and is refreshed when the model raises a ChangeState change.
 */
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Model;
using QUAREFEN.Repository;
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class KeywordViewModel : SortableRepositoryItemViewModel<Keyword>
    {
        /// <summary>
        /// ID des Stichworts
        /// </summary>
        public int Id
        {
            get
            {
                return Model.Id;
            }
            set
            {
                Model.Id = value;

                // The model's IsDirty decides whether a save is needed, so a write that leaves the
                // model clean causes no service call.
                if (AutoSave && Model.IsDirty)
                {
                    Service.Save(Model);
                }
            }
        }

        /// <summary>
        /// Das Stichwort
        /// </summary>
        public string Value
        {
            get
            {
                return Model.Value;
            }
            set
            {
                Model.Value = value;

                if (AutoSave && Model.IsDirty)
                {
                    Service.Save(Model);
                }
            }
        }

        /// <summary>
        /// Ergänzeden Information zum Stichwort
        /// </summary>
        public string Info
        {
            get
            {
                return Model.Info;
            }
            set
            {
                Model.Info = value;

                if (AutoSave && Model.IsDirty)
                {
                    Service.Save(Model);
                }
            }
        }

        /// <summary>
        /// Kurzschreibweise zum Service
        /// </summary>
        public KeywordService Service
        {
            get
            {
                // Fetched once from ServiceFactory and cached for the lifetime of this item.
                if (_NOTUSE_Service==null)
                {
                    _NOTUSE_Service = ServiceFactory.Get<KeywordService>();
                }
                return _NOTUSE_Service; 
            }
        }
        private KeywordService _NOTUSE_Service = null;

        #region Iconeigenschaften

        /// <summary>
        /// Bild für den Status
        /// </summary>
        public BitmapImage Icon
        {
            get
            {
                // A new BitmapImage is built on every read; Modified and New get their own images,
                // and every other state shows the saved image.
                switch (Model.ChangeState)
                {
                    case ChangeState.Modified:
                        return new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/edit.png"));
                    case ChangeState.New:
                        return new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/new.png"));
                    default:
                        return new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/save.png"));
                }
            }
        }

        /// <summary>
        /// Wenn true werden Änderungen bei Editierung direkt gespeichert
        /// </summary>
        public bool AutoSave
        {
            get
            {
                // Read from Configuration on each access, so switching AutoSave takes effect
                // without rebuilding the items.
                return Configuration.AutoSave;
            }
        }

        #endregion

        public KeywordViewModel()
            : base()
        {

        }

        public override void Delete()
        {
            // The base delete runs first; the service delete runs only with AutoSave, otherwise
            // removal waits for the repository save.
            base.Delete();

            if (AutoSave)
            {
                Service.Delete(Model);
            }
        }

        protected override void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Model_PropertyChanged(sender, e);

            // Icon depends on ChangeState, so the model's change is passed on as an Icon
            // notification.
            if (e.PropertyName == "ChangeState")
            {
                OnPropertyChanged("Icon");
            }
        }
    }
}
