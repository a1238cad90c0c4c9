using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
    /// <summary>
    /// Repository view model for User entities, wrapping each one in a UserViewModel.
    /// </summary>
    internal class UserRepositoryViewModel : EntityRepositoryViewModel<User, UserViewModel>
    {
        /// <summary>
        /// Creates a new instance of the <see cref="UserRepositoryViewModel" /> class.
        /// </summary>
        /// <param name="repository">The model.</param>
        public UserRepositoryViewModel(UserRepository repository)
            : base(repository)
        {
        }
    }
}
