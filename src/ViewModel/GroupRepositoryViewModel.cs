/*
 * Presents a GroupRepository as a list of GroupViewModel items; it only passes the repository on
 * to the generic base.
 */
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class GroupRepositoryViewModel : EntityRepositoryViewModel<Group, GroupViewModel>
    {
        #region Constructors

        public GroupRepositoryViewModel(GroupRepository repository)
            : base(repository)
        {
        }

        #endregion
    }
}
