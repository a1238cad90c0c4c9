/*
 * Holds the mission view models of one repository and hands each of them the shared user, keyword
 * and group lists, both when a list is replaced and when a mission is inserted. It also controls
 * an inline new-mission button. The button shows once loading has finished with no missions, and
 * hides as soon as a mission is inserted. Inserting also makes the new mission the collection
 * view's current item.
 */
using QUAREFEN.Funkspiel.Common;
using System;
using System.Windows;
using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.ViewModel
{
    class MissionRepositoryViewModel : EntityRepositoryViewModel<Mission, MissionViewModel>
    {
        private UserRepositoryViewModel _NOTUSE_AllUsers;
        private KeywordRepositoryViewModel _NOTUSE_AllKeywords;
        private GroupRepositoryViewModel _NOTUSE_AllGroups;

        private Visibility _NOTUSE_InlineNewButtonVisibility;

        /// <summary>
        /// Setting a different list pushes it to every mission already held, and InsertItem hands
        /// it to missions added later. This setter and those of AllKeywords and AllGroups raise no
        /// change notice.
        /// </summary>
        public UserRepositoryViewModel AllUsers
        {
            get
            {
                return _NOTUSE_AllUsers;
            }
            set
            {
                if (_NOTUSE_AllUsers == value)
                {
                    return;
                }

                _NOTUSE_AllUsers = value;

                foreach (MissionViewModel model in this)
                {
                    model.AllUsers = AllUsers;
                }
            }
        }

        public KeywordRepositoryViewModel AllKeywords
        {
            get
            {
                return _NOTUSE_AllKeywords;
            }
            set
            {
                if (_NOTUSE_AllKeywords == value)
                {
                    return;
                }

                _NOTUSE_AllKeywords = value;

                foreach (MissionViewModel model in this)
                {
                    model.AllKeywords = AllKeywords;
                }
            }
        }

        public GroupRepositoryViewModel AllGroups
        {
            get
            {
                return _NOTUSE_AllGroups;
            }
            set
            {
                if (_NOTUSE_AllGroups == value)
                {
                    return;
                }

                _NOTUSE_AllGroups = value;

                foreach (MissionViewModel model in this)
                {
                    model.AllGroups = AllGroups;
                }
            }
        }

        public Visibility InlineNewButtonVisibility
        {
            get
            {
                return _NOTUSE_InlineNewButtonVisibility;
            }
            set
            {
                if (_NOTUSE_InlineNewButtonVisibility == value)
                {
                    return;
                }

                _NOTUSE_InlineNewButtonVisibility = value;
                OnPropertyChanged("InlineNewButtonVisibility");
            }
        }

        public MissionRepositoryViewModel(MissionRepository repository)
            : base(repository)
        {

        }

        public MissionRepositoryViewModel(MissionRepository repository, UserRepositoryViewModel users, KeywordRepositoryViewModel keywords, GroupRepositoryViewModel groups)
            : this(repository)
        {
            AllUsers = users;
            AllGroups = groups;
            AllKeywords = keywords;

            // Starts with the inline button collapsed. It becomes visible only through
            // OnPropertyChanged or RemoveItem, once loading ends with no missions.
            InlineNewButtonVisibility = Visibility.Collapsed;
        }

        protected override void OnPropertyChanged(String propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Catches the end of loading: when IsLoading turns false and the list is empty, the
            // inline button is shown.
            if (propertyName == "IsLoading" && !IsLoading && Count == 0)
            {
                InlineNewButtonVisibility = Visibility.Visible;
            }
        }

        protected override void InsertItem(int index, MissionViewModel item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("source");
            }

            base.InsertItem(index, item);

            // The shared lists are set after base.InsertItem, so every mission held, old or new,
            // refers to the same three lists.
            item.AllUsers = AllUsers;
            item.AllKeywords = AllKeywords;
            item.AllGroups = AllGroups;

            // Makes the inserted mission the current item of the collection view, at the index it
            // was inserted.
            CollectionView.MoveCurrentToPosition(index);

            if (Count > 0 || IsLoading)
            {
                InlineNewButtonVisibility = Visibility.Collapsed;
            }
        }

        protected override void RemoveItem(MissionViewModel viewModel)
        {
            base.RemoveItem(viewModel);

            // After the last mission is removed outside of loading, the inline button appears
            // again.
            if (Count == 0 && !IsLoading)
            {
                InlineNewButtonVisibility = Visibility.Visible;
            }
        }
    }
}
