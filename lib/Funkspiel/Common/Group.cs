using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Schleife (Alarmierungsgruppe) mit ihren Benutzern
    /// </summary>
    public class Group : EntityBase
    {
        private string _NOTUSE_Name;

        private bool _NOTUSE_AlertAll;

        public Group()
        {
            _NOTUSE_Name = string.Empty;
            Users = new UserRepository();
            Users.CollectionChanged += (sender, e) => OnChanged(nameof(Users));
        }

        /// <summary>
        /// Der Name der Schleife
        /// </summary>
        public string Name
        {
            get { return _NOTUSE_Name; }
            set { SetProperty(ref _NOTUSE_Name, value); }
        }

        /// <summary>
        /// True, wenn eine Alarmierung der Schleife alle Benutzer erreicht
        /// </summary>
        public bool AlertAll
        {
            get { return _NOTUSE_AlertAll; }
            set { SetProperty(ref _NOTUSE_AlertAll, value); }
        }

        /// <summary>
        /// Die Benutzer der Schleife; jede Änderung macht die Schleife schmutzig
        /// </summary>
        public UserRepository Users { get; private set; }

        /// <summary>
        /// Eine Kopie der Schleife, deren Benutzer einfache Kopien (<see cref="User.Simple"/>) sind
        /// </summary>
        public Group SimpleWithSimpleUsers
        {
            get
            {
                var group = new Group();
                group.Id = Id;
                group.Name = Name;
                group.AlertAll = AlertAll;
                foreach (var user in Users)
                {
                    group.Users.Add(user.Simple);
                }

                group.IsDirty = false;
                group.ChangeState = ChangeState.Unchanged;
                return group;
            }
        }
    }
}
